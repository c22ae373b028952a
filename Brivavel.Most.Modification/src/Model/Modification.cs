/*
 * Describes one modification: its name, enabled flag, package files and patch file, with deep
 * cloning and value equality. Files are compared and hashed by Transaction number alone, so files
 * with different paths or sizes but the same Transaction count as equal. A package list compares
 * position by position, while its hash XORs the entries and ignores order. Modifications sets
 * depend on these overrides for Contains and set comparison.
 */
using Brivavel.Model;
using System;
using System.Collections.Generic;

namespace Brivavel.Most.Modification.Model
{
    public enum TransactionDestination
    {
        /// <summary>
        /// Zero is the value an unset destination holds.
        /// </summary>
        unknown = 0,
        res_mods_version_folder,
        mods_version_folder,
        res_mods_outside_version_folder,
        mods_outside_version_folder,
    }

    public class Modification : ICloneable
    {
        public const Int32 DefaultTransaction = 0;

        /// <summary>
        /// Package and Patch are copied file by file. Each File copy is memberwise, which fully
        /// separates it because File holds only value types and strings. A null Package or Patch
        /// makes Clone throw.
        /// </summary>
        public virtual Object Clone()
        {
            return new Modification()
            {
                Name = Name,
                Enabled = Enabled,
                Package = (Files)Package.Clone(),
                Patch = (File)Patch.Clone()
            };
        }

        public String Name { get; set; }
        public Boolean Enabled { get; set; }
        public Files Package { get; set; }
        public File Patch { get; set; }

        /// <summary>
        /// The other object's Package and Patch must be non-null, because their Equals is called on
        /// them.
        /// </summary>
        public override Boolean Equals(Object? obj)
        {
            if (obj is Modification other)
            {
                return other.Name == this.Name && other.Enabled == this.Enabled
                    && other.Package.Equals(this.Package)
                    && other.Patch.Equals(this.Patch);
            }
            return false;
        }
        /// <summary>
        /// The hash XORs the parts and stays consistent with Equals, since each part's hash depends
        /// only on what that part's Equals compares.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return this.GetNameHashCode()
                ^ this.Enabled.GetHashCode()
                ^ this.Package.GetHashCode()
                ^ this.Patch.GetHashCode();
        }
        public Int32 GetNameHashCode()
        {
            // A null Name hashes as Int32.MaxValue.
            return this.Name?.GetHashCode() ?? Int32.MaxValue;
        }

        public class File : ICloneable
        {
            public TransactionDestination Destination { get; set; }
            public String Path { get; set; }
            public Int64 Size { get; set; }
            public Int32 Transaction { get; set; }

            public virtual Object Clone()
            {
                return this.MemberwiseClone();
            }
            public override Boolean Equals(Object? obj)
            {
                if (obj is File other)
                {
                    // Destination, Path and Size take no part in equality.
                    return this.Transaction == other.Transaction;
                }
                return false;
            }
            public override Int32 GetHashCode()
            {
                return this.Transaction.GetHashCode();
            }
        }

        public class Files : List<File>, ICloneable
        {
            public virtual Object Clone()
            {
                Files c = new Files();
                foreach (var file in this)
                {
                    c.Add((File)file.Clone());
                }
                return c;
            }

            public override Boolean Equals(Object? obj)
            {
                if (obj is Files other)
                {
                    // Order matters: lists [1, 2] and [2, 1] are unequal although they hash alike.
                    if (this.Count != other.Count)
                    {
                        return false;
                    }
                    for (Int32 i = 0; i < this.Count; i++)
                    {
                        var thisFile = this[i];
                        var thatFile = other[i];
                        if (thisFile.Transaction != thatFile.Transaction)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
            public override Int32 GetHashCode()
            {
                // Two files with the same Transaction cancel out under XOR, so [5, 5] hashes like
                // an empty list, while Equals still tells them apart by count.
                var h = Int32.MaxValue;
                foreach (var file in this)
                {
                    h = h ^ file.GetHashCode();
                }
                return h;
            }
        }
    }
}
