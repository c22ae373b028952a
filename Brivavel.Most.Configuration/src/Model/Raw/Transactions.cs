/*
 * Holds an ordered list of transactions with a Version and an optional From string. The cloning
 * constructor and Clone both copy Version and From and clone each transaction, keeping its runtime
 * type. Equality requires the same From, the same Version and the same transactions in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Brivavel.Most.Configuration.Model.Raw
{

    public class Transactions : List<Transaction.Transaction>, System.ICloneable
    {
        /// <summary>
        /// Lists the base Transaction type and its four derived kinds in one shared array.
        /// </summary>
        public static Type[] Types = new Type[] {typeof(Transaction.Transaction), typeof(Transaction.Copy), typeof(Transaction.Load), typeof(Transaction.Move), typeof(Transaction.Remove) };

        public Transactions()
        {

        }

        public Transactions(string version, string from = null)
        {
            Version = version;
            From = from;
        }

        /// <summary>
        /// Copies Version and From, then clones the entries from startIndex to the end. With five
        /// entries and startIndex 2, entries 2, 3 and 4 are cloned; a startIndex at or past Count
        /// yields an empty list.
        /// </summary>
        public Transactions(Transactions transactions, int startIndex)
        {
            Version = transactions.Version;
            From = transactions.From;
            for (int i = startIndex; i < transactions.Count; i++)
            {
                Add((Transaction.Transaction)transactions[i].Clone());
            }
        }

        [XmlAttribute]
        [DefaultValue(null)]
        public string Version { get; set; } = default;

        [XmlAttribute]
        [DefaultValue(null)]
        public string From { get; set; } = default;

        public object Clone()
        {
            Transactions clone = new Transactions()
            {
                Version = Version,
                From = From,
            };

            foreach (var item in this)
            {
                clone.Add((Transaction.Transaction)item.Clone());
            }

            return clone;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Transactions @object = obj as Transactions;
            if (@object == null)
            {
                return false;
            }

            if (@object.From != From)
            {
                return false;
            }

            if (@object.Version != Version)
            {
                return false;
            }

            if (@object.Count != Count)
            {
                return false;
            }

            for (int i = 0; i < Count; i++)
            {
                // Each element comparison uses Transaction.Equals, so entries match on timestamp
                // and path only.
                if (!this[i].Equals(@object[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // A null Version or From each contributes int.MaxValue; the transactions are then
            // XORed in regardless of order.
            int hash = (Version?.GetHashCode() ?? int.MaxValue) ^ (From?.GetHashCode() ?? int.MaxValue);

            foreach (var item in this)
            {
                hash ^= item.GetHashCode();
            }

            return hash;
        }


    }

}
