/*
 * Shows the modifications menu, keeps its right-hand list of selected modifications current, and
 * plays a preview video for the selected item. Assigning Model swaps the event subscriptions,
 * passes the client to Status.Play, raises ModelChanged and then refreshes the list through
 * OnModelUpdated. Many properties and events here simply forward to the Status child control.
 * Clicking the movie area downloads the video into the cache with a cancellable token and a
 * progress ring, then plays it in mPlayer. While it plays, a 100 ms loop copies the position into
 * the timeline slider unless the two timeline flags show that the user is seeking.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Brivavel.Model.Raw;
using Brivavel.Most.Background;
using Brivavel.Most.Background.Modifications;
using Brivavel.Most.CAT;
using Brivavel.Most.Configuration.Storage.Raw;
using static Brivavel.Most.DarkFlat.Commands;
using Brivavel.Most.DarkFlat.Helpers;
using Brivavel.Most.Engine.Model;
using Brivavel.Most.Modification.Install;
using Talritra.CAT;
using Talritra.Extensions;
using Talritra.Factory;
using Wpf.Ui.Controls;

namespace Brivavel.Most.DarkFlat.Modifications;

/// <summary>Предоставляет меню модификаций.</summary>
public partial class View : System.Windows.Controls.UserControl
{
    /// <summary>
    /// Non-null only while a video download runs. OnMovieClick treats a click during that time as a
    /// cancel request, and PauseVideo, CloseVideo and the mouse-leave delay also cancel through it.
    /// </summary>
    private System.Threading.CancellationTokenSource _downloadToken;
    /// <summary>
    /// Non-null while RunUpdateVideoLoop runs, so a later PlayVideo does not start a second loop.
    /// </summary>
    private System.Threading.CancellationTokenSource _sliderUpdaterToken;
    /// <summary>
    /// Last whole percent written to progressText, so the text changes only when the integer part
    /// changes; for example, 41.2 and then 41.9 both give 41 and cause one update.
    /// </summary>
    private int _downloadProgress;
    /// <summary>
    /// Set for the duration of a click on the timeline so the update loop does not overwrite the
    /// slider value before the seek is applied.
    /// </summary>
    private volatile bool _isTimelineChanging;
    /// <summary>
    /// True between DragStarted and DragCompleted of the slider thumb; like the click flag, it
    /// pauses the slider updates.
    /// </summary>
    private volatile bool _isTimelineDragging;
    /// <summary>
    /// Marks a pending delayed fade-out of the player controls; Player_MouseEnter clears it so the
    /// pending fade is skipped.
    /// </summary>
    private bool _isMouseLeaving;
    /// <summary>
    /// One-shot flag set by the ViewModel setter; the next UpdateSelectedModsList call clears it
    /// and skips the rebuild.
    /// </summary>
    private bool _preventSelectedModsListUpdate;

    /// <summary>Обработчики меню модификаций.</summary>
    public Handlers Handler;

    /// <summary>Инициализирует новый экземпляр класса <see cref="View" />.</summary>
    /// <param name="playerModel">Информация о медиаплеере.</param>
    public View(Brivavel.Model.Raw.MediaPlayer playerModel)
    {
        // Must run first because the lines below use mPlayer and volumeButtonIcon, which it
        // creates.
        InitializeComponent();
        PlayerModel = playerModel;
        // Включаем звук
        this.mPlayer.Volume = PlayerModel.Volume;
        // Обновляем иконку
        UpdateVolumeIcon(PlayerModel.Volume);
    }
    /// <summary>
    /// Backing field for Model.
    /// </summary>
    private Brivavel.Most.Engine.Model.Modifications model;
    /// <summary>Возвращает или задает модель данных.</summary>
    public Brivavel.Most.Engine.Model.Modifications Model
    {
        get => model;
        set
        {
            // Assigning the same reference does nothing, so handlers are never attached twice and
            // no events are raised.
            if (value != model)
            {
                // Detaches from the old model first; otherwise its ContainerChanged would keep
                // calling OnModelUpdated.
                Unsubscribe(model);
                model = value;
                // Status.Play receives null when the model is cleared.
                this.Status.Play.Model = value?.Client;
                Subscribe(model);
                // Сообщаем об обновлениии модели
                ModelChanged?.Invoke(this, value);
                // ModelChanged is therefore always raised before ModelUpdated.
                OnModelUpdated();
            }
        }
    }

    /// <summary>
    /// Attaches the container handler and the application-wide language handler, but only for a
    /// non-null model. With a null model the view also stops reacting to language changes.
    /// Unsubscribe removes exactly these two handlers.
    /// </summary>
    private void Subscribe(Brivavel.Most.Engine.Model.Modifications model)
    {
        if (model != null)
        {
            model.ContainerChanged += OnModelUpdated;
            Talritra.Application.Language.CurrentChanged += OnLanguageChanged;
        }
    }

    private void Unsubscribe(Brivavel.Most.Engine.Model.Modifications model)
    {
        if (model != null)
        {
            model.ContainerChanged -= OnModelUpdated;
            Talritra.Application.Language.CurrentChanged -= OnLanguageChanged;
        }
    }

    /// <summary>
    /// Refreshes the text of every group view model in the right-hand list after a language switch.
    /// It does nothing when the list is empty, and OfType skips items of any other type.
    /// </summary>
    private void OnLanguageChanged(object sender, Talritra.Application.Model.Language e)
    {
        if (!SelectedModsList.HasItems)
        {
            return;
        }

        this.SelectedModsList.ItemsSource.OfType<Installed.Group.ViewModel>().ForEach(item => item.Update());
    }

    /// <summary>Происходит после обновления модели.</summary>
    public event System.EventHandler<Brivavel.Most.Engine.Model.Modifications> ModelChanged;
    /// <summary>Происходит после обновления модели.</summary>
    public event System.EventHandler<Brivavel.Most.Engine.Model.Modifications> ModelUpdated;
    /// <summary>
    /// Backing field for ViewModel.
    /// </summary>
    private Brivavel.Most.DarkFlat.Modifications.Item.ViewModel viewModel;
    /// <summary>Возвращает или задает модель представления.</summary>
    public Brivavel.Most.DarkFlat.Modifications.Item.ViewModel ViewModel
    {
        get => viewModel;
        set
        {
            // When one non-null view model replaces another, the IsChecked value of the new one
            // decides whether the next list refresh is skipped.
            if (viewModel != null && value != null)
            {
                _preventSelectedModsListUpdate = value.IsChecked;
            }

            if (viewModel != value)
            {
                // The field and DataContext are set together; a null view model collapses the
                // whole control.
                this.DataContext = viewModel = value;
                this.Visibility =
                    viewModel != null
                        ? System.Windows.Visibility.Visible
                        : System.Windows.Visibility.Collapsed;
                // Each newly shown item starts scrolled to the top.
                this.GroupPanel.ScrollViewerPanel.ScrollToHome();
            }
        }
    }
    /// <summary>Возвращает данные о клиенте.</summary>
    public Brivavel.Most.Engine.Model.Client Client => Model?.Client;
    /// <summary>Возвращает или задает состояния модификаций.</summary>
    public Brivavel.Most.Background.Modifications.Model.States State
    {
        // State has no storage here; it reads and writes Status.State.
        get => Status.State;
        set => Status.State = value;
    }

    /// <summary>Происходит после изменения состояний.</summary>
    public event System.EventHandler<Brivavel.Most.Background.Modifications.Model.States> StateChanged
    {
        // Handlers are attached directly to the Status child, so sender is that child and not this
        // view.
        add => Status.StateChanged += value;
        remove => Status.StateChanged -= value;
    }
    /// <summary>Возвращает или задает данные действий с модификациями.</summary>
    public Brivavel.Most.Modification.Install.Model Metrics
    {
        get => Status.Metrics;
        set => Status.Metrics = value;
    }

    /// <summary>Происходит после обновления действий модификаций.</summary>
    public event System.EventHandler<Brivavel.Most.Modification.Install.Model> MetricsChanged
    {
        add => Status.MetricsChanged += value;
        remove => Status.MetricsChanged -= value;
    }
    /// <summary>Возвращает или задает название модификации.</summary>
    public string CorruptedModification
    {
        get => Status.CorruptedModification;
        set => Status.CorruptedModification = value;
    }

    /// <summary>Происходит после обновления названия модификации.</summary>
    public event System.EventHandler<string> CorruptedModificationChanged
    {
        add => Status.CorruptedModificationChanged += value;
        remove => Status.CorruptedModificationChanged -= value;
    }
    /// <summary>Возвращает значение, определяющее возможность модификации клиента.</summary>
    public bool IsReadOnly => Model?.IsReadOnly ?? true;
    /// <summary>Возвращает или задает значение, замораживающее действия над моделью данных.</summary>
    public bool IsFrozen
    {
        // Frozen is the inverse of GroupPanel.IsEnabled, so freezing disables only the group
        // panel.
        get => !GroupPanel.IsEnabled;
        set => GroupPanel.IsEnabled = !value;
    }
    /// <summary>Возвращает или задает статус, определяющий длительное выполнение операций.</summary>
    public bool IsProlonged
    {
        get => Status.IsProlonged;
        set => Status.IsProlonged = value;
    }

    /// <summary>Происходит после обновления статуса длительной операции.</summary>
    public event System.EventHandler<bool> IsProlongedChanged
    {
        add => Status.IsProlongedChanged += value;
        remove => Status.IsProlongedChanged -= value;
    }

    /// <summary>Возвращает данные медиаплеера.</summary>
    public Brivavel.Model.Raw.MediaPlayer PlayerModel { get; }

    /// <summary>Запускает обновление модели данных.</summary>
    public void OnModelUpdated()
    {
        // Also serves as the ContainerChanged handler. It notifies listeners first and then
        // rebuilds the selected list.
        ModelUpdated?.Invoke(this, this.Model);
        UpdateSelectedModsList();
    }

    /// <summary>
    /// Handles a click in one of three ways: a running download is cancelled, a loaded video is
    /// paused or resumed, and otherwise the selected item's movie is downloaded and played.
    /// </summary>
    private async void OnMovieClick(object sender, MouseButtonEventArgs e)
    {
        if (_downloadToken != null)
        {
            _downloadToken.Cancel();
            return;
        }
        if (this.IsPlaying || this.IsPaused)
        {
            TogglePlayVideo();
            return;
        }
        if (_downloadToken != null)
        {
            return;
        }
        object dataContext = (sender as System.Windows.FrameworkElement)?.DataContext;
        // The item shown is the Selected member of the view model bound to the clicked element.
        Brivavel.Most.DarkFlat.Modifications.Item.ViewModel item = (dataContext as Brivavel.Most.DarkFlat.Modifications.Item.ViewModel)?.Selected;
        string path = null;
        if (item != null && item.HasMovie)
        {
            // During the download the progress area replaces the movie button.
            this.progressArea.Visibility = System.Windows.Visibility.Visible;
            this.movieButton.Visibility = System.Windows.Visibility.Hidden;
            // The token is stored in the field so other handlers can cancel it, and the using
            // block disposes it when the await completes.
            using (_downloadToken = new System.Threading.CancellationTokenSource())
            {
                this.progressRing.IsIndeterminate = false;
                try
                {
                    // Initializes the video cache before its path is passed as the download
                    // target.
                    Configuration.Storage.Raw.Storage.Cache.Videos.Init();
                    // Progress<double> posts each report to the synchronization context captured
                    // when it is created, here the UI thread, so OnDownloadProgressChanged can
                    // touch controls.
                    path = await Talritra.Factory.Video.GetVideoAsync(item.Movie, Configuration.Storage.Raw.Storage.Cache.Videos.Path, new System.Progress<double>(OnDownloadProgressChanged), _downloadToken.Token);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception exception)
                {
                    // A cancellation is ignored and any other error is logged; in both cases path
                    // stays null and no video starts.
                    Talritra.Logger.Log(new CannotOpenUrl(item.Movie, exception));
                }
            }
            // Cleared after disposal so the next click starts a new download rather than
            // cancelling.
            _downloadToken = null;
            this.progressArea.Visibility = System.Windows.Visibility.Hidden;
            this.movieButton.Visibility = System.Windows.Visibility.Visible;
            // Settings cache information is refreshed even after a cancelled or failed download.
            RefreshSettings();
            if (path != null)
            {
                InitVideo(path);
            }
            // Leaves the ring full and the percentage text empty for the next download.
            ResetDownloadProgress();
        }
    }

    private void RefreshSettings()
        => (Brivavel.Most.Settings.Information.Context.View.DataContext as Brivavel.Most.Settings.Information.ViewModel).InvalidateVideoCacheInfo();

    /// <summary>
    /// Runs when a binding on the image panel updates, that is, when the selected item changes. The
    /// movie button is shown only if the new item has a movie, and any playing video or running
    /// download is closed.
    /// </summary>
    private void ImagePanel_TargetUpdated(object sender, DataTransferEventArgs e)
    {
        object dataContext = (sender as System.Windows.FrameworkElement)?.DataContext;
        Brivavel.Most.DarkFlat.Modifications.Item.ViewModel selected = (dataContext as Brivavel.Most.DarkFlat.Modifications.Item.ViewModel)?.Selected;
        if (selected != null && selected.HasMovie)
        {
            this.movieButton.Visibility = System.Windows.Visibility.Visible;
            this.progressArea.Visibility = System.Windows.Visibility.Hidden;
        }
        else
        {
            this.progressArea.Visibility = System.Windows.Visibility.Hidden;
            this.movieButton.Visibility = System.Windows.Visibility.Hidden;
        }

        CloseVideo();
    }

    private void VolumeButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        this.volumeFlyout.IsOpen = true;
    }

    private void Player_MediaOpened(object sender, System.Windows.RoutedEventArgs e)
    {
        // The slider range is in milliseconds, the same unit the update loop and
        // OnTimelineValueChanged use.
        this.timelineSlider.Maximum = this.mPlayer.NaturalDuration.TimeSpan.TotalMilliseconds;
    }

    private void Player_MediaEnded(object sender, System.Windows.RoutedEventArgs e) 
        => CloseVideo();

    /// <summary>
    /// Stores the new volume in the shared player settings and updates the icon; nothing happens
    /// when PlayerModel is null.
    /// </summary>
    private void VolumeSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
    {
        if (PlayerModel != null)
        {
            PlayerModel.Volume = e.NewValue;
            UpdateVolumeIcon(e.NewValue);
        }
    }

    private void PlayVideoButton_Click(object sender, System.Windows.RoutedEventArgs e) 
        => TogglePlayVideo();

    private void Player_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        TogglePlayVideo();
    }

    /// <summary>
    /// A click on the track, and not on a child element, yields once so the slider can apply the
    /// new value before the seek reads it. If a drag started in the meantime, DragCompleted
    /// performs the seek instead.
    /// </summary>
    private async void TimelineSlider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.Source != this.timelineSlider)
        {
            return;
        }
        _isTimelineChanging = true;
        try
        {
            await Task.Yield();
            if (!_isTimelineDragging)
            {
                OnTimelineValueChanged();
            }
        }
        catch
        {
            // ignored
        }
        _isTimelineChanging = false;
    }

    private void TimelineSlider_DragStarted(object sender, DragStartedEventArgs e) 
        => _isTimelineDragging = true;

    /// <summary>
    /// Seeks before clearing the flag, so the update loop cannot reset the slider to the old
    /// position first.
    /// </summary>
    private void TimelineSlider_DragCompleted(object sender, DragCompletedEventArgs e)
    {
        OnTimelineValueChanged();
        _isTimelineDragging = false;
    }

    /// <summary>
    /// If the controls are fully faded, they fade in with a slide. Otherwise a fade-out is in
    /// progress, so it is removed and the opacity is set back to 1.
    /// </summary>
    private void Player_MouseEnter(object sender, MouseEventArgs e)
    {
        _isMouseLeaving = false;
        if (this.playerControls.Opacity == 0.0)
        {
            Wpf.Ui.Animations.TransitionAnimationProvider.ApplyTransition(playerControls, Wpf.Ui.Animations.Transition.FadeInWithSlide, 500);
        }
        else
        {
            // Passing null removes the running animation, so the local value set next takes
            // effect.
            this.playerControls.BeginAnimation(System.Windows.UIElement.OpacityProperty, null);
            this.playerControls.Opacity = 1;
        }
    }

    /// <summary>
    /// Hides the controls 1 s after the pointer leaves. A second leave while one wait is pending
    /// returns at once, so only one wait runs at a time.
    /// </summary>
    private async void Player_MouseLeave(object sender, MouseEventArgs e)
    {
        if (_isMouseLeaving)
        {
            return;
        }

        _isMouseLeaving = true;
        try
        {
            // ReSharper disable once PossibleNullReferenceException
            System.Windows.Controls.Grid grid = (System.Windows.Controls.Grid)sender;
            // The wait uses the download token when there is one, so cancelling the download also
            // ends the wait; otherwise it cannot be cancelled.
            await Task.Delay(1000, _downloadToken?.Token ?? CancellationToken.None);
            // Fades only if the pointer is still outside and MouseEnter has not cleared the flag
            // during the wait.
            if (!grid.IsMouseOver && _isMouseLeaving)
            {
                DoubleAnimation animation = new()
                {
                    Duration = System.TimeSpan.FromMilliseconds(500),
                    DecelerationRatio = 0.7,
                    From = 1,
                    To = 0
                };
                this.playerControls.BeginAnimation(System.Windows.UIElement.OpacityProperty, animation);
            }
        }
        catch (OperationCanceledException) // ignore cancellation
        {
        }
        // Reset on every path so the next leave can start a new wait.
        _isMouseLeaving = false;
    }

    /// <summary>
    /// Playing and paused are told apart only by the play button icon: Pause12 is shown while
    /// playing and Play12 while paused. Both are false when there is no source or the player is
    /// closed.
    /// </summary>
    private bool IsPlaying =>
        this.mPlayer.Source != null 
        && this.mPlayer.LoadedBehavior != System.Windows.Controls.MediaState.Close 
        && this.playButtonIcon.Symbol == SymbolRegular.Pause12;

    private bool IsPaused =>
        this.mPlayer.Source != null
         && this.mPlayer.LoadedBehavior != System.Windows.Controls.MediaState.Close
         && this.playButtonIcon.Symbol == SymbolRegular.Play12;

    /// <summary>
    /// Leaves a full, determinate ring with no text.
    /// </summary>
    private void ResetDownloadProgress()
    {
        this.progressRing.IsIndeterminate = false;
        this.progressRing.Progress = 100;
        this.progressText.Text = string.Empty;
    }

    /// <summary>
    /// For example, a report of 57.8 sets the ring to 57.8 and the text to "57%" if the last stored
    /// percent was not 57.
    /// </summary>
    private void OnDownloadProgressChanged(double progress)
    {
        this.progressRing.IsIndeterminate = false;
        this.progressRing.Progress = progress;

        int value = (int)progress;
        if (_downloadProgress != value)
        {
            _downloadProgress = value;
            this.progressText.Text = value + "%";
        }
    }

    /// <summary>
    /// Every 100 ms copies the player position into the slider while the user is not seeking. The
    /// loop ends only when the delay throws; every exception is swallowed, and the field is then
    /// cleared so a later PlayVideo can start a new loop.
    /// </summary>
    private async void RunUpdateVideoLoop()
    {
        if (_sliderUpdaterToken != null)
        {
            return;
        }

        using (_sliderUpdaterToken = new System.Threading.CancellationTokenSource())
        {
            try
            {
                while (true)
                {
                    if (!_isTimelineChanging && !_isTimelineDragging)
                    {
                        this.timelineSlider.Value = this.mPlayer.Position.TotalMilliseconds;
                    }
                    await Task.Delay(100, _sliderUpdaterToken.Token);
                }
            }
            catch
            {
                //ignored
            }
        }

        _sliderUpdaterToken = null;
    }

    /// <summary>
    /// Shows the player grid before assigning the source, and starts playback at once.
    /// </summary>
    private void InitVideo(string path)
    {
        this.mPlayerGrid.Visibility = System.Windows.Visibility.Visible;
        this.mPlayer.Source = new System.Uri(path);
        PlayVideo();
    }

    /// <summary>
    /// The icon is set first because IsPlaying reads it; playback then starts along with the slider
    /// loop.
    /// </summary>
    private void PlayVideo()
    {
        this.playButtonIcon.Symbol = SymbolRegular.Pause12;
        this.mPlayer.Play();
        RunUpdateVideoLoop();
    }

    /// <summary>
    /// Pausing also cancels a running download, if there is one.
    /// </summary>
    private void PauseVideo()
    {
        _downloadToken?.Cancel();
        this.mPlayer.Pause();
        this.playButtonIcon.Symbol = SymbolRegular.Play12;
    }

    private void TogglePlayVideo()
    {
        if (IsPlaying)
        {
            PauseVideo();
        }
        else
        {
            PlayVideo();
        }
    }

    /// <summary>
    /// Always cancels a download, but closes the player only when its grid is visible. Clearing
    /// Source makes IsPlaying and IsPaused false, so the next movie click downloads again.
    /// </summary>
    private void CloseVideo()
    {
        _downloadToken?.Cancel();
        if (this.mPlayerGrid.Visibility == System.Windows.Visibility.Visible)
        {
            this.mPlayer.Close();
            this.mPlayer.Source = null;
            this.mPlayerGrid.Visibility = System.Windows.Visibility.Hidden;
        }
    }

    /// <summary>
    /// Converts the slider value from milliseconds into a position; for example, 83500 becomes 1
    /// min 23.5 s. The int cast drops fractions of a millisecond.
    /// </summary>
    private void OnTimelineValueChanged()
    {
        this.mPlayer.Position = new System.TimeSpan(0,0,0,0, (int)this.timelineSlider.Value);
    }

    /// <summary>
    /// Chooses the icon from the volume: 0.7 gives Speaker212, 0.3 gives Speaker112, and exactly 0
    /// gives Speaker012 because that check runs last. The icon is assigned only when it changes.
    /// </summary>
    private void UpdateVolumeIcon(double volume)
    {
        SymbolRegular symbol = SymbolRegular.Speaker212;
        if (volume < 0.5)
        {
            symbol = SymbolRegular.Speaker112;
        }

        if (volume == 0)
        {
            symbol = SymbolRegular.Speaker012;
        }

        if (this.volumeButtonIcon.Symbol != symbol)
        {
            this.volumeButtonIcon.Symbol = symbol;
        }
    }

    /// <summary>
    /// Opens the URL of the selected item with Process.Start and logs a failure instead of
    /// throwing; items without a URL are ignored.
    /// </summary>
    private void OnUrlClick(object sender, MouseButtonEventArgs e)
    {
        object dataContext = (sender as System.Windows.FrameworkElement)?.DataContext;
        Brivavel.Most.DarkFlat.Modifications.Item.ViewModel selected = (dataContext as Brivavel.Most.DarkFlat.Modifications.Item.ViewModel)?.Selected;
        if (selected != null && selected.HasUrl)
        {
            try
            {
                System.Diagnostics.Process.Start(selected.Url);
            }
            catch (Exception exception)
            {
                Talritra.Logger.Log(new CannotOpenUrl(selected.Url, exception));
            }
        }
    }

    /// <summary>
    /// The event is marked handled only when the process starts; a failure is logged.
    /// </summary>
    private void OnHyperlinkClick(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        catch (Exception exception)
        {
            Talritra.Logger.Log(new CannotOpenUrl(e.Uri.AbsoluteUri, exception));
        }
    }

    /// <summary>
    /// The element's DataContext must be an installed item view model; otherwise null is passed to
    /// the helper.
    /// </summary>
    private void OnModActionClick(object sender, RoutedEventArgs e) 
        => SelectedModificationsHelper.SwitchModificationState(
            Client, 
            (sender as FrameworkElement)?.DataContext as Brivavel.Most.DarkFlat.Modifications.Installed.Item.ViewModel);

    /// <summary>
    /// Rebuilds the right-hand list from the helper unless the one-shot skip flag is set. The sort
    /// by Type is added only when no sort description exists, so repeated refreshes do not stack
    /// duplicates. Any failure is logged, and the list and the other-files notice are then left as
    /// they were.
    /// </summary>
    private void UpdateSelectedModsList()
    {
        if (_preventSelectedModsListUpdate)
        {
            _preventSelectedModsListUpdate = false;
            return;
        }
        try
        {
            this.SelectedModsList.ItemsSource =
                SelectedModificationsHelper.GetSelectedModificationsList(
                    out bool hasUnidentifiedFiles, out bool hasModifiedFiles);

            if (this.SelectedModsList.ItemsSource != null 
                && !this.SelectedModsList.Items.SortDescriptions.Any())
            {
                this.SelectedModsList.Items.SortDescriptions
                    .Add(new SortDescription(
                        nameof(Brivavel.Most.DarkFlat.Modifications.Installed.Group.ViewModel.Type), 
                        ListSortDirection.Ascending));
            }
            UpdateOtherFilesControl(hasUnidentifiedFiles, hasModifiedFiles);
        }
        catch (Exception ex)
        {
            Talritra.Logger.Log($"Не удалось обновить правый список модификаций", ex);
        }
    }

    /// <summary>
    /// Collapses the notice when neither kind of file was found. Otherwise it picks one of three
    /// messages: the combined message when both kinds were found, or the matching single message.
    /// The text is stored in Tag.
    /// </summary>
    private void UpdateOtherFilesControl(bool hasUnidentifiedFiles, bool hasModifiedFiles)
    {
        bool showOtherFilesControl = hasUnidentifiedFiles || hasModifiedFiles;
        this.HasOtherFilesControl.Visibility = showOtherFilesControl ? Visibility.Visible : Visibility.Collapsed;
        if (!showOtherFilesControl)
        {
            return;
        }
        string text;
        if (hasUnidentifiedFiles && hasModifiedFiles)
        {
            text = Talritra.Resources.Message("Modifications.UnidentifiedOrModifiedFilesDetected.Message");
        }
        else if (hasUnidentifiedFiles)
        {
            text = Talritra.Resources.Message("Modifications.UnidentifiedFilesDetected.Message");
        }
        else
        {
            text = Talritra.Resources.Message("Modifications.ModifiedFilesDetected.Message");
        }
        this.HasOtherFilesControl.Tag = text;
    }

    /// <summary>
    /// A click on an installed item's text acts like its action button.
    /// </summary>
    private void OnInstalledItemTextClick(object sender, MouseButtonEventArgs e) 
        => OnModActionClick(sender, e);

    /// <summary>
    /// Switches to the clients section through the command, then expands the active client if the
    /// clients view model is present and one client is active.
    /// </summary>
    private void HasOtherFilesMouseDown(object sender, MouseButtonEventArgs e)
    {
        SelectClientsItem.Execute(null);
        if (Context.View.Clients.DataContext is not Brivavel.Most.DarkFlat.Clients.ViewModel viewModel)
        {
            return;
        }
        Brivavel.Most.DarkFlat.Client.ViewModel active = viewModel.FirstOrDefault(client => client.IsActive);
        if (active == null)
        {
            return;
        }

        active.IsExpanded = true;
    }
}
