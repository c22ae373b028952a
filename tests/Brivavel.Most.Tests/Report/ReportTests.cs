using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brivavel.Most.Common.Services.ReportServices;
using Brivavel.Most.Common.Services.ZipArchiverService;
using Brivavel.Most.Engine.Services;
using Ionic.Zip;
using Xunit;

namespace Brivavel.Most.Tests.Report
{
    /// <summary>
    /// The diagnosis report as the program joins it: runner, report, the seven collectors and the
    /// password archive. Here the Windows tools are missing, so those collectors fail as their own
    /// code handles it.
    /// </summary>
    [Collection("Global state")]
    public class ReportTests
    {
        private class ModsProvider : IModificationsDataProvider
        {
            public Task<string> GenerateInstalledModsLogAsync(CancellationToken cancellationToken = default) => Task.FromResult("mod-a 1.0");

            public Task<string> GetPathToClientAsync(CancellationToken cancellationToken = default) => Task.FromResult(string.Empty);

            public void ResetCache()
            {
            }
        }

        /// <summary>
        /// Records every step and may cancel the report at the first one.
        /// </summary>
        private class Steps : IProgress<ReportProgressInfo>
        {
            public readonly List<ReportProgressInfo> Reported = new List<ReportProgressInfo>();
            public IReportRunnerService CancelOnFirst;

            public void Report(ReportProgressInfo value)
            {
                Reported.Add(value);
                CancelOnFirst?.CancelReportGeneration();
            }
        }

        private static ReportRunnerService Runner(out SettingsService settingsService)
        {
            settingsService = new SettingsService();
            var logCollectorService = new LogCollectorService(new ModsProvider());
            return new ReportRunnerService(new ReportService(logCollectorService, new ZipArchiverService(), settingsService), null);
        }

        private static string[] Archives()
        {
            string directory = ReportService.ReportsDirectory;
            return Directory.Exists(directory) ? Directory.GetFiles(directory, "*.zip") : new string[0];
        }

        /// <summary>
        /// Runs the test with the user's data folder (settings and reports) in a folder of its own;
        /// Mono takes that folder from XDG_DATA_HOME.
        /// </summary>
        private static async Task InOwnDataFolder(Func<Task> test)
        {
            string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            using (TempFolder folder = new TempFolder())
            {
                try
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder.Path);
                    await test();
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
                }
            }
        }

        [Fact]
        public Task ReportHoldsEveryCollectorsLogInAnArchiveUnderTheSettingsPassword() => InOwnDataFolder(async () =>
        {
            ReportRunnerService runner = Runner(out SettingsService settingsService);
            var steps = new Steps();

            bool created = await runner.RunReportGenerationAsync(steps);

            Assert.True(created);
            Assert.Equal(100, steps.Reported.Last().Percentage);
            Assert.Equal(steps.Reported.Select(step => step.Percentage).OrderBy(p => p), steps.Reported.Select(step => step.Percentage));
            Assert.False(ReportStateService.Instance.IsReportGenerating);

            string password = settingsService.CurrentSettings.DefaultReportArchivePassword;
            using (ZipFile zip = ZipFile.Read(Assert.Single(Archives())))
            {
                string[] names = zip.Entries.Select(entry => entry.FileName).ToArray();
                // dxdiag.exe is missing here, so its collector hands in its fallback report.
                Assert.Contains(names, name => name.StartsWith("system_info_"));
                foreach (string name in new[] { "installedMods.txt", "SystemFilesInfo.txt", "WindowsEvents.log", "InstalledPrograms.txt", "DiskSmart.txt", "IpConfig.txt" })
                {
                    Assert.Contains(name, names);
                }
                Assert.True(zip.Entries.All(entry => entry.Encryption == EncryptionAlgorithm.WinZipAes256));

                ZipEntry mods = zip["installedMods.txt"];
                Assert.ThrowsAny<Exception>(() => mods.Extract(new MemoryStream()));
                Assert.Equal("mod-a 1.0", Text(mods, password));

                // ipconfig cannot run here: the collector writes the error into its log.
                Assert.Contains("ipconfig", Text(zip["IpConfig.txt"], password));
            }
        });

        private static string Text(ZipEntry entry, string password)
        {
            var content = new MemoryStream();
            entry.ExtractWithPassword(content, password);
            return new StreamReader(new MemoryStream(content.ToArray())).ReadToEnd();
        }

        [Fact]
        public Task CancelledReportLeavesNoArchive() => InOwnDataFolder(async () =>
        {
            ReportRunnerService runner = Runner(out _);
            var steps = new Steps { CancelOnFirst = runner };

            bool created = await runner.RunReportGenerationAsync(steps);

            Assert.False(created);
            Assert.Single(steps.Reported);
            Assert.Empty(Archives());
            Assert.Equal("Создание отчета отменено", ReportStateService.Instance.ReportStatus);
            Assert.False(ReportStateService.Instance.IsReportGenerating);

            // The runner is free again after a cancelled report.
            Assert.True(await runner.RunReportGenerationAsync());
        });
    }
}
