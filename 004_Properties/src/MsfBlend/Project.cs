using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MsfBlend
{
    /// <summary>
    /// A project folder: the file "MsfBlend.project" lists each layer (type id, file header, name);
    /// each layer keeps its own files under its header.
    /// </summary>
    internal static class Project
    {
        internal const string FileName = "MsfBlend.project";

        /// <summary>Every layer class (marked [MbpData]/[LocalizedName]/[LayerType]) of the assembly.</summary>
        internal static IReadOnlyList<Type> LayerTypes(Assembly assembly)
        {
            return assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(MbpData).IsAssignableFrom(t) && t.IsDefined(typeof(MbpDataAttribute), false))
                .ToList();
        }

        internal static void Save(string folder, IList<MbpData> layers)
        {
            Directory.CreateDirectory(folder);
            List<string> lines = new List<string>();
            for (int i = 0; i < layers.Count; i++)
            {
                MbpData layer = layers[i];
                string header = "layer" + i;
                layer.SaveSettings();
                layer.SaveToFiles(folder, Path.Combine(folder, header), null);
                lines.Add(layer.LayerAttribute.TypeName + "\t" + header + "\t" + layer.Name);
            }
            File.WriteAllLines(Path.Combine(folder, FileName), lines);
        }

        internal static List<MbpData> Open(string folder, IEnumerable<Type> layerTypes)
        {
            List<MbpData> layers = new List<MbpData>();
            try
            {
                foreach (string line in File.ReadAllLines(Path.Combine(folder, FileName)))
                {
                    string[] fields = line.Split(new[] { '\t' }, 3);
                    Type type = layerTypes.First(t => ((MbpDataAttribute)Attribute.GetCustomAttribute(t, typeof(MbpDataAttribute))).TypeName == fields[0]);
                    MbpData layer = (MbpData)Activator.CreateInstance(type, true);
                    layers.Add(layer);
                    layer.Name = fields[2];
                    layer.LoadFromFiles(folder, Path.Combine(folder, fields[1]));
                    layer.LoadSettings();
                }
            }
            catch
            {
                // A failed open leaves no layer behind: each made layer leaves what it joined (e.g. SnapshotRegistry).
                layers.ForEach(made => made.Close());
                throw;
            }
            return layers;
        }
    }
}
