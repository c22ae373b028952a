using Ionic.Zlib;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brivavel.Most.Common.Services.ZipArchiverService
{
    /// <summary>
    /// Интерфейс сервиса для создания ZIP-архивов (с шифрованием AES256)
    /// </summary>
    public interface IZipArchiverService
    {
        /// <summary>
        /// Создает ZIP-архив с файлами из списка с паролем
        /// </summary>
        /// <param name="files">Словарь с полными путями файлов и описаниями для них</param>
        /// <param name="inMemoryContent">Словарь с именами файлов и их содержимым для текстовых данных</param>
        /// <param name="outputPath">Путь для сохранения архива</param>
        /// <param name="password">Пароль для шифрования архива</param>
        /// <param name="compressionLevel">Уровень сжатия</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>True, если архив успешно создан</returns>
        Task<bool> CreateZipArchiveAsync(
            Dictionary<string, string> files,
            Dictionary<string, string> inMemoryContent,
            string outputPath,
            string password,
            CompressionLevel compressionLevel = CompressionLevel.BestCompression,
            CancellationToken cancellationToken = default);
    }
}
