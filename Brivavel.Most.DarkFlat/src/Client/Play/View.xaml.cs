/*
 * Code-behind of the Play panel. Setting Model builds a fresh view model, which becomes the
 * DataContext for the bindings.
 */
using Brivavel.Most.Common.Enums.States;
using Brivavel.Most.Engine.Model;
using BaseClients = Brivavel.Model.Raw.Clients;

namespace Brivavel.Most.DarkFlat.Client.Play
{
	public partial class View
	{
		private Engine.Model.Client model;

		private ViewModel viewModel;

		public Handlers Handler;

		public View()
			=> InitializeComponent();

		public Engine.Model.Client Model
		{
			get => model;
			set
			{
				if (ReferenceEquals(model, value))
					return;

				model = value;
				// A null client also gets a view model, whose status falls back to the default.
				ViewModel = Factory.ViewModel(value);
			}
		}

		public ViewModel ViewModel
		{
			get => viewModel;
			set
			{
				if (ReferenceEquals(viewModel, value))
					return;

				// Field and DataContext are set together so the bindings always show the stored
				// view model.
				DataContext = viewModel = value;
			}
		}

		private void OnSwitchClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// Clicking toggles only between Play and PlayWithoutMods, so after one click any other
			// status becomes Play.
			if (ViewModel.Status is ClientPlayStatus.Play)
				ViewModel.Status = ClientPlayStatus.PlayWithoutMods;
			else
				ViewModel.Status = ClientPlayStatus.Play;
		}
	}
}
