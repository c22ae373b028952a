/*
 * View model for an information page that shows installation details, the video cache size with a
 * clear command, and report generation controls. Report state is not stored here:
 * IsReportGenerating, ReportStatus and ReportProgress read and write the shared
 * ReportStateService.Instance, and its change notifications are re-raised under the same names so
 * bindings on this object refresh. Generating a report runs IReportRunnerService with a Progress
 * callback that updates the progress fields and schedules a delayed check that can set
 * IsWaitingForProgress again. Dispose must be called to detach from the shared service.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Brivavel.Most.Common.Services.TrayService;
using Brivavel.Most.Common.Services.ReportServices;
using Brivavel.Most.Engine.Model;
using Talritra;
using Exception = System.Exception;

namespace Brivavel.Most.Settings.Information
{
    public class ViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The singleton's event holds a reference to this instance, so it stays reachable until
        /// Dispose removes the handler.
        /// </summary>
        public ViewModel()
        {
            ReportStateService.Instance.PropertyChanged += OnReportStateChanged;
            _reportRunnerService = ServiceLocator.GetService<IReportRunnerService>();
        }

        /// <summary>
        /// Progress values live in their own notifying object so bindings to
        /// Common.PercentageProgress and Common.ProgressAsString update without replacing Common
        /// itself.
        /// </summary>
        public class CommonInfo : System.ComponentModel.INotifyPropertyChanged
        {
            private double _percentageProgress;
            public double PercentageProgress
            {
                get => _percentageProgress;
                set
                {
                    _percentageProgress = value;
                    OnPropertyChanged(nameof(PercentageProgress));
                }
            }

            private string _progressAsString;
            public string ProgressAsString
            {
                get => _progressAsString;
                set
                {
                    _progressAsString = value;
                    OnPropertyChanged(nameof(ProgressAsString));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region commands
        private string _videoCacheSizeUnit;
        private bool _clearVideoCacheEnabled = true;
        private ICommand _clearVideoCacheCommand;
        private Brivavel.Most.Common.Services.TrayService.ITrayService _trayService;
        
        /// <summary>
        /// True from the start of a run until the first progress update, and again when a delayed
        /// check finds the run still active and not cancelled.
        /// </summary>
        private bool _isWaitingForProgress = false;
        public bool IsWaitingForProgress
        {
            get => _isWaitingForProgress;
            set
            {
                _isWaitingForProgress = value;
                OnPropertyChanged(nameof(IsWaitingForProgress));
            }
        }
        #endregion

        #region Properties ReportViewModel
        private CommonInfo _common = new CommonInfo();
        public CommonInfo Common
        {
            get => _common;
            set
            {
                _common = value;
                OnPropertyChanged(nameof(Common));
            }
        }

        private System.Windows.Input.ICommand _cancelReportCommand;
        private System.Windows.Input.ICommand _generateReportCommand;
        private System.Windows.Input.ICommand _openReportsFolderCommand;
        private System.Threading.CancellationTokenSource _cancellationTokenSource;
        private readonly IReportRunnerService _reportRunnerService;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The identifier is converted to text and upper-cased, so its characters appear in
        /// capitals.
        /// </summary>
        public string Key => Talritra.Most.Data.Id.ToString().ToUpper();

        public string Version => Talritra.Most.Version;

        public string Path => Talritra.Most.Path;

        public Brivavel.Most.Settings.Information.Data.ViewModel Data { get; protected set; } = new Brivavel.Most.Settings.Information.Data.ViewModel();

        public Clients Clients { get; set; }
        /// <summary>
        /// Null whenever Clients is null.
        /// </summary>
        public Client Client => Clients?.Active;

        #region VideoCache
        /// <summary>
        /// Reading this property has side effects: it refreshes the flag that ClearCacheCommand
        /// can-execute reads and sets VideoCacheSizeUnit, so the unit label changes whenever the
        /// size is read.
        /// </summary>
        public string VideoCacheSize
        {
            get
            {
                long size = Brivavel.Most.Configuration.Storage.Raw.Storage.Cache.Videos.Size;

                bool enabled = size > 0;
                // Requery is only requested when the flag flips, for example when the size drops
                // from a positive value to 0, not on every read.
                if (enabled != _clearVideoCacheEnabled)
                {
                    _clearVideoCacheEnabled = enabled;
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }

                // The byte count is converted into the unit chosen here and formatted with G4,
                // which keeps at most four significant digits, so 12.3456 shows as 12.35, padded
                // with a space on each side.
                SizeUnit unit = SizeUnit.GetBestSizeUnit(size);
                VideoCacheSizeUnit = unit.Name;

                return $" {SizeUnit.Convert(size, SizeUnit.B, unit):G4} ";
            }
        }
        public string VideoCacheSizeUnit
        {
            get => _videoCacheSizeUnit;
            private set
            {
                _videoCacheSizeUnit = value;
                OnPropertyChanged(nameof(VideoCacheSizeUnit));
            }
        }
        public ICommand ClearCacheCommand
        {
            // Created once on first access; can-execute uses the cached flag, which stays current
            // only because InvalidateVideoCacheInfo makes bindings re-read VideoCacheSize after a
            // purge.
            get => _clearVideoCacheCommand ?? (_clearVideoCacheCommand = new Talritra.Application.Command.RelayCommand(_ =>
            {
                Brivavel.Most.Configuration.Storage.Raw.Storage.Cache.Videos.Purge();
                InvalidateVideoCacheInfo();
            }, _ => _clearVideoCacheEnabled));
        }

        public void InvalidateVideoCacheInfo()
        {
            OnPropertyChanged(nameof(VideoCacheSize));
        }
        #endregion
        #region ReportViewModel
        /// <summary>
        /// These pass-throughs rely on the service and this class using identical property names,
        /// since OnReportStateChanged forwards the service's names unchanged.
        /// </summary>
        public bool IsReportGenerating
        {
            get => ReportStateService.Instance.IsReportGenerating;
            set => ReportStateService.Instance.IsReportGenerating = value;
        }

        public string ReportStatus
        {
            get => ReportStateService.Instance.ReportStatus;
            set => ReportStateService.Instance.ReportStatus = value;
        }

        public double ReportProgress
        {
            get => ReportStateService.Instance.ReportProgress;
            set => ReportStateService.Instance.ReportProgress = value;
        }

        public System.Windows.Input.ICommand GenerateReportCommand
        {
            get
            {
                // Can-execute is false while a report is generating, which keeps a second run from
                // starting over the first.
                return _generateReportCommand ?? (_generateReportCommand = new Talritra.Application.Command.RelayCommand(async (parameter) =>
                {
                    await GenerateReportAsync();
                }, (_) => !IsReportGenerating));
            }
        }

        public System.Windows.Input.ICommand CancelReportCommand
        {
            get
            {
                return _cancelReportCommand ?? (_cancelReportCommand = new Talritra.Application.Command.RelayCommand((parameter) =>
                {
                    CancelReport();
                }, (_) => IsReportGenerating));
            }
        }

        public System.Windows.Input.ICommand OpenReportsFolderCommand
        {
            get
            {
                return _openReportsFolderCommand ?? (_openReportsFolderCommand = new Talritra.Application.Command.RelayCommand((parameter) =>
                {
                    OpenReportsFolder();
                }, (_) => true));
            }
        }

        /// <summary>
        /// State is reset before the run starts, so bindings show zero progress and the waiting
        /// indicator until the first update arrives.
        /// </summary>
        private async System.Threading.Tasks.Task GenerateReportAsync()
        {
            IsReportGenerating = true;
            IsWaitingForProgress = true;
            ReportStatus = "Подготовка отчета...";
            ReportProgress = 0;
            Common.PercentageProgress = 0;
            // Held while this report runs; cancelling it keeps the wave hidden.
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            
            // Получаем TrayService для отправки нотификации
            _trayService = ServiceLocator.GetService<ITrayService>();

            // Progress captures the current synchronization context when constructed, so
            // UpdateProgressValues runs on the UI thread when this method is started from the
            // command.
            var progress = new Progress<ReportProgressInfo>(UpdateProgressValues);
            try
            {
                await _reportRunnerService.RunReportGenerationAsync(progress);
            }
            catch (Exception ex)
            {
                // The catch block switches to the dispatcher before touching bound state and
                // logging, and clears the progress text so a stale percentage is not left showing
                // next to the error.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    ReportStatus = "Ошибка: " + ex.Message;
                    ReportProgress = 0;
                    Common.PercentageProgress = 0;
                    Common.ProgressAsString = "";
                    Logger.Log("Ошибка создания отчета: " + ex.Message);
                    
                    // Отправляем системное уведомление об ошибке
                    _trayService?.NotifyReportGenerationCompleted(false, false);
                });
            }
            finally
            {
                // Runs after success, failure or cancellation, so the generate command becomes
                // available again and the waiting indicator is hidden.
                IsReportGenerating = false;
                IsWaitingForProgress = false;
            }
        }

        public void Dispose()
        {
            ReportStateService.Instance.PropertyChanged -= OnReportStateChanged;
            _cancellationTokenSource?.Dispose();
        }
        
        /// <summary>
        /// Cancelling the local token stops pending delayed checks from showing the waiting
        /// indicator; the runner is asked separately to stop the actual work.
        /// </summary>
        private void CancelReport()
        {
            _cancellationTokenSource?.Cancel();
            _reportRunnerService.CancelReportGeneration();
        }
        
        /// <summary>
        /// Re-raises the service's property name on this object so controls bound here refresh.
        /// </summary>
        private void OnReportStateChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }
        
        /// <summary>
        /// Resolves the reports directory, converts it to an absolute path, creates it if absent,
        /// then opens it in Explorer; any failure is logged and shown in a message box instead of
        /// propagating.
        /// </summary>
        private void OpenReportsFolder()
        {
            try
            {
                string reportsDir = GetReportsDirectory();
                Logger.Log($"Попытка открытия папки отчетов: '{reportsDir}'");
                
                if (string.IsNullOrEmpty(reportsDir))
                {
                    Logger.Log("Путь к папке отчетов пуст или null.");
                    MessageBox.Show("Не удалось определить путь к папке с отчетами.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                
                // Normalize path
                string normalizedPath = System.IO.Path.GetFullPath(reportsDir);
                Logger.Log($"Нормализованный путь к папке отчетов: '{normalizedPath}'");
                
                if (!System.IO.Directory.Exists(normalizedPath))
                {
                    Logger.Log($"Папка отчетов не существует, создаем: {normalizedPath}");
                    System.IO.Directory.CreateDirectory(normalizedPath);
                }
                else
                {
                    Logger.Log($"Папка отчетов уже существует: {normalizedPath}");
                }
                
                // Open Explorer
                System.Diagnostics.Process.Start("explorer.exe", $"\"{normalizedPath}\"");
                Logger.Log($"Папка с отчетами открыта: {normalizedPath}");
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка при открытии папки с отчетами: {ex.Message}");
                MessageBox.Show($"Не удалось открыть папку с отчетами: {ex.Message}", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        /// <summary>
        /// Get path to reports folder
        /// </summary>
        private string GetReportsDirectory()
        {
            // Uses the first entry of the configured paths plus MostReports, so Paths of { X }
            // gives X\MostReports; a null or empty array or an exception falls through to
            // MostReports under the local application data folder.
            try
            {
                // Try to get path from Talritra
                string[] paths = Talritra.Storage.ProgramData.TalritraGroup.GameCenter.apps.mk.Paths;
                if (paths != null && paths.Length > 0)
                {
                    return System.IO.Path.Combine(paths[0], "MostReports");
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Ошибка получения пути из Talritra: {ex.Message}");
            }
            
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Most", "MostReports");
        }
        

        /// <summary>
        /// Applies a report progress update to the view state
        /// </summary>
        private void UpdateProgressValues(ReportProgressInfo info)
        {
            // Each update hides the waiting indicator, copies the percentage and status into both
            // the shared state and Common, and schedules its own two-second check on the UI
            // context; a percentage of 42.6 with status S shows as "43% - S" because F0 rounds.
            IsWaitingForProgress = false;
            ReportProgress = info.Percentage;
            this.Common.PercentageProgress = info.Percentage;
            ReportStatus = info.Status;
            this.Common.ProgressAsString = $"{info.Percentage:F0}% - {info.Status}";

            // Setting up a task to track waitings
            Task.Delay(2000).ContinueWith(OnProgressWaitElapsed, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The field is copied into a local before checking it, and the indicator is only shown
        /// when a run is still active and its token exists and has not been cancelled.
        /// </summary>
        private void OnProgressWaitElapsed(Task task)
        {
            if (IsReportGenerating)
            {
                System.Threading.CancellationTokenSource source = _cancellationTokenSource;
                bool notCancelled = source != null && !source.Token.IsCancellationRequested;
                if (notCancelled)
                {
                    IsWaitingForProgress = true;
                }
            }
        }
    }
}
