/*
 * Builds engine client models from stored raw records or from folder paths, adds them to a client
 * collection, and converts them back to raw records. The record overload sends empty records to
 * AddEmpty and all others to the path overload. The path overload normalizes the path and reuses a
 * client already stored under it. Otherwise it generates a client through Talritra, repairs its
 * files on disk and attaches three modification sets. Generation failures are logged and return
 * null, and nothing is added then, so callers must handle a null result. The nested
 * ClientTransactions class turns configured transactions into a lookup for one client.
 */
using System;
using System.Collections.Generic;
using Brivavel.Most.Configuration.Model.Transaction;
using RawClient = Brivavel.Model.Raw.Client;
using RawModification = Brivavel.Model.Raw.Modification;
using File = System.IO.File;
using Brivavel.Factory.Model;
using Brivavel.Most.Engine.Model;
using Talritra;
using Exception = System.Exception;
using Path = Talritra.Factory.Path;
using Brivavel.Most.Modification.Factory.Model;

namespace Brivavel.Most.Engine.Factory.Model
{
    public static class Client
    {
        public static Engine.Model.Client Add(Engine.Model.Clients clients, RawClient rawModel)
        {
            if (rawModel.IsEmpty)
            {
                return AddEmpty(clients);
            }

            return Add(clients, rawModel.Path, rawModel.IsActive, rawModel.Modifications);
        }

        public static Engine.Model.Client Add(Engine.Model.Clients clients, string path, bool isActive = false, List<RawModification> modifications = null)
        {
            // Normalizing first lets two spellings of one folder find the same entry. A repeated
            // Add then returns the stored client and ignores isActive and modifications.
            path = Path.Normalize(path);

            Engine.Model.Client client = clients.Find(path);

            if (client is null)
            {
                client = Generate(path, isActive, modifications);

                if (client is not null)
                {
                    // Only a generated client is added; on failure the null goes back to the
                    // caller.
                    clients.Add(client);
                }
            }

            return client;
        }

        /// <summary>
        /// No lookup is done here, so each call adds another empty client.
        /// </summary>
        public static Engine.Model.Client AddEmpty(Engine.Model.Clients clients)
        {
            Engine.Model.Client client = GenerateEmpty();

            if (client is not null)
            {
                clients.Add(client);
            }

            return client;
        }
        
        private static Engine.Model.Client Generate(string path, bool isActive = false, List<RawModification> modifications = null)
        {
            Engine.Model.Client client = null;
            
            try
            {
                Talritra.Model.Client talritraClient = Talritra.Brivavel.Add(path)!;

                if (talritraClient is not null)
                {
                    client = new Engine.Model.Client(talritraClient)
                    {
                        IsActive = isActive
                    };

                    // Repair runs before modifications are read, so stray files and executable
                    // settings are fixed on disk first; Repairer logs its own errors instead of
                    // throwing.
                    Repair(client);

                    // Expected comes from the stored record, Selected starts as a freshly
                    // generated set, and Actual is read from the files under the client's
                    // PathResMods and PathMods.
                    client.Modifications = new()
                    {
                        Expected = Modification.Factory.Model.Modifications.Generate(modifications),
                        Selected = Modification.Factory.Model.Modifications.Generate(),
                        Actual = Modification.Storage.Modifications.Deserialize(talritraClient.Extensions.PathResMods, talritraClient.Extensions.PathMods)
                    };
                    // The back reference lets the modification sets reach the client that owns
                    // them.
                    client.Modifications.Client = client;
                }
            }
            catch (Exception ex)
            {
                // Any exception, from Talritra, repair or deserialization, is logged with the path
                // and the result becomes null, so Add skips this client.
                Logger.Log(new InvalidPath(path, ex));

                client = null;
            }

            return client;
        }

        private static Engine.Model.Client GenerateEmpty()
        {
            Engine.Model.Client client = null;

            try
            {
                client = Engine.Model.Client.GetEmptyClient();
                
                client.Modifications = new()
                {
                    Expected = Modification.Factory.Model.Modifications.Generate(),
                    Selected = Modification.Factory.Model.Modifications.Generate(),
                    Actual = Modification.Factory.Model.Modifications.Generate()
                };
                // The placeholder is active and read-only, and its settings come from a null list,
                // so each setting keeps the value set by the Settings constructor.
                client.IsActive = true;
                client.Settings = Factory.Model.Settings.Generate((List<Brivavel.Model.Raw.Setting>)null);
                client.Modifications.Client = client;
                // Realm gets the fixed value shown; IsReadOnly, set next, already makes
                // Selected.ReadOnly.IsReadOnly return true for this client.
                client.Realm = "RU";
                client.IsReadOnly = true;
            }
            catch (Exception ex)
            {
                // The failure is logged, and whatever client was created so far, or null, is
                // returned.
                Logger.Log("Не удалось создать пустой клиент", ex);
            }

            return client;
        }

        /// <summary>
        /// Only path, flags and the Expected set are kept for storage; Files is left null, and a
        /// null model gives null.
        /// </summary>
        public static RawClient Generate(Engine.Model.Client model)
        {
            RawClient rawModel = null;

            if (model is not null)
            {
                rawModel = new RawClient
                {
                    Path = model.Path,
                    IsActive = model.IsActive,
                    IsEmpty = model.IsEmpty,
                    Modifications = Modification.Factory.Model.Modifications.Generate(model.Modifications?.Expected),
                    Files = null
                };
            }

            return rawModel;
        }

        public static void Repair(Engine.Model.Client model)
        {
            Repairer.Repair(model);
        }

        public static class ClientTransactions
        {
            /// <summary>
            /// Each transaction's position in the list becomes its index: for a list [A, B], A is
            /// added with 0 and B with 1, each with its own size and destination. A null list gives
            /// an empty lookup.
            /// </summary>
            public static Engine.Model.Client.ClientTransactions Generate(
              Configuration.Model.Transactions? transactions
            )
            {
                var clientTransactions = new Engine.Model.Client.ClientTransactions();

                if (transactions is not null)
                {
                    for (var i = 0; i < transactions.Count; i++)
                    {
                        var transaction = transactions[i];

                        clientTransactions.Add(transaction.Path, i, transaction.Size, transaction.Destination);
                    }
                }

                return clientTransactions;
            }
        }
    }
}
