/*
 * Builds the installed-modifications report text, places it on the clipboard and echoes the same
 * text to the console.
 */
using System;
using System.Windows;
using Brivavel.Most.DarkFlat.Modifications.Installed;

namespace Brivavel.Most.DarkFlat.Helpers
{
    public static class ClipboardHelper
    {
        public static void Copy(string title, string platform, string path, DateTime timestamp, ViewModel viewModel)
        {
            var report = ModificationsReportHelper.GetModificationsInfo(title, platform, path, timestamp, viewModel).ToString();
            // Clipboard.SetText needs an STA thread.
            Clipboard.SetText(report);
            Console.WriteLine(report);
        }
    }
}
