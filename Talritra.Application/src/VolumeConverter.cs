namespace Talritra.Application
{
    /// <summary>
    /// A data volume in the largest unit that keeps the value below 1024, such as "12 MB".
    /// </summary>
    public class VolumeConverter
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        private readonly double value;
        private readonly string unit;

        private VolumeConverter(double value, string unit)
        {
            this.value = value;
            this.unit = unit;
        }

        public static VolumeConverter FromBytes(double bytes)
        {
            int index = 0;
            while (bytes >= 1024 && index < Units.Length - 1)
            {
                bytes /= 1024;
                index++;
            }
            return new VolumeConverter(bytes, Units[index]);
        }

        public static VolumeConverter FromKiloBytes(double kiloBytes)
        {
            return FromBytes(kiloBytes * 1024);
        }

        /// <summary>
        /// Formats the value with format and appends the unit.
        /// </summary>
        public string ToString(string format)
        {
            return value.ToString(format) + " " + unit;
        }
    }
}
