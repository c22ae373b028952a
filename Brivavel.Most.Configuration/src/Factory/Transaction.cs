/*
 * Maps single transactions between raw and model forms by looking up a converter for the object's
 * runtime type in one of two static tables. Each of Copy, Move, Load and Remove has two same-named
 * converters, one for each direction, and each table binds the overload that matches its delegate
 * type. Ids are strings in the raw form and ints in the model. An unparsable raw id becomes 0, and
 * an id of zero or below is written back as null.
 */
using System;
using System.Collections.Generic;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Transaction
    {
        public static class Id
        {
            /// <summary>
            /// Any input int.TryParse rejects, including null, gives 0. For example, "42" gives 42
            /// and "abc" gives 0, while "-5" parses to -5.
            /// </summary>
            public static int Generate(string rawId)
            {
                if (!int.TryParse(rawId, out int id))
                {
                    return 0;
                }

                return id;
            }

            /// <summary>
            /// Zero and negatives give null, so the 0 produced by a failed parse becomes null again
            /// rather than "0".
            /// </summary>
            public static string Generate(int id)
            {
                if (id <= 0)
                {
                    return null;
                }

                return id.ToString();
            }
        }

        /// <summary>
        /// Lookup uses the exact runtime type from GetType(), so only these four raw types have an
        /// entry. Any other type makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, GeneratorHandler> Generator = new Dictionary<Type, GeneratorHandler>
        {
            { typeof(Model.Raw.Transaction.Copy), Copy },
            { typeof(Model.Raw.Transaction.Move), Move },
            { typeof(Model.Raw.Transaction.Load), Load },
            { typeof(Model.Raw.Transaction.Remove), Remove }
        };


        /// <summary>
        /// Model-side table. Each method group here binds to the overload that matches
        /// RawGeneratorHandler.
        /// </summary>
        private static readonly Dictionary<Type, RawGeneratorHandler> RawGenerator = new Dictionary<Type, RawGeneratorHandler>
        {
            { typeof(Model.Transaction.Copy), Copy },
            { typeof(Model.Transaction.Move), Move },
            { typeof(Model.Transaction.Load), Load },
            { typeof(Model.Transaction.Remove), Remove }
        };

        /// <summary>
        /// The from argument is written only onto Copy and Move results. The Load and Remove
        /// converters take it but do not use it.
        /// </summary>
        public static Model.Transaction.Transaction Generate(Model.Raw.Transaction.Transaction rawTransaction, string from)
        {
            return Generator[rawTransaction.GetType()].Invoke(rawTransaction, from);
        }

        public static Model.Raw.Transaction.Transaction Generate(Model.Transaction.Transaction transaction)
        {
            return RawGenerator[transaction.GetType()].Invoke(transaction);
        }


        private static Model.Transaction.Transaction Copy(Model.Raw.Transaction.Transaction rawTransaction, string from)
        {
            var rawCopy = rawTransaction as Model.Raw.Transaction.Copy;

            // A raw Size of zero or below becomes 1, and other sizes are kept. For example, 0
            // gives 1 and 5 stays 5. Move and Load apply the same rule.
            var copy = new Model.Transaction.Copy
            {
                From = from,
                IsRequired = rawCopy.IsRequired,
                Timestamp = rawCopy.Timestamp,
                Id = Id.Generate(rawCopy.Id),
                Path = rawCopy.Path,
                Size = rawTransaction.Size > 0 ? rawTransaction.Size : 1,
                Destination = rawCopy.Destination
            };

            return copy;
        }

        private static Model.Transaction.Transaction Move(Model.Raw.Transaction.Transaction rawTransaction, string from)
        {
            var rawMove = rawTransaction as Model.Raw.Transaction.Move;

            var move = new Model.Transaction.Move
            {
                From = from,
                IsRequired = rawMove.IsRequired,
                Timestamp = rawMove.Timestamp,
                Id = Id.Generate(rawMove.Id),
                Path = rawMove.Path,
                Size = rawTransaction.Size > 0 ? rawTransaction.Size : 1,
                Destination = rawMove.Destination
            };

            return move;
        }

        private static Model.Transaction.Transaction Load(Model.Raw.Transaction.Transaction rawTransaction, string from)
        {
            var rawLoad = rawTransaction as Model.Raw.Transaction.Load;

            var load = new Model.Transaction.Load
            {
                IsRequired = rawLoad.IsRequired,
                Timestamp = rawLoad.Timestamp,
                Id = Id.Generate(rawLoad.Id),
                Path = rawLoad.Path,
                Size = rawTransaction.Size > 0 ? rawTransaction.Size : 1,
                Destination = rawLoad.Destination
            };

            return load;
        }

        private static Model.Transaction.Transaction Remove(Model.Raw.Transaction.Transaction rawTransaction, string from)
        {
            var rawRemove = rawTransaction as Model.Raw.Transaction.Remove;

            // Size is always 1 here. IsRequired and Id are not read from the raw Remove.
            var remove = new Model.Transaction.Remove
            {
                Timestamp = rawRemove.Timestamp,
                Path = rawRemove.Path,
                Size = 1,
                Destination = rawRemove.Destination
            };

            return remove;
        }


        private static Model.Raw.Transaction.Transaction Copy(Model.Transaction.Transaction transaction)
        {
            var copy = transaction as Model.Transaction.Copy;

            // Size is passed through unchanged in this direction; the minimum of 1 applies only
            // when reading raw data. An Id of 0 or below is written as null.
            var rawCopy = new Model.Raw.Transaction.Copy
            {
                IsRequired = copy.IsRequired,
                Timestamp = copy.Timestamp,
                Id = Id.Generate(copy.Id),
                Path = copy.Path,
                Size = copy.Size,
                Destination = copy.Destination
            };

            return rawCopy;
        }

        private static Model.Raw.Transaction.Transaction Move(Model.Transaction.Transaction transaction)
        {
            var move = transaction as Model.Transaction.Move;

            var rawMove = new Model.Raw.Transaction.Move
            {
                IsRequired = move.IsRequired,
                Timestamp = move.Timestamp,
                Id = Id.Generate(move.Id),
                Path = move.Path,
                Size = move.Size,
                Destination = move.Destination
            };

            return rawMove;
        }

        private static Model.Raw.Transaction.Transaction Load(Model.Transaction.Transaction transaction)
        {
            var load = transaction as Model.Transaction.Load;

            var rawLoad = new Model.Raw.Transaction.Load
            {
                IsRequired = load.IsRequired,
                Timestamp = load.Timestamp,
                Id = Id.Generate(load.Id),
                Path = load.Path,
                Size = load.Size,
                Destination = load.Destination
            };

            return rawLoad;
        }

        private static Model.Raw.Transaction.Transaction Remove(Model.Transaction.Transaction transaction)
        {
            var remove = transaction as Model.Transaction.Remove;

            // Size is written as 0 whatever the model holds, so a raw Remove becomes Size 1 in the
            // model and 0 again when written back.
            var rawRemove = new Model.Raw.Transaction.Remove
            {
                Timestamp = remove.Timestamp,
                Id = Id.Generate(remove.Id),
                Path = remove.Path,
                Size = 0,
                Destination = remove.Destination
            };

            return rawRemove;
        }

        /// <summary>
        /// Converter from raw to model. The second argument is the From value of the enclosing
        /// transaction list.
        /// </summary>
        private delegate Model.Transaction.Transaction GeneratorHandler(Model.Raw.Transaction.Transaction rawTransaction, string from);

        /// <summary>
        /// Converter from model to raw. No From is passed, because raw transactions do not carry it
        /// individually.
        /// </summary>
        private delegate Model.Raw.Transaction.Transaction RawGeneratorHandler(Model.Transaction.Transaction transaction);
    }
}
