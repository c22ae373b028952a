using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Brivavel.Most.Tests.Engine;
using PageFactory = Brivavel.Most.DarkFlat.Modifications.Factory;
using RawStorage = Brivavel.Most.Configuration.Storage.Raw.Storage;
using States = Brivavel.Most.Background.Modifications.Model.States;

namespace Brivavel.Most.Tests.Flows
{
    using Brivavel.Most.Engine.Model;

    /// <summary>
    /// The install state that the modifications page's StateMaker and Continue command take from
    /// the page factory, and that its state processor and the group list act on. The engine's
    /// setters go through WPF's dispatcher, which Mono lacks, so the sets are put in place as the
    /// engine leaves them.
    /// </summary>
    [Collection("Global state")]
    public class ModificationsStateTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        private readonly HostFolder host = new HostFolder();

        public ModificationsStateTests()
        {
            RawStorage.Path = Path.Combine(folder.Path, "data");
            Brivavel.Most.Web.Host.Initialize(host.Url, null, null);
        }

        public void Dispose()
        {
            host.Dispose();
            folder.Dispose();
        }

        private static void Execute(Transactions transactions)
        {
            Task.WaitAll(transactions.OfType<Load>().Select(transaction => transaction.Execute()).ToArray());
            foreach (Transaction transaction in transactions.Where(transaction => !(transaction is Load)))
            {
                transaction.Execute().Wait();
            }
        }

        private static void Set(Modifications modifications, string field, Brivavel.Most.Modification.Model.Modifications value)
        {
            typeof(Modifications).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modifications, value);
        }

        private static States State(Client client, out Brivavel.Most.Modification.Install.Model metrics)
        {
            return PageFactory.State(client.Modifications, client.Configuration.Names, client.Configuration.HashCodeRules, out metrics);
        }

        [Fact]
        public void SelectionNotYetInstalledIsModifiedAndOnceInstalledIsNormal()
        {
            folder.Write("client/version.xml", "<version.xml><version>1.0.0.0</version><realm>RU</realm></version.xml>");
            folder.Write("client/res/gui/settings.xml", "<root><hud crosshair=\"default\" /></root>");
            Brivavel.Most.Web.Configurations.DownloadAsync(CancellationToken.None).Wait();
            var raw = Brivavel.Most.Web.Transactions.DownloadAsync(Brivavel.Most.Configuration.Storage.Raw.Configurations.Deserialize(), CancellationToken.None).Result;
            Execute(Brivavel.Most.Engine.Factory.Model.Download.Transactions.Generate(raw, CancellationToken.None));

            var client = new Client(Talritra.Brivavel.Add(Path.Combine(folder.Path, "client")));
            client.Configuration = Brivavel.Most.Configuration.Storage.Configurations.Deserialize().Values.Single();
            client.Modifications = new Modifications { Client = client };
            var selected = Brivavel.Most.Modification.Factory.Model.Modifications.Generate();
            selected.Add(new Brivavel.Most.Modification.Model.Modification
            {
                Name = "hud",
                Enabled = true,
                Package = Brivavel.Most.Engine.Factory.Model.Modifications.Files.Generate(client.Configuration.Path(client.Realm, "hud"), client.Transactions),
                Patch = Brivavel.Most.Engine.Factory.Model.Modifications.File.Generate(client.Configuration.Patch(client.Realm, "hud"), client.Transactions)
            });
            Set(client.Modifications, "selected", selected);
            Set(client.Modifications, "actual", Brivavel.Most.Modification.Storage.Modifications.Deserialize(client.Extensions.PathResMods, client.Extensions.PathMods));

            Assert.Equal(States.Modified, State(client, out var metrics));
            Assert.Equal(1, metrics.Add);

            // The installer's steps, as in the engine's install test.
            Brivavel.Most.Engine.Storage.Modifications.CleanUpFolder(client, true);
            Execute(Brivavel.Most.Engine.Factory.Model.Install.Transactions.Generate(client, CancellationToken.None));
            Set(client.Modifications, "actual", Brivavel.Most.Engine.Factory.Model.Modifications.Actual.Generate(selected, client.Extensions.PathResMods, client.Extensions.PathMods));

            Assert.Equal(States.Normal, State(client, out metrics));
            Assert.Equal(0, metrics.Add);
        }
    }
}
