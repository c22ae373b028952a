/*
 * Builds the install transaction list for a client. It derives the server URL and cache path from
 * the client version, collects the enabled modifications by name, and walks the configuration item
 * tree recursively, adding package and patch transactions for every item whose name matches an
 * enabled modification. Additions are handled last, after every item has been visited.
 */
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.Web;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Talritra;

namespace Brivavel.Most.Engine.Factory.Model.Install
{
    public static class Transactions
    {
        public static Engine.Model.Transactions Generate(Engine.Model.Client client, CancellationToken cancellationToken)
        {
            var url = Host.Combine(client.Version);
            var cachePath = Brivavel.Most.Configuration.Storage.Raw.Storage.Cache.Combine(client.Version);
            var clientPath = client.Extensions.Path;
            var modsPath = client.Extensions.PathMods;
            var resModsPath = client.Extensions.PathResMods;
            var transactions = new Engine.Model.Transactions();
            // With no configuration, or no selected modifications, an empty list is returned.
            if (client?.Configuration != null)
            {
                if (client.Modifications?.Selected != null)
                {
                    // ToDictionary throws if two enabled modifications share a name. Disabled ones
                    // are left out, so their items add no transactions.
                    var modifications =
                        client
                            .Modifications?
                            .Selected?
                            .Where(x => x.Enabled == true)
                            .ToDictionary(x => x.Name, x => x);

                    Log(modifications);

                    foreach (var item in client.Configuration.Items)
                    {
                        Generate(url, cachePath, clientPath, modsPath, resModsPath, item, modifications, transactions, cancellationToken);
                    }

                    // Runs after the item walk, so the addition copy is the last transaction
                    // appended.
                    Transaction.Additions.Generate(url, cachePath, modsPath, client?.Configuration?.Additions, modifications, transactions, cancellationToken);                    
                }
            }
            return transactions;
        }

        /// <summary>
        /// Depth-first, pre-order walk. An item's own transactions come before those of its
        /// children.
        /// </summary>
        private static void Generate(
            string url, 
            string cachePath, 
            string clientPath, 
            string modsPath, 
            string resModsPath, 
            Item item,
            Dictionary<string, Modification.Model.Modification> modifications,
            Engine.Model.Transactions transactions,
            CancellationToken cancellationToken)
        {            
            // Items whose name isn't an enabled modification add nothing themselves, but their
            // children are still visited.
            if (modifications.TryGetValue(item.Name, out Modification.Model.Modification modification) == true)
            {
                Transaction.Package.Generate(url, cachePath, modsPath, resModsPath, item.Name, modification.Package, transactions, cancellationToken);
                Transaction.Patch.Generate(url, cachePath, clientPath, resModsPath, item.Name, modification.Patch, transactions, cancellationToken);
            }

            foreach (var it in item.Items)
            {
                Generate(url, cachePath, clientPath, modsPath, resModsPath, it, modifications, transactions, cancellationToken);
            }
        }

        private static void Log(Dictionary<string, Modification.Model.Modification> modifications)
        {
            using (new AppLogger.Buffered())
            {
                Logger.Log("Install mods:");

                // Names are logged in sorted order, so the output doesn't depend on dictionary
                // order.
                foreach (var key in modifications.Keys.OrderBy(x => x))
                {
                    Logger.Log(key);
                }
            }
        }
    }
}
