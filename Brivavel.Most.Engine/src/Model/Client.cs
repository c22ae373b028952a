/*
 * Wraps a base client record with the engine's per-client state: the chosen configuration, a
 * transaction table built from it, the modification sets and a copy of the settings. Assigning a
 * new Configuration regenerates the transaction table, rebuilds the selected modifications and
 * then raises ConfigurationChanged. Toggling IsReadOnly rebuilds the read-only selection and
 * raises ModificationsUpdated on the application dispatcher. The nested table maps each
 * transaction path to its index, size and destination folder kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Brivavel.Most.Engine.Factory.Model;
using Brivavel.Most.Modification.Model;

namespace Brivavel.Most.Engine.Model
{
  public class Client : Talritra.Model.Client
  {
    private Configuration.Model.Configuration configuration;
    private bool isReadOnly;
    public string Title => Abbreviation + " " + Realm + " " + Version;

    private Client() { }

    public Client(Talritra.Model.Client client) : base(client) { }

    public static Client GetEmptyClient()
    {
      return new();
    }

    public bool IsReadOnly
    {
      get => this.isReadOnly;
      set
      {
        // Only a real change rebuilds the read-only selection and notifies, so assigning the
        // current value again does nothing.
        if (this.isReadOnly != value)
        {
          this.isReadOnly = value;
          Factory.Model.Modifications.Selected.ReadOnly.Build(this);
          NotifyModificationsUpdated();
        }
      }
    }

    public bool IsEmpty => string.IsNullOrEmpty(Path);

    public Configuration.Model.Configuration Configuration
    {
      get => this.configuration;
      set
      {
        // Compared by reference, so an equal but distinct configuration object still regenerates
        // everything. A null configuration passes null transactions to the generator.
        if (!object.ReferenceEquals(this.configuration, value))
        {
          this.configuration = value;
          Transactions = Factory.Model.Client.ClientTransactions.Generate(configuration?.Transactions);
          Factory.Model.Modifications.Selected.Build(this);

          // Raised after Transactions and the selection are rebuilt, so handlers already see the
          // state derived from the new configuration.
          ConfigurationChanged?.Invoke(this, value);
        }
      }
    }

    public event EventHandler<Configuration.Model.Configuration> ConfigurationChanged;

    public ClientTransactions Transactions { get; set; }

    public Modifications Modifications { get; set; }

    public event EventHandler<Modifications> ModificationsUpdated;
    public void NotifyModificationsUpdated()
    {
      // Invoke runs the handlers synchronously on the UI thread and blocks the caller until they
      // finish. With no current Application, nothing is raised.
      Application.Current?.Dispatcher.Invoke(() =>
      {
        ModificationsUpdated?.Invoke(this, Modifications);
      });
    }

    public Settings Settings { get; set; }

    public class ClientTransactions
    {
      /// <summary>
      /// The three tables share path keys, and Add writes all three together, so a path is either
      /// in every table or in none.
      /// </summary>
      private Dictionary<string, string> destinations = new Dictionary<string, string>();
      private Dictionary<string, int> indexes = new Dictionary<string, int>();
      private Dictionary<string, long> sizes = new Dictionary<string, long>();

      public void Add(string path, int index, long size, string destination)
      {
        // A null path is ignored, and a repeated path overwrites its earlier index, size and
        // destination.
        if (path != null)
        {
          indexes[path] = index; // замена ессли есть
          sizes[path] = size;    // замена ессли есть
          destinations[path] = destination; // замена ессли есть
        }
      }
      public string PathFromIndex(int index)
      {
        // Scans the values linearly. If several paths share an index, the first in enumeration
        // order is returned, and null when none has it.
        return indexes.Values.Contains(index) ? indexes.FirstOrDefault(x => x.Value == index).Key : null;
      }
      public TransactionDestination DestinationOf(string path)
      {
        string destination = String.Empty;
        if (!String.IsNullOrEmpty(path))
        {
          // On a miss, TryGetValue sets destination to null, which the decoder treats like an
          // empty value.
          destinations.TryGetValue(path, out destination);
        }
        return DecodeTransactionDestination(destination);
      }
      public int IndexOf(string path)
      {
        // Unknown, null or empty paths give 0, the same as a path stored with index 0. SizeOf
        // behaves the same way.
        int index = 0;
        if (!String.IsNullOrEmpty(path))
        {
          indexes.TryGetValue(path, out index);
        }
        return index;
      }
      public long SizeOf(string path)
      {
        long size = 0;
        if (!String.IsNullOrEmpty(path))
        {
          sizes.TryGetValue(path, out size);
        }
        return size;
      }

      private static TransactionDestination DecodeTransactionDestination(string destination)
      {
        // Matching ignores case. Empty, unknown and "RES_MODS\VERSION" all map to res_mods_version_folder.
        if (String.IsNullOrEmpty(destination))
          return TransactionDestination.res_mods_version_folder;
        else if (destination.ToUpper() == "MODS\\VERSION")
          return TransactionDestination.mods_version_folder;
        else if (destination.ToUpper() == "MODS")
          return TransactionDestination.mods_outside_version_folder;
        else if (destination.ToUpper() == "RES_MODS\\VERSION")
          return TransactionDestination.res_mods_version_folder;
        else if (destination.ToUpper() == "RES_MODS")
          return TransactionDestination.res_mods_outside_version_folder;
        else
          return TransactionDestination.res_mods_version_folder;
      }
    }

    #region Launcher

    /// <summary>
    /// True for every platform except "Launcher", including unknown ones for which LauncherPath is
    /// null.
    /// </summary>
    public bool HasLauncher => this.Platform != "Launcher";
    public string LauncherPath
    {
      get
      {
        switch (Platform)
        {
          case "Launcher": return null;
          case "GameCenter": return Talritra.GameCenter.Executable.FullPath;
          case "Steam": return Talritra.Storage.Steam.FullPath;
          default: return null;
        }
      }
    }

    #endregion
  }
}
