/*
 * Shows message boxes captioned with the application's product name, each with one OK button and
 * an error, warning or information icon. Warnings take several messages and show them in one box,
 * one per line.
 */
using System;
using System.Windows.Forms;

namespace MsfBlendCommon.Functions
{
    /// <summary>Message boxes for errors, warnings and notes.</summary>
    public static class ErrorDisplay
    {
        public static void ShowError(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string[] messages)
        {
            MessageBox.Show(string.Join(Environment.NewLine, messages), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows the same box as ShowWarning.
        /// </summary>
        public static void Warn(string[] messages)
        {
            ShowWarning(messages);
        }

        public static void ShowInfo(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
