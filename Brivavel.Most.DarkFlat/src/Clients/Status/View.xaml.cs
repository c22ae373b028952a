using System.Windows;
using System.Windows.Controls;

using static Brivavel.Most.DarkFlat.Commands;

namespace Brivavel.Most.DarkFlat.Clients.Status
{
	/// <summary>
	/// Логика взаимодействия для View.xaml
	/// </summary>
	public partial class View : UserControl
	{
		private Model model;
		private ViewModel viewModel;

		public View()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Модель
		/// </summary>
		public Model Model
		{
			get => this.model;
			set
			{
				// Every assignment builds a new ViewModel and rebinds DataContext, even for the
				// same model; the old ViewModel is detached from its model first.
				if (this.viewModel != null)
				{
					this.viewModel.Model = null;
				}
				this.model = value;
				this.ViewModel = Factory.ViewModel(this.model);
			}
		}

		/// <summary>
		/// Представление модели
		/// </summary>
		public ViewModel ViewModel
		{
			get => this.viewModel;
			set => this.DataContext = this.viewModel = value;
		}

		/// <summary>
		/// Первый ли запуск?
		/// </summary>
		public bool IsFirstStart
		{
			// Without a model this reads false and writes are ignored.
			get => this.Model?.IsFirstStart ?? false;
			set
			{
				if (this.Model != null)
				{
					this.Model.IsFirstStart = value;
				}
			}
		}

		/// <summary>
		/// Есть ли клиенты?
		/// </summary>
		public bool HasClients
		{
			get => this.Model?.HasClients ?? false;
			set
			{
				if (this.Model != null)
				{
					this.Model.HasClients = value;
				}
			}
		}

		private void OnClick(object sender, RoutedEventArgs e)
		{
			// The first-start flag is cleared before navigating, so the hint hides when the
			// modifications menu opens.
			this.IsFirstStart = false;
			SelectItem.Execute(Context.View.MainWindow.Menu.Modifications);
		}
	}
}
