/*
 * Reads and writes a version's transaction list as XML at "<version>/.Transactions" in the cache.
 * A wrapper carries the Version and From attributes and a mixed array of transaction kinds, and
 * both attributes are copied back onto the list on read. Stream overloads let the same format be
 * read or written without going through the cache file.
 */
using Talritra;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class Transactions
    {
        public const string FileName = ".Transactions";

        /// <summary>
        /// Each array element name maps to one concrete type, so Copy, Load, Move, Remove and plain
        /// Transaction entries keep their type through a round trip.
        /// </summary>
        [XmlRoot("Configuration")]
        public class Wrapper
        {
            [XmlAttribute]
            [DefaultValue(null)]
            public string Version { get; set; }

            [XmlAttribute]
            [DefaultValue(null)]
            public string From { get; set; }

            [XmlArrayItem("Transaction", typeof(Model.Raw.Transaction.Transaction))]
            [XmlArrayItem("Copy", typeof(Model.Raw.Transaction.Copy))]
            [XmlArrayItem("Load", typeof(Model.Raw.Transaction.Load))]
            [XmlArrayItem("Move", typeof(Model.Raw.Transaction.Move))]
            [XmlArrayItem("Remove", typeof(Model.Raw.Transaction.Remove))]
            public Model.Raw.Transactions Transactions { get; set; }
        }

        /// <summary>
        /// The extra types in Model.Raw.Transactions.Types are handed to the serializer so it can
        /// handle the polymorphic items.
        /// </summary>
        public static XmlSerializer Serializer =
            new XmlSerializer(typeof(Wrapper), Model.Raw.Transactions.Types);

        /// <summary>
        /// A missing file gives null, and a read or parse failure is logged and also gives null.
        /// Verifier.Transactions turns either into FileNotFound.
        /// </summary>
        public static Model.Raw.Transactions Deserialize(string version)
        {
            Model.Raw.Transactions result = null;

            var transactions = Talritra.Factory.Path.Combine(version, FileName);
            if (Storage.Cache.File.Exists(transactions))
            {
                try
                {
                    using (Stream stream = new FileStream(Storage.Cache.File.AbsolutePath(transactions), FileMode.Open))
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

        /// <summary>
        /// The stream is read as a wrapper, and its Version and From are copied onto the returned
        /// list. Verifier.Transactions checks that Version and the list's Count.
        /// </summary>
        public static Model.Raw.Transactions Deserialize(Stream stream)
        {
            var wrapper = (Wrapper) Serializer.Deserialize(stream);
            var result = wrapper.Transactions;
            result.Version = wrapper.Version;
            result.From = wrapper.From;
            return result;
        }

        /// <summary>
        /// The old file is removed and the parent folders are ensured, then the stream overload
        /// writes the XML and the file is hidden after the stream closes.
        /// </summary>
        public static void Serialize(Model.Raw.Transactions model)
        {
            var file = Talritra.Factory.Path.Combine(model.Version, FileName);
            Storage.Cache.File.Remove(file);
            using (Stream stream = new FileStream(Storage.Cache.File.CreateDirectory(file), FileMode.Create))
            {
                Serialize(model, stream);
            }

            Storage.Cache.File.Hide(file);
        }

        /// <summary>
        /// Version and From are lifted from the model into root attributes before writing.
        /// </summary>
        public static void Serialize(Model.Raw.Transactions model, Stream stream)
        {
            var wrapper = new Wrapper
            {
                Version = model.Version,
                From = model.From,
                Transactions = model
            };
            Serializer.Serialize(stream, wrapper, Talritra.Storage.Namespace.Serializer);
        }
    }
}
