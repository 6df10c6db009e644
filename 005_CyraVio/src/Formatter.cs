using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Helpers the geometry and viewer classes share: the text form of an object for ToString, a memory
/// copy for native buffers, and sending a window message to a control.
/// </summary>
internal static class Formatter
{
    /// <summary>Type name and the public readable properties, as "Type { A = 1, B = 2 }".</summary>
    public static string PropertiesToString(object value)
    {
        var parts = Properties(value).Select(p => p.Name + " = " + Read(p, value));
        return value.GetType().Name + " { " + string.Join(", ", parts) + " }";
    }

    public static string Format(object value) => PropertiesToString(value);

    /// <summary>The same properties as one XML element with an attribute a property.</summary>
    public static string XML(object value)
    {
        var builder = new StringBuilder("<" + value.GetType().Name);
        foreach (PropertyInfo property in Properties(value))
        {
            builder.Append(' ').Append(property.Name).Append("=\"")
                .Append(System.Security.SecurityElement.Escape(Read(property, value))).Append('"');
        }
        return builder.Append(" />").ToString();
    }

    /// <summary>Copies <paramref name="count"/> bytes from <paramref name="source"/> to <paramref name="destination"/>.</summary>
    public static unsafe void afy(IntPtr destination, IntPtr source, uint count)
    {
        if (count == 0 || source == IntPtr.Zero)
        {
            return;
        }
        Buffer.MemoryCopy((void*)source, (void*)destination, count, count);
    }

    /// <summary>Delivers a window message to the control's own message handler.</summary>
    public static void SendMessage(Control target, int message, IntPtr wParam, IntPtr lParam)
    {
        Message m = Message.Create(target.Handle, message, wParam, lParam);
        typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(target, new object[] { m });
    }

    private static PropertyInfo[] Properties(object value) =>
        value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToArray();

    private static string Read(PropertyInfo property, object value)
    {
        try
        {
            return Convert.ToString(property.GetValue(value, null), System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (TargetInvocationException e)
        {
            return e.InnerException?.GetType().Name;
        }
    }
}
