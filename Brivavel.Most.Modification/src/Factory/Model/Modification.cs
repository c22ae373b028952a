/*
 * Converts mods between the in-memory model and the raw stored form, in both directions. The name
 * is copied and Enabled goes through the attribute Boolean converter. Package transaction numbers
 * become one ';'-joined string through the nested Package class, and the patch transaction is kept
 * as text. A patch transaction equal to DefaultTransaction is stored as null and read back as
 * DefaultTransaction, so it survives the round trip. Only transaction numbers are carried over;
 * file paths, sizes and destinations are not written.
 */
using Brivavel.Factory.Model;
using Brivavel.Model;
using Brivavel.Most.Modification.Model;
using Talritra.Factory.Attribute;
using System;
using System.Linq;

namespace Brivavel.Most.Modification.Factory.Model
{
    public static class Modification
    {
        public static global::Brivavel.Model.Raw.Modification? Generate(Brivavel.Most.Modification.Model.Modification? model)
        {
            if (model == null)
            {
                return null;
            }
            
            // model.Patch must be non-null, because its Transaction is read directly. A patch
            // transaction of 0 gives a null PatchTransaction, and 5 gives "5".
            return new global::Brivavel.Model.Raw.Modification() 
            {
                Name = model.Name,
                Enabled = Talritra.Factory.Attribute.Boolean.Generate(model.Enabled),
                PackageTransactions = Package.Generate(model.Package),
                PatchTransaction = model.Patch.Transaction == Brivavel.Most.Modification.Model.Modification.DefaultTransaction ? null : model.Patch.Transaction.ToString(),
            };
        }

        public static Brivavel.Most.Modification.Model.Modification? Generate(global::Brivavel.Model.Raw.Modification? rawModel)
        {
            if (rawModel == null)
            {
                return null;
            }

            // A PatchTransaction of null or "" gives 0, and "12" gives 12. Text that is not an
            // integer makes Int32.Parse throw.
            return new Brivavel.Most.Modification.Model.Modification()
            {
                Name = rawModel.Name,
                Enabled = Talritra.Factory.Attribute.Boolean.Generate(rawModel.Enabled),
                Package = Package.Generate(rawModel.PackageTransactions),
                Patch = new Brivavel.Most.Modification.Model.Modification.File() 
                {
                    Transaction = String.IsNullOrEmpty(rawModel.PatchTransaction) ? Brivavel.Most.Modification.Model.Modification.DefaultTransaction : Int32.Parse(rawModel.PatchTransaction),
                },
            };
        }

        public static class Package
        {
            /// <summary>
            /// "3;7" gives two files with transactions 3 and 7 and no path or size. An empty piece
            /// such as in "3;;7" makes Parse throw.
            /// </summary>
            public static Brivavel.Most.Modification.Model.Modification.Files Generate(String? rawTransactions)
            {
                Brivavel.Most.Modification.Model.Modification.Files transactions = new Brivavel.Most.Modification.Model.Modification.Files();
                // A null or empty string gives an empty list rather than null, so Package on the
                // read model is never null.
                if (!String.IsNullOrEmpty(rawTransactions))
                {
                    foreach (var packageTransaction in rawTransactions.Split(';'))
                    {
                        transactions.Add(new Brivavel.Most.Modification.Model.Modification.File() { Transaction = Int32.Parse(packageTransaction) });
                    }
                }
                return transactions;
            }
            /// <summary>
            /// A null or empty package gives null so the attribute is left out.
            /// </summary>
            public static String? Generate(Brivavel.Most.Modification.Model.Modification.Files package)
            {
                if (package != null && package.Count > 0)
                {
                    // Transactions 3 then 7 give "3;7", kept in list order.
                    return String.Join(";", package.Select(file => file.Transaction.ToString()));
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
