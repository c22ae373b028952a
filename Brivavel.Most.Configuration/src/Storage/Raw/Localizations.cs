/*
 * Reads and writes a version's localization items as XML at "<version>/.Localizations" in the
 * cache. A wrapper carries the version as a root attribute, and the version is copied back onto
 * the list on read.
 */
using Talritra;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class Localizations
    {
        public const string FileName = ".Localizations";

        /// <summary>
        /// The root element is "Configuration", the same as in the other wrapped files, and each
        /// entry is written as an "Item" element.
        /// </summary>
        [XmlRoot("Configuration")]
        public class Wrapper
        {
            [XmlAttribute]
            [DefaultValue(null)]
            public string Version { get; set; }

            [XmlArrayItem("Item")]
            public Model.Raw.Localizations Items { get; set; }
        }

        public static XmlSerializer Serializer = new XmlSerializer(typeof(Wrapper));

        /// <summary>
        /// A missing file gives null, and a read or parse failure is logged and also gives null.
        /// Verifier.Localizations rejects either result.
        /// </summary>
        public static Model.Raw.Localizations Deserialize(string version)
        {
            Model.Raw.Localizations result = null;

            var localizations = Talritra.Factory.Path.Combine(version, FileName);
            if (Storage.Cache.File.Exists(localizations))
            {
                try
                {
                    using (Stream stream = new FileStream(Storage.Cache.File.AbsolutePath(localizations), FileMode.Open))
                    {
                        var wrapper = (Wrapper) Serializer.Deserialize(stream);
                        result = wrapper.Items;
                        // This is the version that Verifier.Localizations compares against the
                        // version list.
                        result.Version = wrapper.Version;
                    }
                }
                catch (System.Exception exception)
                {
                    Logger.Log(exception);
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// The folder comes from model.Version. The old file is removed, the parent folders are
        /// ensured, the file is written and then hidden.
        /// </summary>
        public static void Serialize(Model.Raw.Localizations model)
        {
            var file = Talritra.Factory.Path.Combine(model.Version, FileName);
            
            Storage.Cache.File.Remove(file);
            using (Stream stream = new FileStream(Storage.Cache.File.CreateDirectory(file), FileMode.Create))
            {
                var wrapper = new Wrapper
                {
                    Version = model.Version,
                    Items = model
                };
                Serializer.Serialize(stream, wrapper, Talritra.Storage.Namespace.Serializer);
            }
            Storage.Cache.File.Hide(file);
        }
    }
}
