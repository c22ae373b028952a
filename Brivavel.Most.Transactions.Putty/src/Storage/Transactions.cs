/*
 * Reads and writes the ".Transactions" file in a given directory using the windows-1251 encoding.
 * Loading turns every error into a logged false result. Saving first renames the existing file to
 * a ".backup" name, then writes the edited document and hides it.
 */
using System;

using Brivavel.Most.Patch.Model;

namespace Brivavel.Most.Transactions.Putty.Storage
{
    public static class Transactions
    {
        public const string EncodingName = "windows-1251";

        public static bool Load(string path, out Document document)
        {
            try
            {
                document = Deserialize(path);
            }
            catch (Exception exception)
            {
                Logger.Trace(exception);
                document = null;
            }
            return document != null;
        }

        public static bool Save(Document document)
        {
            bool ok = true;
            try
            {
                // The rename must come first so the previous contents survive as the backup before
                // Serialize writes the new file at the same path.
                Backup(document.Path);
                Serialize(document);
                Talritra.Storage.File.Hide(document.Path);
            }
            catch (Exception exception)
            {
                Logger.Trace(exception);
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// A missing file and a failed load both become exceptions carrying the full path, which
        /// Load then logs.
        /// </summary>
        public static Document Deserialize(string path)
        {
            Document document = null;
            path = Talritra.Factory.Path.Combine(path, ".Transactions");
            if (Talritra.Storage.File.Exists(path))
            {
                try
                {
                    document = Patch.Storage.Document.Load(path, EncodingName);
                }
                catch (Exception exception)
                {
                    throw new Exception("Cannot load '" + path + "'", exception);
                }
            }
            else
            {
                throw new Exception("File '" + path + "' not found");
            }
            return document;
        }

        public static void Serialize(Document document)
        {
            Patch.Storage.Document.Save(document, EncodingName);
        }

        public static void Backup(string from)
        {
            string to = from + ".backup";
            Talritra.Storage.File.Rename(from, to);
        }
    }
}
