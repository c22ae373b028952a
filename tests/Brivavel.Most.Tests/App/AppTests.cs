/*
 * Tests the startup pieces of Brivavel.Most: the /weblink and /replay switches, the save-and-load
 * round trip of Most.Storage with its null result on a missing or broken file, and the Russian and
 * Belarusian resource dictionaries read from their XAML sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Xunit;

namespace Brivavel.Most.Tests.App
{
    public class AppTests
    {
        [Fact]
        public void CommandLineGivesWeblinkAndReplayIgnoringCaseAndOtherArguments()
        {
            // The parser does not return /TRACEROUTE, and the two keys differ in case. This checks
            // that other arguments are skipped and that keys match without regard to case, while
            // the values keep their own case.
            Most.Factory.Parse(new[] { "/TRACEROUTE", "/weblink=http://127.0.0.1:8000/cache", "/REPLAY=1.2.3" }, out string weblink, out string replay);

            Assert.Equal("http://127.0.0.1:8000/cache", weblink);
            Assert.Equal("1.2.3", replay);

            // With no arguments both outputs come back null rather than empty.
            Most.Factory.Parse(new string[0], out weblink, out replay);

            Assert.Null(weblink);
            Assert.Null(replay);
        }

        [Fact]
        public void SavedModelComesBackWithWindowClientsAndPlayer()
        {
            using (TempFolder folder = new TempFolder())
            {
                // Storage.Path is static, so each test points it into its own temporary folder
                // before touching the file.
                Most.Storage.Path = System.IO.Path.Combine(folder.Path, "data", Most.Storage.FileName);
                // The time has whole seconds only, so exact equality after the round trip shows it
                // was stored without loss or shift.
                var exit = new DateTime(2024, 5, 17, 21, 4, 33);
                var model = new Most.Storage.Model
                {
                    MainWindow = new Most.Storage.Window { Left = 10, Top = 20.5, Width = 1600, Height = 900, WindowState = "Maximized", LastExitTime = exit },
                    Clients = new List<Brivavel.Model.Raw.Client>
                    {
                        new Brivavel.Model.Raw.Client
                        {
                            Path = "C:/Games/Client",
                            IsActive = true,
                            Modifications = new List<Brivavel.Model.Raw.Modification> { new Brivavel.Model.Raw.Modification { Name = "ModA", Enabled = "true", PackageTransactions = "3;7" } }
                        }
                    },
                    MediaPlayer = new Brivavel.Model.Raw.MediaPlayer { Volume = 0.25 }
                };

                Most.Storage.Serialize(model);
                Most.Storage.Model loaded = Most.Storage.Deserialize();

                Assert.Equal(10, loaded.MainWindow.Left);
                Assert.Equal(20.5, loaded.MainWindow.Top);
                Assert.Equal(1600, loaded.MainWindow.Width);
                Assert.Equal(900, loaded.MainWindow.Height);
                Assert.Equal("Maximized", loaded.MainWindow.WindowState);
                Assert.Equal(exit, loaded.MainWindow.LastExitTime);
                Brivavel.Model.Raw.Client client = Assert.Single(loaded.Clients);
                Assert.Equal("C:/Games/Client", client.Path);
                Assert.True(client.IsActive);
                Assert.Equal("3;7", Assert.Single(client.Modifications).PackageTransactions);
                Assert.Equal(0.25, loaded.MediaPlayer.Volume);
            }
        }

        [Fact]
        public void NoSavedModelOrABrokenOneGivesNull()
        {
            using (TempFolder folder = new TempFolder())
            {
                // Nothing has been written at this path yet, so the first load meets a missing
                // file.
                Most.Storage.Path = System.IO.Path.Combine(folder.Path, Most.Storage.FileName);
                Assert.Null(Most.Storage.Deserialize());

                // With cut-off XML, the load has to give null instead of throwing.
                folder.Write(Most.Storage.FileName, "<Most><MainWindow Left=");
                Assert.Null(Most.Storage.Deserialize());
            }
        }

        /// <summary>
        /// Reads a language dictionary of Brivavel.Most from the source tree, found from this file's path.
        /// </summary>
        private static Hashtable Dictionary(string name, [CallerFilePath] string source = null)
        {
            // CallerFilePath gives this file's compile-time path. Going up past App,
            // Brivavel.Most.Tests and tests reaches the folder that holds the Brivavel.Most
            // project, so the test needs the sources on disk.
            string folder = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(source), "..", "..", ".."));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var dictionary = new Hashtable();
            foreach (XElement item in XDocument.Load(System.IO.Path.Combine(folder, "Brivavel.Most", "src", "Resources", "lang." + name + ".xaml")).Root.Elements())
            {
                // Each child of the root is one entry, keyed by its x:Key with its text as the
                // value. Hashtable.Add throws on a repeated or missing key, which fails the test.
                dictionary.Add((string)item.Attribute(x + "Key"), item.Value);
            }
            return dictionary;
        }

        [Fact]
        public void BothLanguagesHoldTheSameKeysAndEveryFormatTakesItsArguments()
        {
            Hashtable russian = Dictionary("ru-RU");
            Hashtable belarusian = Dictionary("be-BY");
            // Both key lists are sorted first, so file order does not matter. A key present in
            // only one language fails here.
            Assert.Equal(russian.Keys.Cast<string>().OrderBy(key => key), belarusian.Keys.Cast<string>().OrderBy(key => key));

            // The shared dictionary is saved here and put back in finally, so a failing assertion
            // does not leave a test dictionary in place for other tests.
            IDictionary previous = Talritra.Resources.Dictionary;
            try
            {
                foreach (Hashtable language in new[] { russian, belarusian })
                {
                    Talritra.Resources.Dictionary = language;
                    foreach (string key in language.Keys.Cast<string>().Where(key => key.EndsWith(".Format")))
                    {
                        // Every .Format entry is filled with three arguments. A brace left in the
                        // text, or a missing first argument, fails the test.
                        string text = Talritra.Resources.Format(key, "A", "B", "C");
                        Assert.DoesNotContain("{", text);
                        Assert.Contains("A", text);
                    }
                    Assert.Equal(language["Menu.Item.Clients"], Talritra.Resources.Message("Menu.Item.Clients"));
                    // A key absent from the dictionary comes back as the key itself.
                    Assert.Equal("Missing.Key", Talritra.Resources.Message("Missing.Key"));
                }
            }
            finally
            {
                Talritra.Resources.Dictionary = previous;
            }
        }
    }
}
