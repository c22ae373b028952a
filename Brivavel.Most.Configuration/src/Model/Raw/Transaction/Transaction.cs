/*
 * Base record of one file transaction: a timestamp, an optional id, the path as element text, an
 * optional destination and a size. Equality and hashing use only Timestamp and Path.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw.Transaction
{
    public class Transaction : System.ICloneable
    {
        [XmlAttribute]
        public DateTime Timestamp { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(null)]
        public string Id { get; set; } = default;
        
        [XmlText]
        public string Path { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(null)]
        public string Destination { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(0)]
        public long Size { get; set; } = default;

        public object Clone()
        {
            // MemberwiseClone keeps the runtime type, so a cloned Move stays a Move; every member
            // is a value type or a string.
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            // The as cast also turns null into a false result. The runtime type is not checked, so
            // a Copy and a Move with the same timestamp and path are equal.
            Transaction transaction = obj as Transaction;
            if(transaction == null)
            {
                return false;
            }

            return transaction.Timestamp == Timestamp && transaction.Path == Path;
        }

        public override int GetHashCode()
        {
            return Timestamp.GetHashCode() ^ (Path?.GetHashCode() ?? int.MaxValue);
        }
    }

}
