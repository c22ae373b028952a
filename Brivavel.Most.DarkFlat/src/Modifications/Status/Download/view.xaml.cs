/*
 * Code-behind for a download status control. Its cancel button sets IsCancelled on the bound
 * background model and does nothing when the data context is another type or has no model.
 */
using System.Windows;
using System.Windows.Controls;

using Brivavel.Most.Background;


namespace Brivavel.Most.DarkFlat.Modifications.Status.Download
{
	/// <summary>
	/// Логика взаимодействия для View.xaml
	/// </summary>
	public partial class View: UserControl
	{
		public View()
		{
			InitializeComponent();
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			if (DataContext is Brivavel.Most.Background.ViewModel source&&source.Model!=null)
				source.Model.IsCancelled=true;
		}
	}
}
