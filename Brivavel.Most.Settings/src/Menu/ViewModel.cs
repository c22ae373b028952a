using System.Collections.Generic;

namespace Brivavel.Most.Settings.Menu
{
    /// <summary>
    /// The menu items and the page that shows the chosen item's screen.
    /// </summary>
    public class ViewModel
    {
        public Talritra.Control.IView Host { get; set; }

        public List<Item> Items { get; } = new List<Item>();

        /// <summary>
        /// Marks the item with this key as the only active one and puts its screen in the host.
        /// An unknown key changes nothing.
        /// </summary>
        public void Select(string key)
        {
            Item selected = Items.Find(item => item.Key == key);
            if (selected != null)
            {
                Items.ForEach(item => item.IsActive = item == selected);
                Host.Context = selected.View();
            }
        }
    }
}
