using System;
using System.IO;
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

        private static States State(Client client, out Brivavel.Most.Modification.Install.Model metrics)
        {
            return PageFactory.State(client.Modifications, client.Configuration.Names, client.Configuration.HashCodeRules, out metrics);
        }

        [Fact]
        public void SelectionNotYetInstalledIsModifiedAndOnceInstalledIsNormal()
        {
            var client = HostClient.Create(folder);
            client.Modifications.Client = client;
            HostClient.Set(client.Modifications, "actual", Brivavel.Most.Modification.Storage.Modifications.Deserialize(client.Extensions.PathResMods, client.Extensions.PathMods));

            Assert.Equal(States.Modified, State(client, out var metrics));
            Assert.Equal(1, metrics.Add);

            HostClient.Set(client.Modifications, "actual", HostClient.Install(client));

            Assert.Equal(States.Normal, State(client, out metrics));
            Assert.Equal(0, metrics.Add);
        }
    }
}
