/*
 * Edits the loaded transactions XML in place. It numbers and timestamps each entry under the
 * Transactions node, then fills in file sizes from disk. It then reports two lists: files named in
 * entries but missing on disk, and files in the directory listing that no entry names. Any failure
 * is logged and turns into a false result, so the caller skips saving.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using Brivavel.Most.Patch.Model;
using Brivavel.Most.Transactions.Putty.Storage;

namespace Brivavel.Most.Transactions.Putty.Engine
{
    public static class Transactions
    {
        public const string TransactionsNodeName = "Transactions";
        public const string IdAttributeName = "Id";
        public const string DateTimeAttributeName = "Timestamp";
        public const string SizeAttributeName = "Size";

        /// <summary>
        /// Returns true only when the whole pass ran without an exception; the nodes are changed
        /// directly inside document.Original.
        /// </summary>
        public static bool Putty(Brivavel.Most.Transactions.Putty.Arguments arguments, Document document)
        {
            bool ok = true;
            try
            {
                XElement transactions = document.Original.Root.Element(TransactionsNodeName);
                if (transactions == null)
                {
                    throw new Exception("Node 'Transactions' not found");
                }
                List<XElement> elements = new List<XElement>();
                // Ids follow document order starting at 1, so three entries get 1, 2 and 3.
                int id = 1;
                foreach (XElement node in transactions.Elements())
                {
                    if (arguments.MakeId) 
                    {
                        id = PuttyId(node, id);
                    }
                    if (arguments.MakeDateTime)
                    {
                        PuttyDateTime(node);
                    }
                    elements.Add(node);
                }
                // Reversing makes the last entry for a given name the one handled first; earlier
                // duplicates of that normalized name are then skipped and get no size.
                elements.Reverse();
                HashSet<string> fileNames = GetFiles(arguments.Path);
                HashSet<string> missingFiles = new HashSet<string>();
                HashSet<string> normalizedNames = new HashSet<string>();
                foreach (XElement node in elements)
                {
                    string normalizedName = Talritra.Factory.Path.Normalize(node.Value);
                    if (!normalizedNames.Contains(normalizedName))
                    {
                        // The name is recorded as seen even when its file is missing, so the disk
                        // check happens at most once per name; with MakeSize off, missingFiles
                        // stays empty.
                        if (arguments.MakeSize && !PuttySize(node, arguments.Path))
                        {
                            missingFiles.Add(normalizedName);
                        }
                        normalizedNames.Add(normalizedName);
                    }
                }
                // What remains are listed files that no entry refers to; the transactions file
                // itself is dropped because it is never an entry.
                fileNames.ExceptWith(normalizedNames);
                fileNames.Remove(".Transactions");
                Trace("Disk", missingFiles);
                Trace(".Transactions", fileNames);
            }
            catch (Exception exception)
            {
                Logger.Trace(exception);
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Overwrites or adds the Id attribute and returns the next id for the caller to carry to
        /// the following node.
        /// </summary>
        public static int PuttyId(XElement node, int id)
        {
            XAttribute attributeId = node.Attribute(IdAttributeName);
            if (attributeId != null)
            {
                attributeId.Value = id.ToString();
            }
            else
            {
                node.Add(new XAttribute(IdAttributeName, id.ToString()));
            }
            return ++id;
        }

        public static void PuttyDateTime(XElement node)
        {
            XAttribute attributeDateTime = node.Attribute(DateTimeAttributeName);
            // The clock is read again for each node, so timestamps within one run can differ
            // slightly.
            string dateTime = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
            if (attributeDateTime != null)
            {
                attributeDateTime.Value = dateTime;
            }
            else
            {
                node.Add(new XAttribute(DateTimeAttributeName, dateTime));
            }
        }

        /// <summary>
        /// Resolves the entry's text against the directory; when the file is absent it returns
        /// false and leaves any existing Size attribute unchanged.
        /// </summary>
        public static bool PuttySize(XElement node, string path)
        {
            string name = node.Value;
            path = Talritra.Factory.Path.Combine(path, name);
            bool ok = GetSize(path, out long size);
            if (ok)
            {
                XAttribute attributeSize = node.Attribute(SizeAttributeName);
                if (attributeSize == null)
                {
                    node.Add(new XAttribute(SizeAttributeName, size.ToString()));
                }
                else
                {
                    attributeSize.Value = size.ToString();
                }
            }
            return ok;
        }

        private static bool GetSize(string path, out long size)
        {
            bool ok = Talritra.Storage.File.Exists(path);
            size = ok ? Talritra.Storage.File.Size(path) : 0L;
            return ok;
        }

        /// <summary>
        /// Names are normalized the same way as entry names so the set difference in Putty compares
        /// like with like.
        /// </summary>
        private static HashSet<string> GetFiles(string path)
        {
            HashSet<string> fileNames = new HashSet<string>();
            foreach (Brivavel.Model.Raw.File file in Brivavel.Storage.Model.Raw.Files.Deserialize(path)) 
            {
                string normalizedName = Talritra.Factory.Path.Normalize(file.Name);
                fileNames.Add(normalizedName);
            }
            return fileNames;
        }

        private static void Trace(string title, HashSet<string> fileNames)
        {
            // Prints a count header followed by one name per line; an empty set prints only the
            // header with 0.
            Logger.TraceLine(string.Format("[{0}] Not exist files: {1}", title, fileNames.Count));
            foreach (string fileName in fileNames)
            {
                Logger.TraceLine(fileName);
            }
        }
    }
}
