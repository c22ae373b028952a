/*
 * Presents the current menu item set as an observable list of item view models and picks the set
 * by State. Changing Model first disposes and clears the old item view models and stops listening
 * to the old set. It then fills the list from the new set in order and listens for its active item
 * changing. Each change of the active item recomputes separator visibility and announces
 * ActiveName.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Brivavel.Most.DarkFlat.Menu
{
    public class ViewModel : ObservableCollection<Item.ViewModel>
    {
        public enum States
        {
            Unknown,
            Empty,
            Normal,
            Downloading,
        }

        private Model model;
        private States state;

        public Model Model
        {
            get => this.model;
            set
            {
                // Reassigning the same set does nothing, so the list is not rebuilt.
                if (this.model != value)
                {
                    // The old set must be released first: its events stop reaching this list and
                    // its item view models are disposed before new ones are added.
                    this.Unsubscribe(this.model);
                    this.model = value;
                    this.Subscribe(this.model);
                }
            }
        }

        private void Subscribe(Model model)
        {
            if (model != null)
            {
                foreach (Item.Model item in model)
                {
                    this.Add(Item.Factory.ViewModel(item));
                }

                // Separators are computed only after every item view model is in the list, since
                // the rule looks at neighbours.
                model.ActiveChanged += new System.EventHandler<Item.Model>(this.OnActiveChanged);
                this.UpdateSeparatorVisibility();
            }
        }

        private void Unsubscribe(Model model)
        {
            if (model != null)
            {
                // A new delegate to the same method on the same target compares equal, so this
                // removes the handler added in Subscribe.
                model.ActiveChanged -= new System.EventHandler<Item.Model>(this.OnActiveChanged);

                foreach (var item in this)
                {
                    item.Dispose();
                }

                this.ClearItems();
            }
        }

        public Model Empty { get; set; }
        public Model Normal { get; set; }
        public Model Downloading { get; set; }

        public string ActiveName => this.model?.Active?.Name;

        public States State
        {
            get => this.state;
            set
            {
                if (this.state != value)
                {
                    // The state is stored before Model changes, so anything reacting to the list
                    // rebuild already reads the new State.
                    this.state = value;

                    switch (value)
                    {
                        case States.Empty:
                            this.Model = this.Empty;
                            break;
                        case States.Normal:
                            this.Model = this.Normal;
                            break;
                        case States.Downloading:
                            this.Model = this.Downloading;
                            break;
                        // Unknown shows no set: Model becomes null and the list is emptied.
                        default:
                            this.Model = null;
                            break;
                    }

                    // State is announced only after the list has been rebuilt.
                    this.OnPropertyChanged(new PropertyChangedEventArgs("State"));
                }
            }
        }

        private void OnActiveChanged(object sender, Item.Model e)
        {
            this.UpdateSeparatorVisibility();
            this.OnPropertyChanged(new PropertyChangedEventArgs("ActiveName"));
        }

        /// <summary>
        /// Hides the separator of the first item, of any active item and of the item right after an
        /// active one. For A, B (active), C, D: A is hidden as first, B as active, C as following
        /// B, and D is visible.
        /// </summary>
        private void UpdateSeparatorVisibility()
        {
            var first = this.FirstOrDefault();
            if (first != null)
            {
                first.SeparatorVisibility = Visibility.Hidden;
            }

            // When the first item is active, the second item's separator is hidden too.
            var previous = first?.IsActive == true;
            for (var i = 1; i < this.Count; i++)
            {
                var item = this[i];
                if (previous)
                {
                    item.SeparatorVisibility = Visibility.Hidden;
                    previous = false;
                }
                else if (item.IsActive)
                {
                    item.SeparatorVisibility = Visibility.Hidden;
                    previous = true;
                }
                else
                {
                    item.SeparatorVisibility = Visibility.Visible;
                }
            }
        }
    }
}
