/*
 * Checks that the information screen's clear-cache command deletes the cached videos but keeps
 * other cache content, and that it raises a change notice for the shown video cache size.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw.Storage;

namespace Brivavel.Most.Tests.Report
{
    /// <summary>
    /// Clearing the video cache from the information screen's view model.
    /// </summary>
    [Collection("Global state")]
    public class VideoCacheTests
    {
        [Fact]
        public void ClearingTheVideoCacheRemovesTheVideosAndKeepsTheRestOfTheCache()
        {
            using (TempFolder folder = new TempFolder())
            {
                // RawStorage.Path is static, and the shared "Global state" collection keeps xUnit
                // from running these tests in parallel with others that set it.
                RawStorage.Path = folder.Path;
                string video = folder.Write(".Cache/Videos/intro.mp4", new string('v', 3072));
                string configuration = folder.Write(".Cache/1.0/configuration.xml", "<Configuration/>");
                // The locator is configured with no services before the view model is built.
                Talritra.ServiceLocator.ConfigureServices(services => { });
                var viewModel = new Settings.Information.ViewModel();
                var changed = new List<string>();
                viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

                viewModel.ClearCacheCommand.Execute(null);

                Assert.False(File.Exists(video));
                Assert.True(File.Exists(configuration));
                // The screen re-reads the size it shows.
                Assert.Contains("VideoCacheSize", changed);
            }
        }
    }
}
