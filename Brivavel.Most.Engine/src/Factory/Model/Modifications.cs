/*
 * Builds the modification sets a client shows and installs. Build refills a destination set from a
 * source set, taking each enabled flag from the client configuration and package and patch paths
 * from configuration paths. Each file gets its size, transaction index and destination from the
 * client's transactions. Selected.Build refreshes the read-only flag, then rebuilds Selected from
 * Actual when it has entries and from Expected otherwise. Selected.Apply reads the installed file
 * lists into a chosen set, saves it and makes it the new Expected, Actual and Selected;
 * Actual.Uninstall clears both mod folders and applies an emptied selection.
 */
using System;
using System.IO;
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Modification.Model;
using Brivavel.Most.Configuration.Storage.Raw;
using Talritra;
using Exception = System.Exception;
using Talritra.Factory;
using Talritra.Storage;
using Brivavel.Factory.Model;
using Brivavel.Most.Modification.Storage;

namespace Brivavel.Most.Engine.Factory.Model
{
    public static class Modifications
    {
        /// <summary>
        /// Nothing happens unless client, source and destination are all set. The locker lives
        /// until the end of this block, so it covers the clear, the refill and both notifications.
        /// </summary>
        public static void Build(Engine.Model.Client client, Modification.Model.Modifications source, Modification.Model.Modifications destination)
        {
            if (client is not null &&
                source is not null &&
                destination is not null)
            {
              var realm = client.Realm;
              var configuration = client.Configuration;
              Engine.Model.Client.ClientTransactions transactions = client.Transactions;

              using var _ = new Talritra.Application.ContainerChangedLocker(destination);
              destination.Clear();

              foreach (Modification.Model.Modification sourceModification in source)
              {
                try
                {
                    var name = sourceModification.Name;

                    // A name missing from the configuration gives a disabled modification, not an
                    // error.
                    var enabled = configuration.Find(name)?.Enabled ?? false;

                    var modification = new Modification.Model.Modification
                    {
                        Name = name,
                        Enabled = enabled,
                        Package = Files.Generate(configuration.Path(realm, name), transactions),
                        Patch = File.Generate(configuration.Patch(realm, name), transactions)
                    };

                    destination.Add(modification);
                }
                catch (Exception ex)
                {
                    Logger.Log(new InvalidModification(sourceModification?.Name, ex));
                }
              }
              destination.NotifyContainerChanged();
              client.NotifyModificationsUpdated();
            }
        }

        public static class File
        {
            /// <summary>
            /// Builds a single file entry; size, transaction index and destination all come from
            /// the transactions lookup for the same path.
            /// </summary>
            public static Modification.Model.Modification.File Generate(
              string path,
              Engine.Model.Client.ClientTransactions transactions
            )
            {
                return new Modification.Model.Modification.File
                {
                    Path = path,
                    Size = transactions.SizeOf(path),
                    Transaction = transactions.IndexOf(path),
                    Destination = transactions.DestinationOf(path)
                };
            }
        }

        public static class Files
        {
            /// <summary>
            /// A null path list gives an empty file set; each path gets the size, index and
            /// destination held for it in the transactions.
            /// </summary>
            public static Modification.Model.Modification.Files Generate(
              System.Collections.Generic.List<string>? paths,
              Engine.Model.Client.ClientTransactions transactions
            )
            {
                var files = new Modification.Model.Modification.Files();

                if (paths is not null)
                {
                    foreach (var path in paths)
                    {
                        files.Add(
                          new Modification.Model.Modification.File
                          {
                              Path = path,
                              Size = transactions.SizeOf(path),
                              Transaction = transactions.IndexOf(path),
                              Destination = transactions.DestinationOf(path)
                          }
                        );
                    }
                }

                return files;
            }
        }

        public static class Selected
        {
            public static void Build(Engine.Model.Client client)
            {
                if (client is not null)
                {
                    var configuration = client.Configuration;
                    Engine.Model.Modifications modifications = client.Modifications;
                    // The read-only flag is refreshed even when configuration, modifications or
                    // transactions is missing and the rebuild below is skipped.
                    Modifications.Selected.ReadOnly.Build(client);
                    Engine.Model.Client.ClientTransactions transactions = client.Transactions;

                    if (configuration is not null &&
                        modifications is not null &&
                        transactions is not null)
                    {
                        // Actual wins once it has entries. For example, an Actual with 0 entries
                        // and an Expected with 3 gives a Selected rebuilt from those 3.
                        Modification.Model.Modifications sourceModifications = modifications.Actual.Count > 0 ? modifications.Actual : modifications.Expected;
                        Modification.Model.Modifications? destinationModifications = modifications.Selected;

                        Modifications.Build(client, sourceModifications, destinationModifications);
                    }
                }
            }

            /// <summary>
            /// With previousModifications true the Expected set is reapplied instead of the user's
            /// Selected set.
            /// </summary>
            public static void Apply(Engine.Model.Client client, bool previousModifications = false)
            {
                if (client is not null &&
                    client.Modifications is not null)
                {
                    Engine.Model.Modifications modifications = client.Modifications;

                    using var _ = new Talritra.Application.ContainerChangedLocker(modifications);

                    Modification.Model.Modifications actualModifications =
                        Actual.Generate(
                            previousModifications ? modifications.Expected : modifications.Selected,
                            client.Extensions.PathResMods,
                            client.Extensions.PathMods
                        );

                    // Each of the three sets is assigned its own Clone of the same result rather
                    // than one shared instance.
                    modifications.Expected = (Modification.Model.Modifications)actualModifications.Clone();
                    modifications.Actual = (Modification.Model.Modifications)actualModifications.Clone();
                    modifications.Selected = (Modification.Model.Modifications)actualModifications.Clone();

                    client.NotifyModificationsUpdated();
                }
            }

            public static class ReadOnly
            {
                /// <summary>
                /// True when the client is flagged read-only, when its version differs from the
                /// configuration version, or when the realm's release time is still ahead. Without
                /// a configuration or release time the value falls back to DateTime.MaxValue, which
                /// is always ahead, so the result is true.
                /// </summary>
                public static bool IsReadOnly(Engine.Model.Client client)
                {
                    if (client.IsReadOnly)
                    {
                        return true;
                    }

                    var playRelease = client.Configuration?.Releases.Release(client.Realm) ?? DateTime.MaxValue;

                    return client.Version != client.Configuration?.Version || playRelease > DateTime.UtcNow;
                }

                public static void Build(Engine.Model.Client client)
                {
                    if (client is not null && client.Modifications is not null)
                    {
                        client.Modifications.IsReadOnly = IsReadOnly(client);
                    }
                }
            }
        }

        public static class Actual
        {
            /// <summary>
            /// Clones source, records the file lists now found at resModsPath and modsPath as both
            /// actual and expected, and saves the whole set at resModsPath. A null source gives
            /// null and writes nothing.
            /// </summary>
            public static Modification.Model.Modifications Generate(Modification.Model.Modifications source, string resModsPath, string modsPath)
            {
                Modification.Model.Modifications destination = null;

                if (source is not null)
                {
                    destination = (Modification.Model.Modifications)source.Clone();

                    // ResMods

                    Brivavel.Model.Files resModsFiles = Brivavel.Factory.Model.Files.Generate(Brivavel.Storage.Model.Raw.Files.Deserialize(resModsPath));

                    destination.Files.ResModsActual = resModsFiles;
                    // Expected gets its own clone, so actual and expected lists are separate
                    // instances.
                    destination.Files.ResModsExpected = (Brivavel.Model.Files)resModsFiles.Clone();
                    
                    // Mods
                    
                    Brivavel.Model.Files modsFiles = Brivavel.Factory.Model.Files.Generate(Brivavel.Storage.Model.Raw.Files.Deserialize(modsPath));

                    destination.Files.ModsActual = modsFiles;
                    destination.Files.ModsExpected = (Brivavel.Model.Files)modsFiles.Clone();
                    
                    Modification.Storage.Modifications.Serialize(resModsPath, destination);
                }
              
                return destination;
            }
            
            /// <summary>
            /// Both folders are cleared first, so the following Apply reads the emptied folders
            /// into all three sets after Selected is reset.
            /// </summary>
            public static void Uninstall(Engine.Model.Client client)
            {
                UninstallFromFolder(client?.Extensions.PathResMods);
                UninstallFromFolder(client?.Extensions.PathMods);

                client.Modifications.Selected.Reset();
                Selected.Apply(client);
            }

            /// <summary>
            /// A null or empty folder is skipped; a failed clear is logged and not rethrown, so
            /// Uninstall goes on with the next folder.
            /// </summary>
            private static void UninstallFromFolder(string folder)
            {
                if (string.IsNullOrEmpty(folder))
                {
                    return;
                }

                try
                {
                    Logger.Log($"Uninstall '{folder}'");

                    Folder.Clear(folder);
                }
                catch (Exception ex)
                {
                    Logger.Log(new CannotRemovePath(folder, ex));
                }
            }
        }
    }
}
