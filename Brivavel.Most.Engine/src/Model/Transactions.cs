/*
 * Defines the file operations the engine runs: copy, download, move, text patching and removal.
 * Each is an asynchronous Execute on a Transaction, and a list type sums their sizes. Every
 * operation except removal logs its step, then wraps any failure, cancellation included, in its
 * own exception type, logs it and rethrows. Copy and download report byte progress against Size.
 * Patching applies each patch entry to a copy of its origin under the mods folder.
 */
using Talritra;
using Talritra.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Exception = System.Exception;
using File = Talritra.Storage.File;
using PatchModel = Brivavel.Most.Patch.Model;
using PatchStorage = Brivavel.Most.Patch.Storage;

namespace Brivavel.Most.Engine.Model
{
  public class Transactions : List<Transaction>
  {
    public Transactions() : base() { }

    public Transactions(Transaction transaction) : this()
    {
      Append(transaction);
    }

    public Transactions(Transaction transaction1, Transaction transaction2) : this()
    {
      Append(transaction1);
      Append(transaction2);
    }

    public long Size { get; set; }
    public long DownloadSize { get; set; }

    /// <summary>
    /// Keeps Size and DownloadSize equal to the sums over appended items; items added through the
    /// inherited Add or AddRange are not counted. Null is ignored.
    /// </summary>
    public void Append(Transaction transaction)
    {
      if (transaction != null)
      {
        Add(transaction);
        Size += transaction.Size;
        DownloadSize += transaction.DownloadSize;
      }
    }

    public void Append(Transactions transactions)
    {
      if (transactions != null)
      {
        AddRange(transactions);
        Size += transactions.Size;
        DownloadSize += transactions.DownloadSize;
      }
    }
  }

  public class Copy : Transaction
  {
    /// <summary>
    /// 64 * 1024 = 65,536 bytes per read and write.
    /// </summary>
    public const int BufferSize = 64 * 1024; // 64KB

    public string From { get; set; }

    public override Task Execute()
    {
      return Task.Run(() =>
      {
        try
        {
          string message = $"Copy {IdMessage}'{From}' to '{Path}'";
          // Checked up front, so a missing source fails with the formatted message rather than an
          // open error.
          if (!System.IO.File.Exists(From))
          {
            throw new FileNotFoundException(message, Path);
          }
          Logger.Log(message);
          File.CreateDirectory(Path);
          using (var fsIn = System.IO.File.OpenRead(From))
          {
            using (var fsOut = System.IO.File.Create(Path))
            {
              var buffer = new byte[BufferSize];
              long bytesTotal = 0;
              int bytesRead;
              while ((bytesRead = fsIn.Read(buffer, 0, buffer.Length)) > 0)
              {
                // Checked once per chunk, after reading and before writing, so a cancelled copy
                // leaves a partial target.
                CancellationToken.ThrowIfCancellationRequested();
                fsOut.Write(buffer, 0, bytesRead);

                bytesTotal += bytesRead;
                // Reports the running total, unlike the download, which reports each increment.
                OnProgressChanged(bytesTotal, 0, Size);
              }
            }
          }
        }
        catch (Exception e)
        {
          e = new CannotCopyFile(From, Path, e);
          Logger.Log(e);
          throw e;
        }
      });
    }
  }

  public class Load : Transaction
  {
    private long _received;

    public string Url { get; set; }

    public override async Task Execute()
    {
      // Reset so a repeated Execute counts from zero.
      _received = 0L;
      try
      {
        Logger.Log($"Load {IdMessage}'{Url}'");

        File.CreateDirectory(Path);
        // Any earlier file at the target is removed before downloading.
        File.Remove(Path);

        await Http.DownloadFileTransactionAsync(Url, Path, new Progress<int>(OnDownloadProgressChanged), CancellationToken);
        if (Brivavel.Most.Configuration.Storage.Raw.Storage.Cache.File.IsTechnical(Path))
        {
          File.Hide(Path);
        }
      }
      catch (Exception e)
      {
        e = new CannotLoadFile(Url, Path, e);
        Logger.Log(e);
        throw e;
      }
    }

    private void OnDownloadProgressChanged(int bytesReceived)
    {
      this._received += bytesReceived;
      // Clamps reported progress to Size. For example, with Size 1000 and 900 already received, a
      // chunk of 200 makes the total 1100 and rest 100, so 100 is reported. A following chunk of
      // 50 gives rest 150, which is not below 50, so nothing is reported.
      if (this._received > Size)
      {
        var rest = (int)(this._received - Size);
        if (rest >= bytesReceived) return;
        bytesReceived -= rest;
      }
      OnProgressChanged(bytesReceived, bytesReceived, Size);
    }
  }

  public class Move : Transaction
  {
    public string From { get; set; }

    public override Task Execute()
    {
      return Task.Run(() =>
      {
        try
        {
          var message = $"Move {IdMessage}'{From}' to '{Path}'";
          File.Move(From, Path, message);
          Logger.Log(message);
        }
        catch (Exception e)
        {
          e = new CannotMoveFile(From, Path, e);
          Logger.Log(e);
          throw e;
        }
      });
    }
  }

  public class PatchUp : Transaction
  {
    public string CachePath { get; set; }
    public string ClientPath { get; set; }
    public string ModsPath { get; set; }

    public override Task Execute()
    {
      return Task.Run(() =>
      {
        try
        {
          Logger.Log($"Patch '{Path}'");
          PatchModel.Patches patches = PatchStorage.Patches.Load(Path);
          foreach (PatchModel.Patch patch in patches)
          {

            CancellationToken.ThrowIfCancellationRequested();
            // Each entry chooses its origin folder: the client folder or the cache folder.
            string originBase = patch.Source == PatchModel.Patch.SourceType.Client ? ClientPath : CachePath;
            string originPath = Talritra.Factory.Path.Combine(originBase, patch.From);
            string targetPath = Talritra.Factory.Path.Combine(ModsPath, patch.To);

            // Both paths are resolved and must stay under their base, so a relative part such as
            // ".." cannot reach outside.
            if (!IsInsideFolder(originBase, originPath))
            {
              throw new ArgumentException($"Patch source '{patch.From}' is outside of '{originBase}'");
            }
            if (!IsInsideFolder(ModsPath, targetPath))
            {
              throw new ArgumentException($"Patch target '{patch.To}' is outside of '{ModsPath}'");
            }

            // The origin is copied only when the target does not exist yet, so several entries for
            // one target are applied in turn to the same file.
            if (!File.Exists(targetPath))
            {
              Logger.Log($"Copy '{originPath}' to '{targetPath}'");
              File.Copy(originPath, targetPath);
            }

            CancellationToken.ThrowIfCancellationRequested();
            Logger.Log($"Patch '{Path}' ({patches.Encoding}) on '{targetPath}' ({patch.Encoding})");
            PatchModel.Document document = PatchStorage.Document.Load(targetPath, patch.Encoding);
            Brivavel.Most.Patch.Engine.Patch(document, patch);
            PatchStorage.Document.Save(document, patch.Encoding);
          }
        }
        catch (Exception e)
        {
          e = new CannotPatchFile(Path, e);
          Logger.Log(e);
          throw e;
        }
      });
    }

    private static bool IsInsideFolder(string basePath, string path)
    {
      // The trailing separator stops a sibling that shares the prefix from matching. For example,
      // base "C:\mods" gives root "C:\mods\", so "C:\mods2\a" is rejected and "C:\mods\a" is
      // accepted. An empty base means the current directory, and case is ignored.
      string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
        .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
      string full = System.IO.Path.GetFullPath(path);
      return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
  }

  public class Remove : Transaction
  {
    public override Task Execute()
    {
      return Task.Run(() =>
      {
        Logger.Log($"Remove {IdMessage}'{Path}'");
        // If no file was removed, the path is treated as a folder. Failures here are not wrapped.
        if (!File.Remove(Path))
        {
          Talritra.Storage.Folder.Remove(Path);
        }
      });
    }
  }
}
