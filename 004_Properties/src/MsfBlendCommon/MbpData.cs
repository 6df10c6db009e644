using System;
using System.Drawing;
using System.Linq;
using C1.Win.C1FlexGrid;

namespace MsfBlendCommon.Layer
{
    /// <summary>
    /// Marks a layer class: its type id (kept in the project file) and its display name, written
    /// "text" or ":text|ja:text".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MbpDataAttribute : Attribute
    {
        public MbpDataAttribute(string typeName, string localizedName)
        {
            TypeName = typeName;
            LocalizedName = localizedName;
        }

        public string TypeName { get; }

        public string LocalizedName { get; }

        /// <summary>The part without a language tag: ":Points|ja:..." gives "Points".</summary>
        public string DisplayName
        {
            get
            {
                string[] parts = LocalizedName.Split('|');
                string plain = parts.FirstOrDefault(p => p.StartsWith(":")) ?? parts[0];
                return plain.StartsWith(":") ? plain.Substring(1) : plain;
            }
        }
    }

    /// <summary>A layer's icon in the layer list.</summary>
    public interface ILayerIcon
    {
        Image Icon { get; }
    }

    /// <summary>The box the visible layers cover, grown by each layer's CheckViewRange.</summary>
    public class ViewRange
    {
        public MXYZ Min = new MXYZ(double.MaxValue, double.MaxValue, double.MaxValue);

        public MXYZ Max = new MXYZ(double.MinValue, double.MinValue, double.MinValue);

        public bool IsEmpty => Min.X > Max.X;

        public void CheckViewRange(in MXYZ point)
        {
            Min = new MXYZ(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y), Math.Min(Min.Z, point.Z));
            Max = new MXYZ(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y), Math.Max(Max.Z, point.Z));
        }

        public void CheckViewRange(ViewRange range)
        {
            if (!range.IsEmpty)
            {
                CheckViewRange(in range.Min);
                CheckViewRange(in range.Max);
            }
        }
    }

    /// <summary>Shader codes of RenderArgs.</summary>
    public static class RenderMode
    {
        public const int cGrayscale = 1;
    }

    /// <summary>What a layer's GL rendering turn gets.</summary>
    public class RenderArgs : EventArgs
    {
        public CameraBase gl;

        public bool isFlat;

        public int shaderCode;

        /// <summary>The viewer's renderer of this frame (RenderEventArgs.Overlay), over the camera gl.</summary>
        public GdiRenderer overlay;
    }

    /// <summary>
    /// Base of the layers. The host saves a project folder by calling SaveSettings and then
    /// SaveToFiles on each layer, and opens it by LoadFromFiles and then LoadSettings; the base
    /// keeps CommandParams in the file "header.params".
    /// </summary>
    public class MbpData
    {
        private const string ParamsExtension = ".params";

        private readonly ParameterStore commandParams = new ParameterStore();

        public string Name { get; set; }

        /// <summary>Set by the layers when their data changed since the last save.</summary>
        public bool IsSaved { get; set; }

        public ParameterStore CommandParams => commandParams;

        /// <summary>Raised by UpdateView: the host redraws.</summary>
        public event EventHandler Updated;

        public MbpDataAttribute LayerAttribute => (MbpDataAttribute)Attribute.GetCustomAttribute(GetType(), typeof(MbpDataAttribute));

        public virtual object GetViewSettingsFace()
        {
            return null;
        }

        /// <summary>Rows 0 and 1: the layer's name and type; the layers add rows from 2.</summary>
        public virtual void ViewProperties(C1FlexGrid grid)
        {
            grid.Cols.Count = 2;
            grid.Rows.Count = 2;
            grid[0, 0] = "Name";
            grid[0, 1] = Name;
            grid[1, 0] = "Type";
            grid[1, 1] = LayerAttribute?.DisplayName;
        }

        public virtual void LoadFromFiles(string dataFolder, string filePathHeader)
        {
            commandParams.Load(filePathHeader + ParamsExtension);
        }

        public virtual void SaveToFiles(string dataFolder, string filePathHeader, string option)
        {
            commandParams.Save(filePathHeader + ParamsExtension);
        }

        public virtual void LoadSettings()
        {
        }

        public virtual void SaveSettings()
        {
        }

        public virtual void CheckViewRange(ViewRange minmax)
        {
        }

        public virtual void CadGLRendering(int turn, RenderArgs e)
        {
        }

        public virtual void NaviViewGLRendering(int turn, RenderArgs e)
        {
        }

        public virtual void OnActive()
        {
        }

        public virtual void Close()
        {
        }

        public virtual MXYZ? CheckUpPointZ(in MXY point)
        {
            return null;
        }

        /// <summary>The layer's point under the mouse, or null.</summary>
        public virtual MXYZ? GetClickPoint(CameraBase view, Point mouseLocation, in MXYZ offset)
        {
            return null;
        }

        /// <summary>The layer's point nearest the mouse, or null.</summary>
        public virtual MXYZ? GetClosestPoint(CameraBase view, Point mouseLocation, in MXYZ offset)
        {
            return null;
        }

        public void UpdateView()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }
    }
}
