/*
 * A menu control whose data context is its view model. It offers lookups of the three main entries
 * by name in whichever item set the view model shows. A lookup walks the items in order and
 * returns the first with the exact name. It returns null when no set is shown or the name is
 * absent.
 */
using System.Windows.Controls;

namespace Brivavel.Most.DarkFlat.Menu
{
    public partial class View : UserControl
    {
        private ViewModel viewModel;
        public Handlers Handler;

        public View()
        {
            InitializeComponent();
        }

        public Model Model => this.ViewModel?.Model;

        public ViewModel ViewModel
        {
            get => this.viewModel;
            // Setting ViewModel also makes it the DataContext, so bindings move to the new
            // instance in one step.
            set => this.DataContext = this.viewModel = value;
        }

        /// <summary>
        /// These return null while the Downloading set is shown, since it holds only the diagnosis
        /// entry.
        /// </summary>
        public Item.Model Clients => this["Menu.Item.Clients"];
        public Item.Model Modifications => this["Menu.Item.Modifications"];
        public Item.Model Settings => this["Menu.Item.Settings"];

        protected Item.Model this[string name]
        {
            get
            {
                if (this.Model != null)
                {
                    foreach (Item.Model item in this.Model)
                    {
                        if (item.Name == name)
                        {
                            return item;
                        }
                    }
                }

                return null;
            }
        }
    }
}
