using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Brivavel.Most.Tests.Engine
{
    using Brivavel.Most.Engine.Model;

    /// <summary>
    /// A game client folder read from the game's files, repaired and excluded. Adding it through
    /// the client factory, and loading stored clients back, set the modification sets, whose
    /// change events go through WPF's dispatcher, which Mono lacks; the test calls the steps.
    /// </summary>
    public class ClientsTests
    {
        [Fact]
        public void ClientFolderIsReadRepairedStoredAndExcludedWithItsModsFoldersEmptied()
        {
            using (TempFolder folder = new TempFolder())
            {
                string path = Path.Combine(folder.Path, "client");
                folder.Write("client/version.xml", "<version.xml><version>1.0.0.0</version><realm>EU</realm></version.xml>");
                folder.Write("client/win64/Brivavel.exe", "");
                folder.Write("client/win64/paths.xml", @"<root><Paths><Path>.\res_mods</Path><Path>..\res</Path></Paths></root>");
                folder.Write("client/paths.xml", "<root />");
                folder.Write("client/mods/1.0.0.0/hud/crosshair.xml", "<crosshair />");
                folder.Write("client/res_mods/1.0.0.0/gui/settings.xml", "<root />");
                folder.Write("client/mods/configs/hud.cfg", "crosshair=simple");

                Assert.Null(Talritra.Brivavel.Add(folder.Path));
                var client = new Client(Talritra.Brivavel.Add(path));
                // Loading a client repairs it every time.
                Brivavel.Most.Engine.Factory.Model.Client.Repair(client);
                Brivavel.Most.Engine.Factory.Model.Client.Repair(client);
                var clients = new Clients { client };

                Assert.Equal("Brivavel EU 1.0.0.0", client.Title);
                Assert.Equal("Launcher", client.Platform);
                Assert.Same(client, clients.Active);
                Assert.False(File.Exists(Path.Combine(path, "paths.xml")));
                Assert.Equal(new[] { @"..\res_mods", @"..\res" }, XDocument.Load(Path.Combine(path, "win64", "paths.xml")).Descendants("Path").Select(element => element.Value));
                var stored = Assert.Single(Brivavel.Most.Engine.Factory.Model.Clients.Generate(clients));
                Assert.Equal(client.Path, stored.Path);
                Assert.True(stored.IsActive);

                // Excluded as the exclude handler does it.
                clients.Remove(client);
                Brivavel.Most.Engine.Storage.Modifications.CleanUpFolder(client, false);

                Assert.Null(clients.Active);
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(path, "mods", "1.0.0.0")));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(path, "res_mods", "1.0.0.0")));
                Assert.True(File.Exists(Path.Combine(path, "mods", "configs", "hud.cfg")));
            }
        }
    }
}
