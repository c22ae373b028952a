/*
 * Code-behind for a group's list of modification items. Click and hover handlers read the item
 * view model from the DataContext of the sender's parent element, then toggle its expansion, mark
 * it selected or switch its check status.
 */
namespace Brivavel.Most.DarkFlat.Group
{
	using Brivavel.Most.DarkFlat.Modifications.Item;
    using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
    using Group = Modification.Model.Group;

	public partial class View
	{
		public View()
		{
			InitializeComponent();
		}

		private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			// Canceling default scroll to active (selected) item when mouse entered ScrollViewer
			e.Handled = true;
		}

		private void OnExpanderClick(object sender, RoutedEventArgs e)
		{
			// Flips IsExpanded, and does nothing when the parent element's DataContext is not an
			// item view model.
			if (((sender as FrameworkElement)?.Parent as FrameworkElement)?.DataContext is DarkFlat.Modifications.Item.ViewModel vm)
				vm.IsExpanded = !vm.IsExpanded;
		}

		private void OnItemClick(object sender, MouseButtonEventArgs e)
		{
			SwitchStatus(sender);
		}

		private void OnCheckerClick(object sender, RoutedEventArgs e)
		{
			SwitchStatus(sender);
		}

		private void OnMouseEnter(object sender, MouseEventArgs e)
		{
			if (((sender as FrameworkElement)?.Parent as FrameworkElement)?.DataContext is DarkFlat.Modifications.Item.ViewModel vm)
				vm.IsSelected = true;
		}

		/// <summary>
		/// Both item clicks and checker clicks end here. The status switches only for items that
		/// are enabled and not read-only.
		/// </summary>
		private void SwitchStatus(object sender)
		{
			if (((sender as FrameworkElement)?.Parent as FrameworkElement)?.DataContext is DarkFlat.Modifications.Item.ViewModel { IsReadOnly: false, IsEnabled: true } vm)
				vm.SwitchStatus();
		}
	}
}
