/*
 * Holds an ordered list of menu items and tracks which one is active. Each added item's
 * IsActiveChanged is watched. When an item turns on, every other item is switched off. When one
 * turns off, whichever item is still active is taken. Changes of Active are announced through
 * ActiveChanged, which the menu view model uses to redraw separators. Enumeration yields items in
 * the order they were added.
 */
using System.Collections;
using System.Collections.Generic;

using Brivavel.Most.DarkFlat.Menu.Item;

namespace Brivavel.Most.DarkFlat.Menu
{
    public class Model : IEnumerable
    {
        private readonly List<Item.Model> Items = new List<Item.Model>();

        private Item.Model active;

        public void Add(Item.Model item)
        {
            // Null items are skipped and get no subscription.
            if (item != null)
            {
                this.Items.Add(item);
                item.IsActiveChanged += new System.EventHandler<bool>(this.OnItemIsActiveChanged);
                // Only the first active item added claims Active. A later active item is kept in
                // the list without switching the earlier one off.
                if (this.Active == null && item.IsActive)
                {
                    this.Active = item;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        public Item.Model Active
        {
            get => this.active;
            set
            {
                // Assigning the item that is already Active raises no event.
                if (this.active != value)
                {
                    this.active = value;
                    this.ActiveChanged?.Invoke(this, value);
                }
            }
        }

        public event System.EventHandler<Item.Model> ActiveChanged;

        private void OnItemIsActiveChanged(object sender, bool e)
        {
            if (e)
            {
                // Switching others off may raise their own IsActiveChanged with false, which runs
                // the else branch before Active is set below.
                foreach (var item in this.Items)
                {
                    if (item != sender)
                    {
                        item.IsActive = false;
                    }
                }

                // If the sender is not a menu item, the cast gives null and Active is cleared.
                this.Active = sender as Item.Model;
            }
            else
            {
                Item.Model active = null;

                // Active should be one (and the only one) available
                foreach (var item in this.Items)
                {
                    // With several items still active, the last one in list order wins. With none,
                    // Active becomes null.
                    if (item.IsActive)
                    {
                        active = item;
                    }
                }

                this.Active = active;
            }
        }
    }
}
