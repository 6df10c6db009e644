using System;

namespace MsfBlendCommon.Command
{
    /// <summary>
    /// Marks a plug-in class and its static registration method; at start the host calls every
    /// marked static method with the one registry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class CommandEntryAttribute : Attribute
    {
    }
}
