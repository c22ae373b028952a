namespace Talritra
{
    /// <summary>
    /// The bitness of the operating system.
    /// </summary>
    public static class Platform
    {
        public static string Name => System.Environment.Is64BitOperatingSystem ? "x64" : "x86";
    }
}
