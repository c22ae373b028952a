/*
 * Creates the configuration update status view from its XAML layout.
 */
namespace Brivavel.Most.DarkFlat.Configurations.Status.Update
{
    public partial class View
    {
        public View()
        {
            InitializeComponent();
        }
    }
}
