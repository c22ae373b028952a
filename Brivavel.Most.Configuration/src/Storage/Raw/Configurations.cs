/*
 * Reads and writes the top-level version list, ".Configurations", directly in the cache root
 * rather than in a version folder. Storage.Configurations uses it to begin a load and to end a
 * save.
 */
using System.Xml.Serialization;
using Talritra;
using System.IO;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class Configurations
    {
        public const string FileName = ".Configurations";

        /// <summary>
        /// The root element is named explicitly as "Configurations".
        /// </summary>
        public static XmlSerializer Serializer = new XmlSerializer(typeof(Model.Raw.Configurations), new XmlRootAttribute(@"Configurations"));

        /// <summary>
        /// Returns null when the file is missing. When reading fails it returns null after logging
        /// a LoadFailed that wraps the cause, and Storage.Configurations.Deserialize then returns
        /// null as well.
        /// </summary>
        public static Model.Raw.Configurations Deserialize()
        {
            Model.Raw.Configurations result = null;

            var configurations = FileName;
            if (Storage.Cache.File.Exists(configurations))
            {
                try
                {
                    Logger.Log($"Load '{configurations}'");
                    using (Stream stream = new FileStream(Storage.Cache.File.AbsolutePath(configurations), FileMode.Open))
                    {
                        result = (Model.Raw.Configurations) Serializer.Deserialize(stream);
                    }
                }
                catch (System.Exception exception)
                {
                    Logger.Log(new LoadFailed(exception));
                    result = null;
                }
            }

            return result;
        }

        public static void Serialize(Model.Raw.Configurations model)
        {
            var filePath = FileName;
            
            //Чтобы пользователь не мучался при перезапуске игры, если не нажал кнопку || X и запись в файл не произошла - то сразу удаляем его, создаём заново и записываем данные сразу
            Storage.Cache.File.Remove(filePath);
            using (Stream stream = new FileStream(Storage.Cache.File.CreateDirectory(filePath), FileMode.Create))
            {
                Serializer.Serialize(stream, model, Talritra.Storage.Namespace.Serializer);
            }

            // The list is hidden after writing because its name is in File.TechnicalFiles.
            Storage.Cache.File.Hide(FileName);
        }
    }
}
