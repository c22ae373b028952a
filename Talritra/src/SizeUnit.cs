namespace Talritra
{
    /// <summary>
    /// A unit of data size: bytes and their multiples of 1024, with the short name the program
    /// shows beside a number.
    /// </summary>
    public class SizeUnit
    {
        private static readonly SizeUnit[] Units =
        {
            new SizeUnit("Б", 0),
            new SizeUnit("КБ", 1),
            new SizeUnit("МБ", 2),
            new SizeUnit("ГБ", 3),
            new SizeUnit("ТБ", 4),
        };

        public static SizeUnit B => Units[0];

        private readonly long bytes;

        private SizeUnit(string name, int power)
        {
            Name = name;
            bytes = 1L << (10 * power);
        }

        public string Name { get; }

        /// <summary>
        /// The largest unit of which the size holds at least one, so 1536 bytes gives KB and 0
        /// gives B.
        /// </summary>
        public static SizeUnit GetBestSizeUnit(long size)
        {
            SizeUnit best = B;
            foreach (SizeUnit unit in Units)
            {
                if (System.Math.Abs(size) >= unit.bytes)
                {
                    best = unit;
                }
            }
            return best;
        }

        public static double Convert(long size, SizeUnit from, SizeUnit to)
        {
            return (double)size * from.bytes / to.bytes;
        }
    }
}
