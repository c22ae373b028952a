/*
 * Fixes known problems in a client's folder on disk before its modifications are read. Repair
 * first deletes the file at the runner's path if it exists, then sets the Path value in each
 * executable's XML file to the expected relative res_mods folder. An exception in either step is
 * logged and stops the remaining steps but does not reach the caller.
 */
using System.Xml;
using Brivavel.Most.Engine.Model;
using Talritra;
using File = Talritra.Storage.File;

namespace Brivavel.Most.Engine.Factory.Model
{
    public static class Repairer
    {
        private const string Name = "Repairer";

        public static void Repair(Engine.Model.Client client)
        {
            try
            {
                // An exception while removing skips PathToResMods for this client.
                UnexpectedPaths.Remove(client);
                PathToResMods.Repair(client);
            }
            catch (System.Exception ex)
            {
                Logger.Log(ex);
            }
        }

        public static class UnexpectedPaths
        {
            private static readonly string Name = "Repairer.UnexpectedPaths";

            public static void Remove(Engine.Model.Client client)
            {
                // The runner's path is turned into a full path before the existence check and
                // removal.
                var path = Talritra.Storage.Brivavel.Paths.FullPath(client.Runner.Path);

                if (File.Exists(path))
                {
                    Logger.Log($"[{Name}]: Remove '{path}'");

                    File.Remove(path);
                }
            }
        }

        public static class PathToResMods
        {
            private static readonly string Name = "Repairer.PathToResMods";
            
            private static readonly string ExpectedPath = @"..\res_mods";

            /// <summary>
            /// Only executables whose file exists are loaded, and a file whose Path already equals
            /// ExpectedPath is not rewritten.
            /// </summary>
            public static void Repair(Engine.Model.Client client)
            {
                foreach (var executable in client.Executables)
                {
                    var path = Talritra.Storage.Brivavel.Paths.FullPath(executable.Path);

                    if (File.Exists(path))
                    {
                        var xml = new XmlDocument();

                        // With no resolver, Load does not fetch external DTDs or entities
                        // referenced by the file.
                        xml.XmlResolver = null;
                        
                        xml.Load(path);

                        // Only the first child of the document's first node is searched; if either
                        // node is absent the file is left unchanged.
                        var properyGroup = xml?.FirstChild?.FirstChild;

                        if (properyGroup is not null)
                        {
                            foreach (XmlNode node in properyGroup.ChildNodes)
                            {
                                // Execution path
                                if (node is not null &&
                                    node.Name == "Path" &&
                                    node.Attributes.Count == 0)
                                {
                                    // Only a Path element with no attributes counts as the
                                    // execution path.
                                    var value = node.InnerText;

                                    if (value != ExpectedPath)
                                    {
                                        Logger.Log($"[{Name}]: Repair '{path}': Replace '{value}' to '{ExpectedPath}'");

                                        node.InnerText = ExpectedPath;

                                        // The file is saved right after its value changes, once
                                        // per file.
                                        xml.Save(path);
                                    }

                                    // Only the first such Path is checked for each file.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
