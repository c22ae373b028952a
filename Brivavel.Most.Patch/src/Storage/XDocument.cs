/*
 * Reads and writes XML files while keeping their text close to the source. Load takes an explicit
 * encoding name or else the one the file reports, then parses with all whitespace preserved and no
 * external resolution. Save writes without an XML declaration or newline normalization. Any
 * exception from either method is wrapped, with the path, in CannotLoadFile or CannotSaveFile.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Talritra;
using Talritra.Storage;

namespace Brivavel.Most.Patch.Storage
{
    public static class XDocument
    {
        public static System.Xml.Linq.XDocument Load(string path, string encodingName = null)
        {
            try
            {
                System.Text.Encoding encoding = Encoding.Detect(path, encodingName);
                using (StreamReader streamReader = new StreamReader(path, encoding))
                {
                    // All whitespace nodes reach the tree so a saved file keeps its layout.
                    // XmlResolver null stops external DTDs and entities from being fetched.
                    using (XmlTextReader textReader = new XmlTextReader(streamReader)
                    {
                        WhitespaceHandling = WhitespaceHandling.All,
                        XmlResolver = null
                    })
                    {
                        return System.Xml.Linq.XDocument.Load(textReader, LoadOptions.PreserveWhitespace);
                    }
                }
            }
            catch (System.Exception exception)
            {
                throw new CannotLoadFile(path, exception);
            }
        }

        public static void Save(System.Xml.Linq.XDocument document, string path, string encodingName = null)
        {
            try
            {
                System.Text.Encoding encoding = Encoder.Select(encodingName);
                // No declaration is written, line breaks in text pass through unchanged, and
                // characters outside the XML range are not rejected.
                XmlWriterSettings settings = new XmlWriterSettings()
                {
                    CheckCharacters = false,
                    NamespaceHandling = NamespaceHandling.Default,
                    NewLineHandling = NewLineHandling.None,
                    NewLineOnAttributes = false,
                    OmitXmlDeclaration = true,
                    Encoding = encoding
                };
                Talritra.Storage.File.CreateDirectory(path);
                using (XmlWriter writer = XmlWriter.Create(path, settings))
                {
                    document.Save(writer);
                }
            }
            catch (System.Exception exception)
            {
                throw new CannotSaveFile(path, exception);
            }
        }

        public static class Encoding
        {
            /// <summary>
            /// An explicit encodingName wins. Otherwise the first node is read and the reader's
            /// Encoding, taken from the declaration or byte-order mark, is turned into a name. An
            /// empty file leaves the name empty for Encoder.Select.
            /// </summary>
            public static System.Text.Encoding Detect(string path, string encodingName)
            {
                String name = encodingName;
                if (String.IsNullOrEmpty(name))
                {
                    using (XmlTextReader reader = new XmlTextReader(path) { XmlResolver = null })
                    {
                        if (reader.Read())
                        {
                            name = Encoder.Name.Select(reader.Encoding);
                        }
                    }
                }
                return Encoder.Select(name);
            }
        }
    }
}
