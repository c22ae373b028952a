/*
 * Builds and keeps current a grouped, indented tree of installed modifications, along with lists
 * of changed and unknown files, and handles the install, uninstall, select and copy commands.
 * Factory.Build(viewModel, client) gives the client to the view model's ActualModificationsChanged
 * handler. That handler subscribes to configuration, actual-modification and language events and
 * rebuilds the whole tree through the full Factory.Build on each one. A rebuild resets the root
 * view model and walks the configuration items, keeping only leaves whose names are among the
 * actual modifications and groups that end up non-empty. It then compares actual and expected file
 * sizes and writes the count and size summary last. Item view models point back to their parents,
 * so readiness, level and composed names are worked out up that chain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Brivavel.Model;
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.DarkFlat.Helpers;
using Talritra;
using Talritra.Application;
using Talritra.Extensions;

namespace Brivavel.Most.DarkFlat.Modifications.Installed
{
  public static class Factory
  {
    /// <summary>
    /// Indent added per nesting level. A top-level group's direct children get 0, their subgroups'
    /// children get 50, the next level 100.
    /// </summary>
    public const long Indent = 50;

    /// <summary>
    /// Setting the handler's Model triggers a rebuild at once. A null view model is ignored, and
    /// passing the same client again does nothing.
    /// </summary>
    public static void Build(ViewModel viewModel, Most.Engine.Model.Client model)
    {
      if (viewModel is null)
      {
        return;
      }

      viewModel.ActualModificationsChanged.Model = model;
    }

    /// <summary>
    /// If configuration or modifications is null, the view model is only reset. The Total string
    /// keeps its previous value in that case.
    /// </summary>
    public static void Build(ViewModel viewModel, Configuration.Model.Configuration configuration, Modification.Model.Modifications modifications, Most.Engine.Model.Client client, bool logUnidentifiedFiles = true)
    {
      viewModel.Reset();

      if (configuration != null && modifications != null)
      {
        // The name set turns each leaf check in the recursive Build into one hash lookup.
        // Duplicate names collapse into one entry.
        var names = new HashSet<string>(modifications.Select(modification => modification.Name));

        // Установленные моды групп.
        foreach (var item in configuration.Items)
        {
          var itemViewModel = new Group.ViewModel(item);

          // A top-level group's direct children start at indent 0, the same as the group itself.
          itemViewModel.TotalCount = Build(itemViewModel, 0, item.Items, names);

          if (itemViewModel.TotalCount > 0)
          {
            // A group with no installed leaf is left out, so the root TotalCount sums only leaves
            // that are shown.
            viewModel.Add(itemViewModel);

            viewModel.TotalCount += itemViewModel.TotalCount;
          }
        }

        // Установленные моды файлов, контролируемых статистикой.
        Files.Build(viewModel, modifications, configuration.HashCodeRules, client, logUnidentifiedFiles);

        // Size covers both actual folders. A missing Files object or list counts as 0.
        viewModel.TotalSize = (modifications.Files?.ResModsActual?.Size ?? 0) + (modifications.Files?.ModsActual?.Size ?? 0);

        // Total is set after TotalCount, so its setter's IsExpandable notification sees the final
        // count.
        viewModel.Total = Total.Generate(viewModel.TotalCount, viewModel.TotalSize);
      }
    }

    /// <summary>
    /// Returns the number of installed leaves under items, adds matching leaves and non-empty
    /// subgroups to viewModel, and sets their Parent. Example: group A holds leaf x (installed),
    /// leaf y (not installed) and subgroup B with installed leaf z. The call returns 2, and A
    /// receives x and B.
    /// </summary>
    private static long Build(Item.ViewModel viewModel, long indent, Items items, HashSet<string> names)
    {
      var totalCount = 0L;

      foreach (var item in items)
      {
        var itemViewModel = new Item.ViewModel(item, indent);

        if (item.IsLeaf)
        {
          // Установленный мод.
          if (names.Contains(item.Name))
          {
            viewModel.Add(itemViewModel);

            itemViewModel.Parent = viewModel;

            totalCount++;
          }
        }
        else
        {
          // Установленные моды группы.
          totalCount += Build(itemViewModel, indent + Indent, item.Items, names);

          // Count is the number of direct children added to the subgroup. The subgroup's leaves
          // were already added to totalCount by the recursive call.
          if (itemViewModel.Count > 0)
          {
            viewModel.Add(itemViewModel);

            itemViewModel.Parent = viewModel;
          }
        }
      }

      return totalCount;
    }

    /// <summary>
    /// Writes one log entry: a localized header followed by one appended line per file. Nothing is
    /// logged for a null or empty list.
    /// </summary>
    private static void LogUnidentifiedFiles(Installed.Files.ViewModel unidentifiedFiles)
    {
      if (unidentifiedFiles != null && unidentifiedFiles.Count > 0)
      {
        var builder = new StringBuilder();

        builder.AppendLine(Resources.Message("Most.Modifications.Files.Unidentified.Message") + ":");

        foreach (var unidentifiedFile in unidentifiedFiles)
        {
          Helpers.ModificationsReportHelper.File.Append(unidentifiedFile, builder);
        }

        Logger.Log(builder.ToString());
      }
    }

    /// <summary>
    /// Keeps a file only if no package matches it. With no package names, the input is returned as
    /// it is. Example: package "foo" and key "foo/a.pkg" match (the first '/' is at index 3, the
    /// package length), so that key is dropped.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, long>> GetUnidentifiedFiles(Brivavel.Model.Files filesFromModsFolder, IEnumerable<string> validPackagesNames)
    {
      if (validPackagesNames is null || validPackagesNames.Any() == false)
      { return filesFromModsFolder; }

      var unidentifiedFiles = new Brivavel.Model.Files();

      foreach (var pair in filesFromModsFolder.Where(pair => validPackagesNames.All(package =>
        {
          // This rule applies only to extension-less package names and keys containing a
          // separator. The position check looks at the first AltDirectorySeparatorChar.
          if (Path.HasExtension(package) == false && (pair.Key.Contains(Path.DirectorySeparatorChar) == true || pair.Key.Contains(Path.AltDirectorySeparatorChar) == true))
          {
            if (pair.Key.StartsWith(package) == true && pair.Key.IndexOf(Path.AltDirectorySeparatorChar) == package.Length)
            {
              return false;
            }
            else
            {
              return true;
            }
          }

          // In every other case, the file counts as unmatched by this package while the package
          // name does not contain the key as a substring.
          return package.Contains(pair.Key) == false;
        })))
      {
        unidentifiedFiles.Add(pair.Key, pair.Value);
      }

      return unidentifiedFiles;
    }

    public static class Total
    {
      /// <summary>
      /// Example: a count of 3 gives "3 (size)", with the size formatted by VolumeConverter using
      /// "0". A count of zero or less gives "0" whatever the size.
      /// </summary>
      public static string Generate(long totalCount, long totalSize)
      {
        var sizeString = VolumeConverter.FromBytes(totalSize).ToString("0");

        if (totalCount <= 0)
        {
          return "0";
        }
        else
        {
          return string.Format("{0} ({1})", totalCount, sizeString);
        }
      }
    }

    public static class Files
    {
      /// <summary>
      /// Runs the same pass over the resmods and mods files. A file with a known expected size goes
      /// to ModifiedFiles when its size differs. A file with no expected size goes to
      /// UnidentifiedFiles unless its hash rule is Ignore.
      /// </summary>
      public static void Build(ViewModel viewModel, Modification.Model.Modifications modifications, HashCodeRules hashCodeRules, Most.Engine.Model.Client client, bool logUnidentifiedFiles = true)
      {
        if (viewModel is not null && modifications is not null && hashCodeRules is not null)
        {
          // Every unknown resmods file sets HasUnidentifiedFiles and is tagged with the client's
          // resmods path.
          foreach (var item in modifications.Files.ResModsActual)
          {
            var file = item.Key;
            var actualSize = item.Value;

            if (modifications.Files.ResModsExpected.TryGetValue(file, out var expectedSize))
            {
              // Найдена ожидаемая информация о файле для хэширования.
              if (actualSize != expectedSize)
              {
                viewModel.ModifiedFiles.Add(file, expectedSize, actualSize);

                // A file whose size equals the expected size adds nothing.
                viewModel.HasModifiedFilesFiles = true;
              }
            }
            else
            {
              // Не найдена ожидаемая информация о файле для хэширования.
              if (hashCodeRules[file] != HashCodeRule.Ignore)
              {
                // Неизвестный файл.
                viewModel.UnidentifiedFiles.Add(file, actualSize, client.Extensions.PathResMods); viewModel.HasUnidentifiedFiles = true;
              }
            }
          }

          // This loop differs from the resmods loop only in the location it records and in how the
          // unidentified flag is raised.
          foreach (var item in modifications.Files.ModsActual)
          {
            var file = item.Key;
            var actualSize = item.Value;

            if (modifications.Files.ModsExpected.TryGetValue(file, out var expectedSize))
            {
              // Найдена ожидаемая информация о файле для хэширования.
              if (actualSize != expectedSize)
              {
                viewModel.ModifiedFiles.Add(file, expectedSize, actualSize);

                viewModel.HasModifiedFilesFiles = true;
              }
            }
            else
            {
              // Не найдена ожидаемая информация о файле для хэширования.
              if (hashCodeRules[file] != HashCodeRule.Ignore)
              {
                // Неизвестный файл.
                viewModel.UnidentifiedFiles.Add(file, actualSize, client.Extensions.PathMods);

                // A mods file raises the flag only when its rule is something other than None. A
                // None file is still listed.
                if (viewModel.HasUnidentifiedFiles == false)
                {
                  viewModel.HasUnidentifiedFiles = hashCodeRules[file] != HashCodeRule.None;
                }
              }
            }
          }

          // Logging runs after both loops, so it covers the unknown files from both folders.
          if (logUnidentifiedFiles)
          {
            LogUnidentifiedFiles(viewModel.UnidentifiedFiles);
          }
        }
      }
    }

    public static class Names
    {
      /// <summary>
      /// Example: actual names {a, b, c} with preset names {b} give {a, c}. Except runs lazily when
      /// the result is enumerated.
      /// </summary>
      public static IEnumerable<string> Generate(Most.Engine.Model.Client client)
      {
        var namesExportedFromPresets = Configuration.Factory.Groups.Names.Generate(client.Configuration);

        return client.Modifications.Actual.Names.Except(namesExportedFromPresets);
      }
    }
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed
{
  public partial class View : UserControl
  {
    #region Construct

    public View()
    {
      InitializeComponent();
    }

    #endregion
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed
{
  /// <summary>
  /// The root of the tree. Its constructor creates the change handler and links it back to this
  /// instance, so attaching a client is enough to keep the tree rebuilt.
  /// </summary>
  public class ViewModel : Groups.ViewModel
  {
    #region Construct

    public ViewModel()
    {
      ActualModificationsChanged = new Handler.ActualModificationsChanged
      {
        ViewModel = this
      };
    }

    #endregion

    #region Properties

    public Handler.ActualModificationsChanged ActualModificationsChanged { get; protected set; }

    #endregion

    #region Measures

    protected string total;

    public string Total 
    { 
      get => total;
      set
      {
        if (total != value)
        {
          total = value;

          OnPropertyChanged(new PropertyChangedEventArgs(nameof(Total)));
          // IsExpandable depends on TotalCount, which has no notification of its own, so it is
          // refreshed together with Total.
          OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsExpandable)));
        }
      }
    }

    #endregion
  }  
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed.Item
{
  /// <summary>
  /// One node of the tree. Its children are the nested items, which makes a group its own child
  /// collection.
  /// </summary>
  public class ViewModel : System.Collections.ObjectModel.ObservableCollection<ViewModel>
  {
    #region Construction

    public ViewModel(Configuration.Model.Item model, long indent)
    {
      Model = model;

      Indent = indent;

      // isReady is assigned through the field, so construction raises no notification and does not
      // reach a Parent. Parent is set later by the factory.
      IsInstalled = true;

      isReady = true;
    }

    #endregion

    #region Properties

    public Configuration.Model.Item Model { get; protected set; }

    public string Name => Model.Name;

    /// <summary>
    /// A group's title ends with a colon. A leaf shows the plain localized name.
    /// </summary>
    public string Title
    {
      get
      {
        if (this.IsModification)
        {
          return Model.LocalizedName;
        }
        else
        {
          return Model.LocalizedName + ":";
        }
      }
    }

    public bool HasParent => Parent != null;

    public bool Enabled => Model.Enabled;

    public bool IsModification => Model.IsLeaf;

    public long Indent { get; protected set; }

    public ViewModel Parent { get; set; }

    /// <summary>
    /// Counts the steps up the Parent chain. A root is 0, and its child is 1.
    /// </summary>
    public int Level
    {
      get
      {
        if (Parent is null)
        {
          return 0;
        }
        else
        {
          return Parent.Level + 1;
        }
      }
    }

    /// <summary>
    /// Example: a top-level group G has no parent and gives an empty string. Its subgroup S gives
    /// S's name, and a leaf L under S gives "S -&gt; L".
    /// </summary>
    public string ComposedName
    {
      get
      {
        if (Parent is null)
        { 
          return string.Empty;
        }

        if (string.IsNullOrEmpty(Parent.ComposedName))
        {
          return Model.LocalizedName;
        }
        else
        {
          return Parent.ComposedName + " -> " + Model.LocalizedName;
        }
      }
    }

    #endregion

    #region State

    private bool isInstalled;

    public bool IsInstalled
    {
      get => isInstalled;
      set
      {
        if (isInstalled == value)
        {
          return;
        }

        isInstalled = value;

        OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsInstalled)));
      }
    }

    private bool isReady;

    public bool IsReady
    {
      // A group is ready only when all its children are. An empty group counts as ready.
      get
      {
        if (IsModification == true)
        {
          return isReady;
        }
        else
        {
          return this.All(item => item.IsReady == true);
        }
      }
      // The value is passed on up the chain. A parent group's getter still recomputes its
      // readiness from its children, so passing the value mainly makes every ancestor raise
      // IsReady.
      set
      {
        // A group's readiness comes from its children, so a group always notifies.
        if (isReady == value && IsModification == true)
        {
          return;
        }

        isReady = value;

        OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsReady)));

        if (Parent != null)
        {
          Parent.IsReady = value;
        }
      }
    }

    /// <summary>
    /// For a group this flips the readiness computed from its children, and the setter then pushes
    /// that value up to the ancestors.
    /// </summary>
    public void SwitchReadyState()
    {
      IsReady = !IsReady;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Disabled items are skipped along with their whole subtree. A leaf refreshes only itself.
    /// </summary>
    public void Update()
    {
      if (Enabled == false)
      {
        return;
      }

      // An empty property name tells WPF bindings that every property changed.
      OnPropertyChanged(new PropertyChangedEventArgs(string.Empty));

      if (IsModification == true)
      {
        return;
      }

      foreach (var item in this)
      {
        item.Update();
      }
    }

    /// <summary>
    /// Makes a shallow copy with the same model, indent and parent. The children are the same
    /// objects, and their Parent still points at the original node.
    /// </summary>
    public ViewModel Clone()
    {
      var vm = new ViewModel(Model, Indent)
      {
        Parent = Parent
      };

      Items.ForEach(item =>
      {
        vm.Items.Add(item);
      });

      return vm;
    }
    #endregion
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed.Handler
{
  /// <summary>
  /// Rebuilds the tree whenever the client's configuration, its actual modifications or the
  /// application language changes.
  /// </summary>
  public class ActualModificationsChanged
  {
    protected Most.Engine.Model.Client model;

    public Most.Engine.Model.Client Model
    {
      get => model;
      // Detaches from the old client before attaching to the new one, then rebuilds at once.
      // Setting null detaches and resets the tree.
      set
      {
        if (model != value)
        {
          Unsubscribe(model);

          model = value;

          Subscribe(model);
          Update();
        }
      }
    }

    /// <summary>
    /// The language event is static, so the handler stays subscribed to it until Model is set to
    /// another client or to null.
    /// </summary>
    protected virtual void Subscribe(Most.Engine.Model.Client model)
    {
      if (model is not null)
      {
        model.ConfigurationChanged += OnConfigurationChanged;
        if (model.Modifications is not null)
        {
          model.Modifications.ActualChanged += OnActualChanged;
        }
        Talritra.Application.Language.NameChanged += OnLanguageChanged;
      }
    }

    /// <summary>
    /// Removes the same handlers that Subscribe added.
    /// </summary>
    protected virtual void Unsubscribe(Most.Engine.Model.Client model)
    {
      if (model is not null)
      {
        if (model.Modifications is not null)
        {
          model.Modifications.ActualChanged -= OnActualChanged;
        }
        model.ConfigurationChanged -= OnConfigurationChanged;
        Talritra.Application.Language.NameChanged -= OnLanguageChanged;
      }
    }

    public Modifications.Installed.ViewModel ViewModel { get; set; }

    protected Configuration.Model.Configuration Configuration => Model?.Configuration;

    /// <summary>
    /// Only the Actual modification set is used for the tree.
    /// </summary>
    protected Most.Modification.Model.Modifications Modifications => Model?.Modifications?.Actual;

    private void OnLanguageChanged(object sender, string e)
    {
      Update();
    }

    private void OnConfigurationChanged(object sender, Configuration.Model.Configuration e)
    {
      Update();
    }

    private void OnActualChanged(object sender, Most.Modification.Model.Modifications e)
    {
      Update();
    }

    /// <summary>
    /// With no client, both configuration and modifications are null, so the rebuild only resets
    /// the view model.
    /// </summary>
    protected virtual void Update()
    {
      Factory.Build(ViewModel, Configuration, Modifications, Model);
    }
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed.Group
{
  using Type = Brivavel.Most.Modification.Model.Group.Type;

  /// <summary>
  /// A top-level configuration group. It is always created at indent 0 and has no Parent.
  /// </summary>
  public class ViewModel : Item.ViewModel
  {
    #region Construction

    public ViewModel(Configuration.Model.Item item)
      : base(item, 0)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The number of installed leaves under this group, set by the factory after its recursive
    /// pass.
    /// </summary>
    public long TotalCount { get; set; }

    public bool IsActive => true;

    private Type? _type;

    /// <summary>
    /// The type is parsed from Name once and cached. A name that is not an enum member maps to
    /// Type.Other.
    /// </summary>
    public Type Type
    {
      get
      {
        if (_type is null)
        {
          if (Enum.TryParse<Type>(Name, out var type))
          {
            _type = type;
          }
          else
          {
            _type = Type.Other;
          }
        }

        return _type.Value;
      }
    }

    #endregion
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed.Groups
{
  /// <summary>
  /// The root collection of top-level groups together with the rebuild totals and file lists.
  /// </summary>
  public class ViewModel : System.Collections.ObjectModel.ObservableCollection<Group.ViewModel>
  {
    #region Measures

    public long TotalCount { get; set; }

    public long TotalSize { get; set; }

    #endregion

    #region UI

    /// <summary>
    /// The tree can be expanded only when at least one installed modification was found.
    /// </summary>
    public bool IsExpandable => TotalCount > 0;

    private bool isExpanded;

    public bool IsExpanded
    {
      get => isExpanded;
      set
      {
        if (isExpanded != value)
        {
          isExpanded = value;

          OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsExpanded)));
        }
      }
    }

    /// <summary>
    /// These flags are plain auto properties, so bindings see new values only when they read them
    /// again.
    /// </summary>
    public bool HasUnidentifiedFiles { get; set; }
    public bool HasModifiedFilesFiles { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Clears the counts, the flags, the groups and both file lists. Clearing the lists goes
    /// through their ClearItems override, which raises Visible when they held entries.
    /// </summary>
    public void Reset()
    {
      this.TotalCount = this.TotalSize = 0;
      this.HasUnidentifiedFiles = this.HasModifiedFilesFiles = false;

      this.Clear(); this.UnidentifiedFiles.Clear(); this.ModifiedFiles.Clear();
    }

    #endregion

    #region UnidentifiedFiles

    public Files.ViewModel UnidentifiedFiles { get; protected set; } = new Files.ViewModel();
    public Files.ViewModel ModifiedFiles { get; protected set; } = new Files.ViewModel();


    #endregion
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed.File
{
  /// <summary>
  /// One file entry shown under the modified or unidentified lists.
  /// </summary>
  public class ViewModel
  {
    #region Construct

    /// <summary>
    /// Used only by GetDefaultFile. It leaves Size null, so Title shows the bare name.
    /// </summary>
    private ViewModel(string name)
    {
      Name = name;
      this.Size = null;
    }

    public ViewModel(string name, Size.ViewModel size, string location = null)
    {
      Name = name;
      this.Size = size;
      Location = location;
    }

    public static ViewModel GetDefaultFile(string name)
    {
      return new ViewModel(name);
    }

    #endregion

    #region Properties

    public string Name { get; protected set; }

    public Size.ViewModel Size { get; protected set; }

    public string Location { get; protected set; }

    /// <summary>
    /// Example: expected 1200 and actual 1300 show "a.pkg (1200/1300)". An expected size of 0 shows
    /// "a.pkg (formatted actual size)".
    /// </summary>
    public string Title
    {
      get
      {
        if (this.Size is null)
        {
          return Name;
        }
        else
        {
          if (this.Size.Expected > 0)
          {
            return string.Format("{0} ({1}/{2})", Name, this.Size.Expected, this.Size.Actual);
          }
          else
          {
            return Name + " (" + VolumeConverter.FromBytes(this.Size.Actual).ToString("0") + ")";
          }
        }
      }
    }

    #endregion
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed.File.Size
{
  /// <summary>
  /// The pair of expected and actual sizes in bytes for one file.
  /// </summary>
  public class ViewModel
  {
    #region Construction

    public ViewModel(long expected, long actual)
    {
      Expected = expected;

      Actual = actual;
    }

    #endregion

    #region Properties

    public long Expected { get; protected set; }

    public long Actual { get; protected set; }

    #endregion
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Installed.Files
{
  using System.Collections.ObjectModel;

  /// <summary>
  /// A file list that tells bindings when it switches between empty and non-empty.
  /// </summary>
  public class ViewModel : ObservableCollection<Installed.File.ViewModel>
  {
    public Visibility Visible => this.Count > 0 ?
      Visibility.Visible :
      Visibility.Collapsed;
    /// <summary>
    /// Each read builds a new placeholder entry with a localized name and no size.
    /// </summary>
    public static Installed.File.ViewModel DefaultFile => Installed.File.ViewModel.GetDefaultFile(Resources.Message("Most.Modifications.Files.LotOfFiles.ItemName"));

    public static int LotOfItemsCount => 50;

    /// <summary>
    /// An expected size of 0 is recorded, which makes Title show the formatted actual size.
    /// </summary>
    public void Add(string name, long actualSize, string location)
    {
      Add(name, 0, actualSize, location);
    }

    public void Add(string name, long expectedSize, long actualSize, string location = null)
    {
      // Visible can only change on the first add, so it is raised once, when the list goes from 0
      // to 1 item.
      var visibleChanged = this.Count == 0;

      Add(new Installed.File.ViewModel(name, new Installed.File.Size.ViewModel(expectedSize, actualSize), location));

      if (visibleChanged == true)
      {
        NotifyVisibleChanged();
      }
    }

    /// <summary>
    /// The count is read before clearing, so Visible is raised only when the list really goes from
    /// non-empty to empty.
    /// </summary>
    protected override void ClearItems()
    {
      var visibleChanged = this.Count > 0;

      base.ClearItems();

      if (visibleChanged == true)
      {
        NotifyVisibleChanged();
      }
    }

    protected void NotifyVisibleChanged()
    {
      OnPropertyChanged(new PropertyChangedEventArgs(nameof(Visible)));
    }
  }
}

namespace Brivavel.Most.DarkFlat.Modifications.Handler
{
  using Brivavel.Model;
  using static Brivavel.Most.Background.Modifications.Model;
  using Brivavel.Most.DarkFlat.Clients.Handler;
  using Brivavel.Most.Engine.Model;
  using Talritra.Application.Handler;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Windows;
  using System.Windows.Input;

  /// <summary>
  /// Maps the modification commands to dialogs, engine calls and state changes on its View.
  /// </summary>
  public class Install : WindowHandler
  {
    #region Construction

    public Install()
    {
      KillClient = new KillClient();
      Uninstall = new Uninstall();

      // Only Deselect has a CanExecute check. The other commands can always run.
      Bindings = new List<CommandBinding>()
      {
        new CommandBinding(DarkFlat.Modifications.Commands.InstallModifications, OnInstall),
        new CommandBinding(DarkFlat.Modifications.Commands.UninstallModifications, OnUninstall),
        new CommandBinding(DarkFlat.Modifications.Commands.SelectModifications, OnSelect),
        new CommandBinding(DarkFlat.Modifications.Commands.DeselectModifications, OnDeselect, CanDeselect),
        new CommandBinding(DarkFlat.Modifications.Commands.CopyModificationsToClipboard, OnCopyModificationsToClipboard),
        new CommandBinding(DarkFlat.Modifications.Commands.ContinueModifications, OnContinue)
      };
    }

    #endregion

    #region Properties

    public View View { get; set; }

    public Modifications Model => View?.Model;

    /// <summary>
    /// Names and HashCodeRules come from the client's configuration and are null when any link in
    /// the chain is missing.
    /// </summary>
    public HashSet<string> Names => View?.Client?.Configuration?.Names;

    public HashCodeRules HashCodeRules => View?.Client?.Configuration?.HashCodeRules;

    #endregion

    #region Handlers

    private async void OnInstall(object sender, ExecutedRoutedEventArgs e)
    {
      var client = View.Client;

      if (client == null)
      {
        return;
      }

      // Install goes ahead only when the running-client dialog returns Yes. The delegate kills the
      // process if that is needed.
      var result = await KillClient.CheckClientAndShowDialogIfNeededAsync(client, MessageBoxButton.YesNo, process => Talritra.Process.Kill(process));

      if (result != MessageBoxResult.Yes)
      {
        return;
      }

      DoInstall(this, EventArgs.Empty);
    }

    private async void OnUninstall(object sender, ExecutedRoutedEventArgs e)
    {
      // Uninstall takes its client from the command parameter, not from View.
      var client = (e.Parameter as DarkFlat.Client.ViewModel)?.Model;

      if (client == null)
      {
        return;
      }

      // The uninstall confirmation comes first. Only after a Yes is the running client checked,
      // and the engine's Uninstall is called only after a second Yes.
      var result = await Uninstall.ShowAsync(client);

      if (result != MessageBoxResult.Yes)
      {
        return;
      }

      result = await KillClient.CheckClientAndShowDialogIfNeededAsync(client, MessageBoxButton.YesNo, process => Talritra.Process.Kill(process));

      if (result != MessageBoxResult.Yes)
      {
        return;
      }

      // Deinstall modifications.
      Most.Engine.Factory.Model.Modifications.Actual.Uninstall(client);
    }

    /// <summary>
    /// Does nothing in read-only mode. The status change is placed between Suspend and Resume on
    /// the item.
    /// </summary>
    private void OnSelect(object sender, ExecutedRoutedEventArgs e)
    {
      if (View.IsReadOnly == true)
      {
        return;
      }

      if (e.Parameter is Item.ViewModel item)
      {
        item.Suspend();

        item.SetStatus();

        item.Resume();
      }
    }

    private void OnDeselect(object sender, ExecutedRoutedEventArgs e)
    {
      if (View.IsReadOnly == true)
      {
        return;
      }

      if (e.Parameter is Item.ViewModel item)
      {
        item.Suspend();

        item.ResetStatus();

        item.Resume();
      }
    }

    /// <summary>
    /// CanExecute keeps its default of false when the view is read-only, when the client or model
    /// is missing, or when the parameter is not an item. Otherwise it is true if any child is
    /// checked.
    /// </summary>
    private void CanDeselect(object sender, CanExecuteRoutedEventArgs e)
    {
      if (View.IsReadOnly == true)
      {
        return;
      }

      var client = View.Client;
      var model = View.Model;

      if (client is null || model is null)
      {
        return;
      }

      if (e.Parameter is Item.ViewModel item)
      {
        e.CanExecute = item.Any(mod => mod.IsChecked == true);
      }
    }

    private void OnCopyModificationsToClipboard(object sender, ExecutedRoutedEventArgs e)
    {
      var client = (e.Parameter as DarkFlat.Client.ViewModel)?.Model;

      if (client == null)
      {
        return;
      }

      // Passes the client's title, platform, path and actual-modification timestamp, plus the
      // parameter cast to the installed tree view model.
      Helpers.ClipboardHelper.Copy(client.Title, client.Platform, client.Path, client.Modifications.Actual.Timestamp, e.Parameter as Installed.ViewModel);
    }

    private void OnContinue(object sender, ExecutedRoutedEventArgs e)
    {
      if (View != null)
      {
        // Metrics is assigned before State, so anything reacting to the state change already sees
        // the matching metrics.
        var state = Factory.State(Model, Names, HashCodeRules, out var metrics);

        View.Metrics = metrics;

        View.State = state;
      }
    }
    #endregion

    #region Sub handlers

    /// <summary>
    /// Starting an install means moving the view into the Backup state. An exception from that
    /// setter is caught here, so it does not escape the async command handler.
    /// </summary>
    private void DoInstall(object sender, EventArgs parameter)
    {
      try
      {
        View.State = States.Backup;
      }
      catch (Exception exception)
      {
      }
    }

    #endregion

    #region Entry points

    /// <summary>
    /// Both dialog helpers are created in the constructor and reused for every command.
    /// </summary>
    public Brivavel.Most.DarkFlat.Clients.Handler.KillClient KillClient;
    public Uninstall Uninstall;

    #endregion
  }
}
