using Ionic.Zip;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Talritra;
using Exception = System.Exception;

namespace Brivavel.Most.Common.Services.ZipArchiverService
{
    /// <summary>
    /// Packs files and texts into one ZIP archive, every entry encrypted with AES-256 under the
    /// given password.
    /// </summary>
    public class ZipArchiverService : IZipArchiverService
    {
        /// <summary>
        /// Files go to the archive root under their own names, with their descriptions as entry
        /// comments. A cancelled run leaves no archive and ends with OperationCanceledException;
        /// any other failure is logged and gives false.
        /// </summary>
        public Task<bool> CreateZipArchiveAsync(
            Dictionary<string, string> files,
            Dictionary<string, string> inMemoryContent,
            string outputPath,
            string password,
            CompressionLevel compressionLevel = CompressionLevel.BestCompression,
            CancellationToken cancellationToken = default)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (var zip = new ZipFile(Encoding.UTF8))
                    {
                        zip.Password = password;
                        zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                        zip.CompressionLevel = compressionLevel;

                        foreach (var file in files)
                        {
                            ZipEntry entry = zip.AddFile(file.Key, string.Empty);
                            entry.Comment = file.Value;
                        }

                        if (inMemoryContent != null)
                        {
                            foreach (var content in inMemoryContent)
                            {
                                zip.AddEntry(content.Key, content.Value, Encoding.UTF8);
                            }
                        }

                        zip.SaveProgress += (sender, e) => e.Cancel = cancellationToken.IsCancellationRequested;
                        zip.Save(outputPath);
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                    Logger.Log($"Архив отчета создан: {outputPath}");
                    return true;
                }
                catch (OperationCanceledException)
                {
                    DeleteArchive(outputPath);
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.Log($"Ошибка создания архива {outputPath}: {ex.Message}");
                    DeleteArchive(outputPath);
                    return false;
                }
            }, cancellationToken);
        }

        private static void DeleteArchive(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception ex)
            {
                Logger.Log($"Не удалось удалить архив {path}: {ex.Message}");
            }
        }
    }
}
