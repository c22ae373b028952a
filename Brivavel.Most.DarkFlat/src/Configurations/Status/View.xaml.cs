/*
 * Code-behind of the configuration status screen. It owns the download progress model, builds a
 * view model from the status model and that progress, and makes it the data context. It also
 * forwards the first-start and prolonged flags, shows a status image, and answers two buttons by
 * moving the status to Done.
 */
using System;
using System.Windows;

using Talritra.Application;
using Talritra.Control;
using Talritra.Control.Converters;

using States = Brivavel.Most.Background.Configurations.Model.States;

namespace Brivavel.Most.DarkFlat.Configurations.Status
{
    public partial class View
    {
        #region Fields

        private Model? model;
        private ViewModel? viewModel;
        private string? imagePath;

        #endregion

        public View()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Прогрес загрузки
        /// </summary>
        public Background.Model DownloadProgress = new();


        public Model? Model
        {
            get => model;
            set
            {
                // Every assignment, even of the same model, builds a new ViewModel around it and
                // the shared DownloadProgress.
                model = value;
                ViewModel = Factory.ViewModel(model!, DownloadProgress);
            }

        }


        /// <summary>
        /// Модель
        /// </summary>
        public ViewModel? ViewModel
        {
            get => viewModel;
            // Setting the ViewModel also makes it the DataContext, so XAML bindings follow it.
            set => DataContext = viewModel = value;
        }


        /// <summary>
        /// Первый запуск?
        /// </summary>
        public bool IsFirstStart
        {
            get => Model!.IsFirstStart;
            set => Model!.IsFirstStart = value;
        }


        /// <summary>
        /// Загрузка длится долго?
        /// </summary>
        public bool IsProlonged
        {
            get => DownloadProgress.IsProlonged;
            set => DownloadProgress.IsProlonged = value;
        }

        
        public event EventHandler<bool>? IsProlongedChanged
        {
            // Handlers are attached directly to DownloadProgress, so they see its changes of the
            // prolonged flag.
            add => DownloadProgress.IsProlongedChanged += value;
            remove => DownloadProgress.IsProlongedChanged -= value;
        }


        public string? ImagePath
        {
            get => imagePath;
            set
            {
                // The image is reloaded only when the path changes.
                if (imagePath != value)
                {
                    imagePath = value;
                    ImageView.Source = ImageItemConverter.Load(value);
                }
            }
        }

        #endregion

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ImagePath = DarkFlat.Application.Status.Factory.Image.Path;
        }
        private void OnGotoClientClick(object sender, RoutedEventArgs e)
        {
            // Setting Done makes the configuration state processor run its Done step, which
            // chooses the next screen.
            Model!.State = States.Done;
        }
        private void OnGotoModsWithoutClientClick(object sender, RoutedEventArgs e)
        {
            // Adds an empty client and clears the first-start flag before Done, so Done takes its
            // returning-user branch and opens modifications if that item can be selected.
            Engine.Factory.Model.Client.AddEmpty(Context.View.Clients.Model);
            model!.IsFirstStart = false;
            OnGotoClientClick(sender, e);
        }
    }
}
