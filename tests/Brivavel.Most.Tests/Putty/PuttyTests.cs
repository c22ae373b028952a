/*
 * Drives the Putty console tool through its assembly entry point with console output captured, and
 * checks how it rewrites a .Transactions list. The tests cover Id renumbering, timestamps, sizes,
 * reports of files missing on disk or from the list, the backup copy, and how arguments are
 * parsed.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Brivavel.Most.Tests.Putty
{
    public class PuttyTests
    {
        /// <summary>
        /// Console.Out is swapped for a StringWriter and put back in finally, so a failing run
        /// cannot leave other tests writing into this buffer.
        /// </summary>
        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The assembly's Main is invoked by reflection, with the argument array as its
                // single parameter.
                typeof(Most.Transactions.Putty.Arguments).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void AllOptionsFillTheListReportBothWaysAndKeepABackup()
        {
            using (TempFolder folder = new TempFolder())
            {
                // Three entries: pack.zip with Id 7, gone.zip that is absent from disk, and a
                // Remove of a path that is also absent.
                const string list = "<Configuration Version=\"1.0.0.1\"><Transactions>" +
                    "<Load Id=\"7\">mods/pack.zip</Load><Load>mods/gone.zip</Load><Remove>res_mods/old.xml</Remove>" +
                    "</Transactions></Configuration>";
                folder.Write(".Transactions", list);
                folder.Write("mods/pack.zip", "12345");
                folder.Write("mods/extra.zip", "1");

                string output = Run("-a", folder.Path);

                XElement[] nodes = XDocument.Load(Path.Combine(folder.Path, ".Transactions")).Root.Element("Transactions").Elements().ToArray();
                // Ids are renumbered 1, 2, 3 in order, and the existing Id 7 is not kept.
                Assert.Equal(new[] { "1", "2", "3" }, nodes.Select(node => (string)node.Attribute("Id")));
                Assert.All(nodes, node => Assert.True(DateTime.UtcNow - (DateTime)node.Attribute("Timestamp") < TimeSpan.FromMinutes(5)));
                // pack.zip holds "12345", so its size is 5; gone.zip cannot be measured and gets
                // no Size.
                Assert.Equal("5", (string)nodes[0].Attribute("Size"));
                Assert.Null(nodes[1].Attribute("Size"));
                // Two listed paths are absent from the folder: mods/gone.zip and res_mods/old.xml.
                Assert.Contains("[Disk] Not exist files: 2", output);
                Assert.Contains("mods/gone.zip", output);
                // extra.zip is on disk but not in the list, and it is reported under the list's
                // heading.
                Assert.Contains("[.Transactions] Not exist files: 1" + Environment.NewLine + "mods/extra.zip", output);
                // The backup holds the list exactly as it was before the rewrite.
                Assert.Equal(list, File.ReadAllText(Path.Combine(folder.Path, ".Transactions.backup")));

                Run("-a", folder.Path);
                // A second run replaces the backup with the first run's output, which already
                // carries Id="1".
                Assert.Contains("Id=\"1\"", File.ReadAllText(Path.Combine(folder.Path, ".Transactions.backup")));
            }
        }

        [Fact]
        public void OnlyTheLastEntryOfAPathGetsItsSize()
        {
            using (TempFolder folder = new TempFolder())
            {
                // The same path is listed twice, and the root element is not named Configuration.
                folder.Write(".Transactions", "<C><Transactions><Load>a.zip</Load><Load>a.zip</Load></Transactions></C>");
                folder.Write("a.zip", "abc");
                Run("--size", folder.Path);
                XElement[] nodes = XDocument.Load(Path.Combine(folder.Path, ".Transactions")).Root.Element("Transactions").Elements().ToArray();
                Assert.Null(nodes[0].Attribute("Size"));
                // Only the second entry gets Size 3 ("abc"), and --size alone adds no Id.
                Assert.Equal("3", (string)nodes[1].Attribute("Size"));
                Assert.Null(nodes[1].Attribute("Id"));
            }
        }

        [Fact]
        public void AListWithoutTransactionsOrAMissingListIsNotSaved()
        {
            using (TempFolder folder = new TempFolder())
            {
                Assert.Contains("not found", Run("-a", folder.Path));
                folder.Write(".Transactions", "<C/>");
                // A list without a Transactions node is reported and not rewritten, so neither
                // failed run leaves a backup.
                Assert.Contains("Node 'Transactions' not found", Run("-a", folder.Path));
                Assert.False(File.Exists(Path.Combine(folder.Path, ".Transactions.backup")));
            }
        }

        [Fact]
        public void ArgumentsNeedExactlyOnePathAndAllTurnsEveryFlagOn()
        {
            // The empty argument is not taken as the path, and --all together with -s still sets
            // every flag.
            Most.Transactions.Putty.Arguments arguments = Most.Transactions.Putty.Factory.Arguments.Generate(new[] { "", "--all", "-s", "dir" });
            Assert.Equal("dir", arguments.Path);
            Assert.True(arguments.MakeId && arguments.MakeDateTime && arguments.MakeSize);
            Assert.Equal("Expected PATH", Assert.ThrowsAny<Exception>(() => Most.Transactions.Putty.Factory.Arguments.Generate(new[] { "-id" })).Message);
            // With "a" already the path, "-x" is not accepted as a flag and yields Duplicate PATH.
            Assert.Equal("Duplicate PATH", Assert.ThrowsAny<Exception>(() => Most.Transactions.Putty.Factory.Arguments.Generate(new[] { "a", "-x" })).Message);
            // Run does not throw here: the tool prints the error and then the usage text.
            string usage = Run("-id");
            Assert.Contains("Error: Expected PATH", usage);
            Assert.Contains("-dt (--datetime) - Generate <Timestamp> tag", usage);
        }
    }
}
