/*
 * Code-behind of a client entry; a mouse-down or click on the expander flips IsExpanded.
 */
using System.Windows;
using System.Windows.Input;
using Brivavel.Most.Engine.Model;

namespace Brivavel.Most.DarkFlat.Client
{
	public partial class View
	{
		public View()
			=> InitializeComponent();

		private void OnExpanderMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
			=> InvertExpander(sender);

		private void OnExpanderClick(object sender, RoutedEventArgs e)
			=> InvertExpander(sender);

		private void InvertExpander(object sender)
		{
			// Senders whose DataContext is not a client view model are ignored.
			if ((sender as FrameworkElement)?.DataContext is ViewModel viewModel)
				viewModel.IsExpanded = !viewModel.IsExpanded;
		}
	}
}
