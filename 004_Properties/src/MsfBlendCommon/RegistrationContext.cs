using System;
using System.Collections.Generic;
using System.Reflection;

namespace MsfBlendCommon.Command
{
    /// <summary>Where a registered command is offered.</summary>
    public enum RegistrationKind
    {
        Command,
        Toolbar,
        Menu,
    }

    /// <summary>
    /// The one command registry: names to command types (built through ObjectRegistry), and the
    /// list of names in registration order for the host's menu and toolbar.
    /// </summary>
    public class RegistrationContext : ObjectRegistry
    {
        private readonly List<Entry> entries = new List<Entry>();

        public IReadOnlyList<Entry> Entries => entries;

        public new void Register(string name, Type type, params object[] arguments)
        {
            Register(name, type, RegistrationKind.Command, arguments);
        }

        public void Register(string name, Type type, RegistrationKind kind, params object[] arguments)
        {
            base.Register(name, type, arguments);
            entries.RemoveAll(e => e.Name == name);
            entries.Add(new Entry(name, type, kind));
        }

        /// <summary>Links a command to one key offered in the menu.</summary>
        public void SelectElements(string name, Type type)
        {
            Register(name, type, RegistrationKind.Menu);
        }

        /// <summary>Calls every static method marked [CommandEntry] in the assembly with this registry.</summary>
        public void RegisterMarked(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.IsDefined(typeof(CommandEntryAttribute), false))
                    {
                        method.Invoke(null, new object[] { this });
                    }
                }
            }
        }

        public sealed class Entry
        {
            internal Entry(string name, Type type, RegistrationKind kind)
            {
                Name = name;
                Type = type;
                Kind = kind;
            }

            public string Name { get; }

            public Type Type { get; }

            public RegistrationKind Kind { get; }
        }
    }
}
