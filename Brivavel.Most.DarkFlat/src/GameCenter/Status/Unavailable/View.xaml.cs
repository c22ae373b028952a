/*
 * A control with no logic of its own; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;
using Brivavel.Most.Background;
using Talritra.Control;
using Talritra.Control.ViewModel;

namespace Brivavel.Most.DarkFlat.GameCenter.Status.Unavailable
{
	/// <summary>
	/// Логика взаимодействия для View.xaml
	/// </summary>
	public partial class View : UserControl
	{
		public View()
		{
			InitializeComponent();
		}
	}
}
