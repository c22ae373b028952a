using Brivavel.Most.Engine.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Policy;

namespace Brivavel.Most.Engine
{
  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.collections.generic.keynotfoundexception
  /// Исключение возникает при обращении ко несуществующей модификации.
  /// </summary>
  public class InvalidModification : KeyNotFoundException
  {
    /// <summary>
    /// Deriving from KeyNotFoundException means handlers that catch missing keys also catch a
    /// missing modification. The message comes from a resource key filled with the modification
    /// name, and the cause is kept as InnerException.
    /// </summary>
    public InvalidModification(string name, Exception exception) : base(Talritra.Exception.Format("Most.Engine.Error.InvalidModification.Format", name), exception) { }
  }

  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.exception
  /// Исключение возникает при обращении к недоступному в текущей конфигурации клиента транзакциям по nopath.
  /// Исключение возникает при обращении к недоступному в текущей конфигурации клиента транзакциям по destination.
  /// </summary>
  public class InvalidTransaction : Exception
  {
    /// <summary>
    /// DateTime.ToString() follows the current culture, so the date text in the message differs
    /// between locales.
    /// </summary>
    public InvalidTransaction(DateTime dateTime, string path, Exception innerException = null) : base(Talritra.Exception.Format("Most.Engine.Error.InvalidTransaction.Format", dateTime.ToString(), path), innerException) { }
  }

  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.exception
  /// Исключение возникает при невозможности скачивания файла.
  /// </summary>
  public class CannotLoadFile : Exception
  {
    /// <summary>
    /// from is the download source and to is the local target. Both go into the message, and the
    /// original error stays as InnerException.
    /// </summary>
    public CannotLoadFile(string from, string to, Exception innerException = null) : base(Talritra.Exception.Format("Most.Engine.Error.CannotLoadFile.Format", from, to), innerException) { }
  }

  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.exception
  /// Исключение возникает при невозможности копирования файла.
  /// </summary>
  public class CannotCopyFile : Exception
  {
    public CannotCopyFile(string from, string to, Exception innerException = null) : base(Talritra.Exception.Format("Most.Engine.Error.CannotCopyFile.Format", from, to), innerException) { }
  }

  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.exception
  /// Исключение возникает при невозможности перемещения файла.
  /// </summary>
  public class CannotMoveFile : Exception
  {
    public CannotMoveFile(string from, string to, Exception innerException = null) : base(Talritra.Exception.Format("Most.Engine.Error.CannotMoveFile.Format", from, to), innerException) { }
  }

  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.exception
  /// Исключение возникает при невозможности распаковки файла.
  /// </summary>
  public class CannotUnpackFile : Exception
  {
    public CannotUnpackFile(string from, string to, Exception innerException = null) : base(Talritra.Exception.Format("Most.Engine.Error.CannotUnpackFile.Format", from, to), innerException) { }
  }

  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.exception
  /// Исключение возникает при невозможности установки патча.
  /// </summary>
  public class CannotPatchFile : Exception
  {
    /// <summary>
    /// Only the patch file path reaches the message. The patched target is known only from
    /// InnerException or the log.
    /// </summary>
    public CannotPatchFile(string patch, Exception innerException = null) : base(Talritra.Exception.Format("Most.Engine.Error.CannotPatchFile.Format", patch), innerException) { }
  }

  /// <summary>
  /// https://docs.microsoft.com/ru-ru/dotnet/api/system.io.ioexception
  /// Исключение возникает при невозможности удаления файла / каталога.
  /// </summary>
  public class CannotRemovePath : IOException
  {
    /// <summary>
    /// Deriving from IOException means ordinary file-system handlers also catch a failed removal.
    /// </summary>
    public CannotRemovePath(string path, Exception innerException = null) : base(Talritra.Exception.Format("Most.Engine.Error.CannotRemovePath.Format", path), innerException) { }
  }

  public class InvalidVersion : Exception
  {
    /// <summary>
    /// Takes no arguments and no inner exception. The message is the fixed resource text.
    /// </summary>
    public InvalidVersion() : base(Talritra.Exception.Message("Most.Engine.Error.InvalidVersion.Message")) { }
  }
}
