/*
 * Keeps an observable collection of items in which at most one item is tracked as Active. The
 * collection listens to IsActiveChanged on every item it holds. When an item turns itself on, it
 * becomes Active and the previous item is switched off. When the active item turns itself off,
 * Active is cleared. Each insert, replace, remove and clear moves these event subscriptions and
 * keeps Active in step with the items' flags.
 */
using System;
using System.Collections.ObjectModel;

namespace Talritra.Control.Model
{
    public class ImageItems<T> : ObservableCollection<T>, IImageItems<T> where T : IImageItem
    {
        private T active;

        protected override void ClearItems()
        {
            // Active is reset while the handlers are still attached, so the current item is
            // switched off and ActiveChanged fires with default before the items are dropped.
            Active = default(T);

            foreach (var model in this)
            {
                model.IsActiveChanged -= OnIsActiveChanged;
            }

            base.ClearItems();
        }
        protected override void InsertItem(int index, T item)
        {
            // A null item is silently left out, so the insert adds nothing and raises no change.
            if (item != null)
            {
                base.InsertItem(index, item);

                item.IsActiveChanged += OnIsActiveChanged;

                if (item.IsActive)
                    Active = item;
            }
        }
        protected override void RemoveItem(int index)
        {
            T item = this[index];

            // A removed active item is switched off through the Active setter, so it leaves the
            // collection inactive.
            if (item.IsActive)
                Active = default(T);

            item.IsActiveChanged -= OnIsActiveChanged;

            base.RemoveItem(index);
        }
        protected override void SetItem(int index, T item)
        {
            if(item != null)
            {
                T prevItem = this[index];

                base.SetItem(index, item);

                item.IsActiveChanged += OnIsActiveChanged;

                // The replacement takes over the active state. For example, if the old item was
                // active and the new one was not, the new item becomes Active and gets IsActive
                // true, while the old item is set to false. The old item is only unsubscribed
                // after that.
                if (prevItem.IsActive || item.IsActive)
                    Active = item;

                prevItem.IsActiveChanged -= OnIsActiveChanged;
            }
        }

        public bool IsEmpty => this.Count == 0;
        public T Active
        {
            get
            {
                return active;
            }
            set
            {
                if (!ReferenceEquals(active, value))
                {
                    //Производим сброс предыдущей модели на деактивацию
                    T old = active;
                    if (old?.IsActive == true)
                    {
                        // The collection's own handler is detached around the change. Otherwise
                        // old.IsActive = false would re-enter this setter with default and
                        // overwrite the assignment in progress.
                        old.IsActiveChanged -= OnIsActiveChanged;
                        old.IsActive = false;
                        old.IsActiveChanged += OnIsActiveChanged;
                    }

                    //Замещаем изображение
                    active = value;


                    //Производим синхронизацию предыдущей модели с текущей
                    T current = active;
                    if (current?.IsActive == false)
                    {
                        // The handler is detached for the same reason as above, so switching the
                        // new item on does not re-enter the setter.
                        current.IsActiveChanged -= OnIsActiveChanged;
                        current.IsActive = true;
                        current.IsActiveChanged += OnIsActiveChanged;
                    }

                    ActiveChanged?.Invoke(this, value);
                }
            }
        }

        public event EventHandler<T> ActiveChanged;

        /// <summary>
        /// Translates an item's own flag change into the collection's Active: turning on selects
        /// the sender, and turning off clears Active.
        /// </summary>
        private void OnIsActiveChanged(object sender, bool isActive)
        {
            Active = isActive ? (T)sender : default(T);
        }
    }
}
