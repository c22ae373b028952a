/*
 * Reads and writes a version's main configuration as XML at "<version>/.Configuration" in the
 * cache, with the version kept inside the model itself.
 */
using Talritra;
using System.IO;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class Configuration
    {
        public const string FileName = ".Configuration";

        public static XmlSerializer Serializer = new XmlSerializer(typeof(Model.Raw.Configuration));

        /// <summary>
        /// Returns null when the file is missing, and logs and returns null when reading fails.
        /// Verifier.Configuration turns a null result into FileNotFound.
        /// </summary>
        public static Model.Raw.Configuration Deserialize(string version)
        {
            Model.Raw.Configuration result = null;

            var configuration = Talritra.Factory.Path.Combine(version, FileName);
            if (Storage.Cache.File.Exists(configuration))
            {
                try
                {
                    using (Stream stream = new FileStream(Storage.Cache.File.AbsolutePath(configuration), FileMode.Open))
                    {
                        result = (Model.Raw.Configuration) Serializer.Deserialize(stream);
                    }
                }
                catch (System.Exception exception)
                {
                    result = null;
                    Logger.Log(exception);
                }
            }

            return result;
        }

        /// <summary>
        /// The output path comes from model.Version, and the file is removed, recreated and hidden,
        /// in the same way as the other raw files.
        /// </summary>
        public static void Serialize(Model.Raw.Configuration model)
        {
            var file = Talritra.Factory.Path.Combine(model.Version, FileName);
            
            Storage.Cache.File.Remove(file);
            using (Stream stream = new FileStream(Storage.Cache.File.CreateDirectory(file), FileMode.Create))
            {
                Serializer.Serialize(stream, model, Talritra.Storage.Namespace.Serializer);
            }
            Storage.Cache.File.Hide(file);
        }
    }
}
