/*
 * Reads and writes the hidden .Updates XML file of a version in the cache. The root element
 * Configuration wraps the Update list and a Mod list; on load, the Mod list is attached to the
 * returned Updates. Deserialize(version) returns null when the file is missing or unreadable, and
 * Serialize replaces the file and hides it.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Brivavel.Most.Configuration.Model.Raw;
using Brivavel.Most.Configuration.Model.UpdatedModifications;
using Talritra.Factory;
using Talritra.Storage;
using Update = Brivavel.Most.Configuration.Model.Raw.Update;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class Updates
    {
        public const string FileName = ".Updates";

        public static Model.Raw.Updates Deserialize(string version)
        {
            Model.Raw.Updates model = null;
            // A path relative to the cache, of the form version/.Updates, which Storage.Cache.File
            // resolves.
            string updateFileName = Talritra.Factory.Path.Combine(version, FileName);
            if (Storage.Cache.File.Exists(updateFileName))
            {
                try
                {
                    using (Stream stream = new FileStream(Storage.Cache.File.AbsolutePath(updateFileName), FileMode.Open))
                    {
                        model = Deserialize(stream);       
                    }
                }
                catch (System.Exception e)    
                {
                    // Any failure is logged and gives null, the same result as a missing file.
                    Talritra.Logger.Log(e);
                    model = null;
                }
            }
            
            return model;
        }

        public static Model.Raw.Updates Deserialize(System.IO.Stream stream)
        {
            Wrapper updatesContainer = (Wrapper)Serializer.Deserialize(stream);
            var result = updatesContainer.Updates;
            // The mods read from the Mod list are carried on the Updates object, so callers get
            // both from one return value.
            result.UpdatedModifications = updatesContainer.UpdatedModifications;
            return result;
        }
        
        public static void Serialize(Model.Raw.Updates model, string version)
        {
            string path = Talritra.Factory.Path.Combine(version, FileName);
            Storage.Cache.File.Remove(path);

            // FileMode.Create truncates any file still at the path.
            using (Stream stream = new FileStream(Storage.Cache.File.CreateDirectory(path), FileMode.Create))
            {
                // Only Updates is set on the wrapper. UpdatedModifications stays null, which the
                // IsNullable array writes as a nil element.
                Wrapper updates = new Wrapper { Updates = model };
                Serializer.Serialize(stream, updates, Namespace.Serializer);
            }

            // The file is hidden only after the using block has closed the stream.
            Storage.Cache.File.Hide(path);
        }

        public static XmlSerializer Serializer = new XmlSerializer(typeof(Wrapper));

        /// <summary>
        /// The root element is named Configuration, each update element is "Update", and each mod
        /// in the nullable list is "Mod".
        /// </summary>
        [XmlRoot("Configuration")]
        public class Wrapper
        {
            [XmlArrayItem("Update", typeof(Update))]
            public Model.Raw.Updates Updates { get; set; }
            
            [XmlArray(IsNullable = true)]
            [XmlArrayItem("Mod")]
            public List<UpdatedModification> UpdatedModifications { get; set; }

        }
    }
}
