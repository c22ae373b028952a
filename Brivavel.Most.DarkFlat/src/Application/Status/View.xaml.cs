using System.Windows;
using System.Windows.Controls;
using Talritra.Control.Converters;

namespace Brivavel.Most.DarkFlat.Application.Status
{
	/// <summary>
	/// Логика взаимодействия для View.xaml
	/// </summary>
	public partial class View : UserControl
	{
		private Model model;
		private ViewModel viewModel;
		private string imagePath;

		/// <summary>
		/// Модель обновления
		/// </summary>
		public Brivavel.Most.Background.Model DownloadProgress = new Background.Model();


		public View()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Модель состояния лаунчера
		/// </summary>
		public Model Model
		{
			get => this.model;
			set
			{
				this.model = value;
				// Every assignment rebuilds the ViewModel around the same DownloadProgress and
				// rebinds DataContext.
				this.ViewModel = Factory.ViewModel(this.model, this.DownloadProgress);
			}
		}

		/// <summary>
		/// Представление модели состояния лаунчера
		/// </summary>
		public ViewModel ViewModel
		{
			get => this.viewModel;
			set => this.DataContext = this.viewModel = value;
		}

		/// <summary>
		/// Процесс обновления затянулся
		/// </summary>
		public bool IsProlonged
		{
			get => this.DownloadProgress.IsProlonged;
			set => this.DownloadProgress.IsProlonged = value;
		}

		/// <summary>
		/// Адрес открытия картинки
		/// </summary>
		public string ImagePath
		{
			set
			{
				// The image is loaded only when the path changes. Since Factory.Image.Path is
				// cached, later Loaded events do not reload it.
				if (this.imagePath != value)
				{
					this.imagePath = value;
					this.ImageView.Source = ImageItemConverter.Load(value);
				}
			}

			get
			{
				return this.imagePath;
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.ImagePath = Factory.Image.Path;
		}
	}
}
