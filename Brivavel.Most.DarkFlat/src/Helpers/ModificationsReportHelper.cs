/*
 * Builds a plain-text report of installed modifications into one StringBuilder: a header with the
 * operating system title, platform name and total memory, the caller's title, platform, path and
 * optional timestamp, then the item tree, then sections for unidentified and modified files. The
 * nested static classes each append one kind of line to the builder passed down, and the item tree
 * is walked recursively with the indent growing by Indent per level.
 */
using System;
using System.Text;
using Brivavel.Most.DarkFlat.Modifications.Installed;
using Talritra;
using File = Brivavel.Most.DarkFlat.Modifications.Installed.File.ViewModel;

namespace Brivavel.Most.DarkFlat.Helpers
{
    public static class ModificationsReportHelper
    {
        public const string Indent = "  ";
        private const string TimestampFormat = "[{0} {1}]";

        public static StringBuilder GetModificationsInfo(string title, string platform, string path, DateTime timestamp, ViewModel viewModel )
        {
            // A null view model yields null rather than an empty report.
            if (viewModel is null) return null;

            // Total memory is read as kilobytes, converted and formatted without decimals.
            var computerMemoryTotal = Talritra.Application.VolumeConverter.FromKiloBytes(Computer.Memory.Total).ToString("0");
            var result = new StringBuilder();
            result.AppendLine($"{Talritra.OperatingSystem.Title} {Platform.Name} [{computerMemoryTotal}]");
            result.AppendLine($"{title} ({platform})");
            result.AppendLine(path);
            Append(result, timestamp);
            result.AppendLine();
            foreach (var item in viewModel) Append(item, string.Empty, result);
            Files.Append(viewModel.UnidentifiedFiles, Files.UnidentifiedFilesMessage, result);
            Files.Append(viewModel.ModifiedFiles, Files.ModifiedFilesMessage, result);
            return result;
        }

        private static void Append(StringBuilder report, DateTime timestamp)
        {
            // DateTime.MinValue means no timestamp, so the line is left out.
            if (timestamp == DateTime.MinValue) return;
            report.AppendFormat(TimestampFormat, timestamp.ToShortDateString(), timestamp.ToLongTimeString());
            report.AppendLine();
        }

        private static void Append(Modifications.Installed.Item.ViewModel viewModel, string indent, StringBuilder report)
        {
            Modification.Append(viewModel, indent, report);
            // Children go one level deeper: a root item is written at "", its children at two
            // spaces, grandchildren at four.
            indent += Indent;
            foreach (var item in viewModel) Append(item, indent, report);
        }

        public static class Modification
        {
            public const string EnabledPrefix = "+ ";
            public const string DisabledPrefix = "- ";

            public static void Append(Modifications.Installed.Item.ViewModel viewModel, string indent, StringBuilder report)
            {
                report.Append(indent);
                // Only modification items get a prefix, "+ " when enabled and "- " when disabled,
                // so a disabled one at depth one reads "  - Title"; other items show the title
                // alone.
                if (viewModel.IsModification) report.Append(viewModel.Enabled ? EnabledPrefix : DisabledPrefix);
                report.AppendLine(viewModel.Title);
            }
        }

        public static class Files
        {
            /// <summary>
            /// These are resource keys resolved through Talritra.Resources, not display text.
            /// </summary>
            public const string UnidentifiedFilesMessage = "Most.Modifications.Files.Unidentified.Message";
            public const string ModifiedFilesMessage = "Most.Modifications.Files.Modified.Message";

            public static void Append(Modifications.Installed.Files.ViewModel viewModel, string messageName,
                StringBuilder report)
            {
                // An empty collection writes nothing, not even its heading.
                if (viewModel.Count <= 0) return;
                report.AppendLine();
                report.AppendLine($"{Talritra.Resources.Message(messageName)}:");
                foreach (var file in viewModel) Brivavel.Most.DarkFlat.Helpers.ModificationsReportHelper.File.Append(file, report, Indent);
            }
        }

        public static class File
        {
            public static void Append(Modifications.Installed.File.ViewModel viewModel, StringBuilder report, string indent = null)
            {
                // A null indent interpolates as empty text.
                report.AppendLine($"{indent}{viewModel.Title} {viewModel.Location}");
            }
        }
    }
}
