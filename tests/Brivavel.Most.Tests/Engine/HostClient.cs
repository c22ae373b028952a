using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Tests.Engine
{
    using Brivavel.Most.Engine.Model;

    /// <summary>
    /// A client of the host's stand-in with its modification selected, and the installer's steps.
    /// The installer's worker and the model's setters go through WPF's dispatcher, which Mono
    /// lacks, so the steps are called one by one and the sets put in place as the engine leaves
    /// them.
    /// </summary>
    internal static class HostClient
    {
        /// <summary>
        /// Downloads first, all at once, then the other steps in order, as the background
        /// downloader runs a plan.
        /// </summary>
        public static void Execute(Transactions transactions)
        {
            Task.WaitAll(transactions.OfType<Load>().Select(transaction => transaction.Execute()).ToArray());
            foreach (Transaction transaction in transactions.Where(transaction => !(transaction is Load)))
            {
                transaction.Execute().Wait();
            }
        }

        public static void Set(Modifications modifications, string field, Brivavel.Most.Modification.Model.Modifications value)
        {
            typeof(Modifications).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modifications, value);
        }

        /// <summary>
        /// A client folder of version 1.0.0.0 with the game's settings file, and the host's
        /// configuration downloaded as the configurations job does.
        /// </summary>
        public static Client Create(TempFolder folder)
        {
            folder.Write("client/version.xml", "<version.xml><version>1.0.0.0</version><realm>RU</realm></version.xml>");
            folder.Write("client/res/gui/settings.xml", "<root><hud crosshair=\"default\" /></root>");
            Brivavel.Most.Web.Configurations.DownloadAsync(CancellationToken.None).Wait();
            var raw = Brivavel.Most.Web.Transactions.DownloadAsync(Brivavel.Most.Configuration.Storage.Raw.Configurations.Deserialize(), CancellationToken.None).Result;
            Execute(Brivavel.Most.Engine.Factory.Model.Download.Transactions.Generate(raw, CancellationToken.None));

            var client = new Client(Talritra.Brivavel.Add(Path.Combine(folder.Path, "client")));
            client.Configuration = Brivavel.Most.Configuration.Storage.Configurations.Deserialize().Values.Single();
            var selected = Brivavel.Most.Modification.Factory.Model.Modifications.Generate();
            selected.Add(new Brivavel.Most.Modification.Model.Modification
            {
                Name = "hud",
                Enabled = true,
                Package = Brivavel.Most.Engine.Factory.Model.Modifications.Files.Generate(client.Configuration.Path(client.Realm, "hud"), client.Transactions),
                Patch = Brivavel.Most.Engine.Factory.Model.Modifications.File.Generate(client.Configuration.Patch(client.Realm, "hud"), client.Transactions)
            });
            client.Modifications = new Modifications();
            Set(client.Modifications, "selected", selected);
            return client;
        }

        /// <summary>
        /// The installer's steps: clean the mods folders, plan, run the plan, write the client's
        /// modifications file; gives the installed set.
        /// </summary>
        public static Brivavel.Most.Modification.Model.Modifications Install(Client client)
        {
            Brivavel.Most.Engine.Storage.Modifications.CleanUpFolder(client, true);
            Execute(Brivavel.Most.Engine.Factory.Model.Install.Transactions.Generate(client, CancellationToken.None));
            return Brivavel.Most.Engine.Factory.Model.Modifications.Actual.Generate(client.Modifications.Selected, client.Extensions.PathResMods, client.Extensions.PathMods);
        }
    }
}
