namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// What one collector gathered: text kept in memory under a file name, or a file already on
    /// disk. A collector returns null instead when the run was cancelled.
    /// </summary>
    public class LogCollectionResult
    {
        public bool Success { get; private set; }

        /// <summary>
        /// Name of the file the text is written to; set for in-memory results.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Text of the log; null for a result that is a file on disk.
        /// </summary>
        public string Content { get; private set; }

        /// <summary>
        /// Full path of the log file; null for an in-memory result.
        /// </summary>
        public string FilePath { get; private set; }

        public long Size { get; private set; }

        public static LogCollectionResult FromContent(string content, string fileName)
        {
            return new LogCollectionResult { Success = true, Content = content, FileName = fileName, Size = content.Length };
        }

        public static LogCollectionResult FromFile(string path, long size)
        {
            return new LogCollectionResult { Success = true, FilePath = path, FileName = System.IO.Path.GetFileName(path), Size = size };
        }

        public static LogCollectionResult Failed()
        {
            return new LogCollectionResult { Success = false };
        }
    }
}
