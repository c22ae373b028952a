/*
 * Turns raw command-line words into an Arguments object and prints usage on errors. One table of
 * options drives both switch lookup and the help text, so a new option needs an Operation value, a
 * table entry, and handling in Generate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivavel.Most.Transactions.Putty.Factory
{
    public static class Arguments
    {
        public enum Operation
        {
            MakeId = 0,
            MakeDateTime,
            MakeSize,
            MakeAll,
        }

        public struct Option
        {
            public Operation Operation;
            public string ShortName;
            public string LongName;
            public string Comment;
        }

        /// <summary>
        /// Order here is the order switches appear in the usage text; every short and long name
        /// must be unique across all entries.
        /// </summary>
        public static List<Option> Options = new List<Option>()
        {
            new Option
            {
                Operation = Operation.MakeId,
                ShortName = "-id",
                LongName = "--id",
                Comment = "Generate <Id> tag",
            },
            new Option
            {
                Operation = Operation.MakeDateTime,
                ShortName = "-dt",
                LongName = "--datetime",
                Comment = "Generate <Timestamp> tag",
            },
            new Option
            {
                Operation = Operation.MakeSize,
                ShortName = "-s",
                LongName = "--size",
                Comment = "Generate <Size> tag",
            },
            new Option
            {
                Operation = Operation.MakeAll,
                ShortName = "-a",
                LongName = "--all",
                Comment = "Generate <Id>, <Timestamp> and <Size> tags",
            },
        };

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so a name clash in Options fails every parse.
        /// </summary>
        private static Dictionary<string, Operation> Generate(List<Option> options)
        {
            Dictionary<string, Operation> dictionaries = new Dictionary<string, Operation>();
            foreach (Option option in options)
            {
                dictionaries.Add(option.ShortName, option.Operation);
                dictionaries.Add(option.LongName, option.Operation);
            }
            return dictionaries;
        }

        /// <summary>
        /// Lookup uses the default case-sensitive comparer, so "-ID" is not a switch and would be
        /// taken as the path; any unrecognized word is treated as the path the same way.
        /// </summary>
        public static Brivavel.Most.Transactions.Putty.Arguments Generate(string[] args)
        {
            string path = null;
            Dictionary<string, Operation> dictionaries = Generate(Options);
            HashSet<Operation> operations = new HashSet<Operation>();
            foreach (string argument in args)
            {
                // Empty words are skipped; repeating a switch is harmless because operations is a
                // set.
                if (!string.IsNullOrEmpty(argument))
                {
                    if (dictionaries.TryGetValue(argument, out Operation operation))
                    {
                        operations.Add(operation);
                    }
                    else if (path == null)
                    {
                        path = argument;
                    }
                    else
                    {
                        throw new Exception("Duplicate PATH");
                    }
                }
            }
            if (path == null)
            {
                throw new Exception("Expected PATH");
            }
            // For example, {"-a", "C:\\x"} sets all, and the Arguments constructor then turns on
            // id, timestamp and size together.
            bool all = operations.Contains(Operation.MakeAll);
            bool id = operations.Contains(Operation.MakeId);
            bool dt = operations.Contains(Operation.MakeDateTime);
            bool s = operations.Contains(Operation.MakeSize);
            return new Brivavel.Most.Transactions.Putty.Arguments(path, all, id, dt, s);
        }

        public static void Trace(Exception exception)
        {
            Logger.TraceLine("Error: " + exception.Message);
            Logger.TraceLine("Usage:");
            // Trace without a newline builds the usage line as "Transactions.Putty [-id] [-dt]
            // [-s] [-a] PATH".
            Logger.Trace("Transactions.Putty");
            foreach (Option option in Options)
            {
                Logger.Trace(" [" + option.ShortName + "]");
            }
            Logger.TraceLine(" PATH");
            Logger.TraceLine("PATH - a full path to .Cache\\x.x.x.x");
            Logger.TraceLine("Option:");
            foreach (Option option in Options)
            {
                Logger.TraceLine("\t" + option.ShortName + " (" + option.LongName + ") - " + option.Comment);
            }
        }
    }
}
