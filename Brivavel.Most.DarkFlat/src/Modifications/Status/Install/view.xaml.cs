using System.Windows;
using System.Windows.Controls;


using static Talritra.Resources;

namespace Brivavel.Most.DarkFlat.Modifications.Status.Install
{

	public partial class View: UserControl
	{
		/// <summary>
		/// The layout shows the metrics and state with the install and continue buttons.
		/// </summary>
		public View()
		{
			InitializeComponent();
		}
	}
}
