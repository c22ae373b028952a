using System.Windows;
using System.Windows.Controls;


using static Talritra.Resources;

namespace Brivavel.Most.DarkFlat.Modifications.Status.Install
{

	public partial class View: UserControl
	{
		/// <summary>
		/// The layout is empty; the control only reserves its place in the status view.
		/// </summary>
		public View()
		{
			InitializeComponent();
		}
	}
}
