namespace Brivavel.Most.DarkFlat.Configurations.Status.Welcome
{
    public partial class View
    {
        /// <summary>
        /// Welcome screen with no logic of its own.
        /// </summary>
        public View()
        {
            InitializeComponent();
        }
    }
}
