using System;
using System.Xml.Serialization;
using Talritra.Factory;

namespace Brivavel.Most.Configuration.Model.Transaction
{
    /// <summary>
    /// One file operation. Subclasses carry their own extra data.
    /// </summary>
    public class Transaction 
    {
        private string path;

        public Transaction()
        {
            // Set at creation in UTC. Deserializing overwrites it.
            this.Timestamp = DateTime.UtcNow;
        }
        
        /// <summary>
        /// Момент создания транзакции.
        /// Нужен для установки времени этим файлам, чтобы они лежали за каталогом,
        /// но при этом не портили его время.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public int Id { get; set; }
        
        /// <summary>
        /// Для copy, move, remove в Path - откуда, в Destination - куда.
        /// В client для патчинка.
        /// </summary>
        public string Destination { get; set; }
        public string Path
        {
            get { return this.path; }
            // Always stored in normalized form.
            set { this.path = Talritra.Factory.Path.Normalize(value); }
        }
        public long Size { get; set; }

        /// <summary>
        /// A shallow clone that keeps the runtime subtype.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
