/*
 * Runs the XML patch engine end to end against files in a temporary folder. Apply writes a source
 * document and a patch file whose single XDocument targets that source, loads both, applies each
 * loaded patch to the same document in turn, saves it and parses the saved file again. The tests
 * cover attribute replace and add, element add with Position and Unique, how many nodes an XPath
 * may match, IfExist, and errors that name the patch file.
 */
using System.Linq;
using System.Xml.Linq;
using Brivavel.Most.Patch;
using Xunit;

namespace Brivavel.Most.Tests.Patch
{
    public class PatchTests
    {
        /// <summary>
        /// The commands are wrapped in one XDocument whose From and To are both gui/settings.xml,
        /// so the target file is patched in place.
        /// </summary>
        private static XDocument Apply(string source, string commands)
        {
            using (TempFolder folder = new TempFolder())
            {
                string target = folder.Write("gui/settings.xml", source);
                string patchPath = folder.Write("patch.xml", "<XDocuments><XDocument From=\"gui/settings.xml\" To=\"gui/settings.xml\">" + commands + "</XDocument></XDocuments>");
                Most.Patch.Model.Document document = Most.Patch.Storage.Document.Load(target);
                // Patches are applied in the order Load yields them, all to the one loaded
                // document, and only then saved.
                foreach (Most.Patch.Model.Patch patch in Most.Patch.Storage.Patches.Load(patchPath))
                {
                    Most.Patch.Engine.Patch(document, patch);
                }
                Most.Patch.Storage.Document.Save(document);
                // XDocument.Load reads the whole file into memory, so the result stays usable
                // after the folder is deleted when the using block ends.
                return XDocument.Load(target);
            }
        }

        [Fact]
        public void PatchFileIsAppliedToTheGameXmlAndSaved()
        {
            // Traced: scale 1 becomes 2, mode="wide" is added, item b is appended, and item a is
            // removed, leaving only b.
            XDocument result = Apply(
                "<root><hud scale=\"1\"><item id=\"a\"/></hud></root>",
                "<XElement XPath=\"root/hud\">" +
                "<XAttribute><Replace XPath=\"scale\" From=\"1\" To=\"2\"/><Add XPath=\"mode\" Value=\"wide\"/></XAttribute>" +
                "<Add><item id=\"b\"/></Add>" +
                "<Remove XPath=\"item[@id='a']\"/>" +
                "</XElement>");
            XElement hud = result.Root.Element("hud");
            Assert.Equal("2", (string)hud.Attribute("scale"));
            Assert.Equal("wide", (string)hud.Attribute("mode"));
            Assert.Equal(new[] { "b" }, hud.Elements("item").Select(item => (string)item.Attribute("id")));
        }

        [Fact]
        public void AddPutsNodesWherePositionSaysAndUniqueRefusesACopy()
        {
            // Traced: First puts <first/> ahead of <a/>; the Unique add of <a/> is refused because
            // an <a/> exists; Before and After are placed around <b/>. The result is first, a,
            // before, b, after.
            XElement root = Apply(
                "<root><a/><b/></root>",
                "<XElement XPath=\"root\"><Add Position=\"First\"><first/></Add><Add Unique=\"true\"><a/></Add></XElement>" +
                "<XElement XPath=\"root/b\"><Add Position=\"Before\"><before/></Add><Add Position=\"After\"><after/></Add></XElement>").Root;
            Assert.Equal(new[] { "first", "a", "before", "b", "after" }, root.Elements().Select(element => element.Name.LocalName));
        }

        [Fact]
        public void XPathMustMatchExactlyOneNodeUnlessIfExist()
        {
            const string source = "<root><a/><a/></root>";
            // Zero matches throws XElementsNotFound, and the two <a/> elements throw
            // XElementsToMany.
            Assert.Throws<XElementsNotFound>(() => Apply(source, "<XElement XPath=\"root/missing\"/>"));
            Assert.Throws<XElementsToMany>(() => Apply(source, "<XElement XPath=\"root/a\"/>"));
            // IfExist works on both a command and an XElement: neither missing path throws, and
            // neither Remove runs, so both <a/> remain.
            XElement root = Apply(source, "<XElement XPath=\"root\"><Remove XPath=\"missing\" IfExist=\"true\"/></XElement>" +
                "<XElement XPath=\"root/missing\" IfExist=\"true\"><Remove XPath=\"a\"/></XElement>").Root;
            Assert.Equal(2, root.Elements("a").Count());
        }

        [Fact]
        public void ReplaceOfAMissingAttributeIsSkippedOnlyWithIfExist()
        {
            XElement root = Apply("<root/>", "<XElement XPath=\"root\"><XAttribute><Replace XPath=\"x\" From=\"1\" To=\"2\" IfExist=\"true\"/></XAttribute></XElement>").Root;
            Assert.Null(root.Attribute("x"));
            // Without IfExist the missing attribute fails; ThrowsAny leaves the exception type
            // open.
            Assert.ThrowsAny<System.Exception>(() => Apply("<root/>", "<XElement XPath=\"root\"><XAttribute><Replace XPath=\"x\" From=\"1\" To=\"2\"/></XAttribute></XElement>"));
        }

        [Fact]
        public void UnknownCommandsAndEmptyPatchFilesAreRefusedWithTheirFile()
        {
            // An empty XDocument is refused as XElementsNotFound, and both errors carry the patch
            // file name in their message.
            XElementsNotFound empty = Assert.Throws<XElementsNotFound>(() => Apply("<root/>", ""));
            Assert.Contains("patch.xml", empty.Message);
            UnknownXElement unknown = Assert.Throws<UnknownXElement>(() => Apply("<root/>", "<XElement XPath=\"root\"><Rename/></XElement>"));
            Assert.Contains("patch.xml", unknown.Message);
        }
    }
}
