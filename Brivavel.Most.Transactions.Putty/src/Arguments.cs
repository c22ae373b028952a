/*
 * Holds the parsed command-line settings: the target directory and three flags, each set when its
 * own switch or the combined all-switch was given.
 */
using Brivavel.Most.Transactions.Putty.Factory;

namespace Brivavel.Most.Transactions.Putty
{
    public class Arguments
    {
        public Arguments(string path, bool makeAll, bool makeId, bool makeDateTime, bool makeSize)
        {
            Path = path;
            MakeId = makeAll || makeId;
            MakeDateTime = makeAll || makeDateTime;
            MakeSize = makeAll || makeSize;
        }

        public string Path { get; private set; }
        public bool MakeId { get; private set; }
        public bool MakeDateTime { get; private set; }
        public bool MakeSize { get; private set; }
    }
}
