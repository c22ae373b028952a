/*
 * Reads and writes a version's additions list as XML in the cache folder for that version. The
 * list is wrapped in a root element that carries the version as an attribute, and on read the
 * version is copied back onto the list.
 */
using Talritra;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class Additions
    {
        /// <summary>
        /// The file lives at "&lt;version&gt;/.Additions" under the cache. The name is in
        /// File.TechnicalFiles, so it is hidden after writing.
        /// </summary>
        public const string FileName = ".Additions";

        /// <summary>
        /// The list itself cannot carry the version attribute, so the wrapper holds both. Each
        /// array element is named "Addition".
        /// </summary>
        [XmlRoot("Configuration")]
        public class Wrapper
        {
            [XmlAttribute]
            [DefaultValue(null)]
            public string Version { get; set; }

            [XmlArrayItem("Addition", typeof(Model.Raw.Addition))]
            public Model.Raw.Additions Additions { get; set; }
        }

        public static XmlSerializer Serializer = new XmlSerializer(typeof(Wrapper));

        /// <summary>
        /// A missing file gives null. Any open or parse error is logged and also gives null, which
        /// Verifier.Additions turns into FileNotFound.
        /// </summary>
        public static Model.Raw.Additions Deserialize(string version)
        {
            Model.Raw.Additions result = null;

            var file = Talritra.Factory.Path.Combine(version, FileName);
            if (Storage.Cache.File.Exists(file))
            {
                try
                {
                    using (Stream stream = new FileStream(Storage.Cache.File.AbsolutePath(file), FileMode.Open))
                    {
                        result = Deserialize(stream);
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

        public static Model.Raw.Additions Deserialize(Stream stream)
        {
            var wrapper = (Wrapper) Serializer.Deserialize(stream);
            var result = wrapper.Additions;
            // The version is taken from the root attribute; Verifier.Additions later compares this
            // value with the version entry.
            result.Version = wrapper.Version;
            return result;
        }

        /// <summary>
        /// model.Version chooses the folder, so it must be set before saving.
        /// </summary>
        public static void Serialize(Model.Raw.Additions model)
        {
            var file = Talritra.Factory.Path.Combine(model.Version, FileName);
            
            // The old file is removed first. CreateDirectory makes sure the cache and parent
            // folders exist, and its return value is the path that gets opened.
            Storage.Cache.File.Remove(file);
            using (Stream stream = new FileStream(Storage.Cache.File.CreateDirectory(file), FileMode.Create))
            {
                var wrapper = new Wrapper
                {
                    Version = model.Version,
                    Additions = model
                };
                Serializer.Serialize(stream, wrapper, Talritra.Storage.Namespace.Serializer);
            }
            // The file is hidden only after the stream is closed.
            Storage.Cache.File.Hide(file);
        }
    }
}
