/*
 * Menu item state: a name, plus an active flag that raises IsActiveChanged with the new value.
 */
using System;

namespace Brivavel.Most.DarkFlat.Menu.Item
{
    public class Model
    {
        public String Name;

        private Boolean isActive;

        public Boolean IsActive
        {
            get => isActive;
            set
            {
                // Assigning the current value again raises no event.
                if (isActive != value)
                {
                    isActive = value;
                    IsActiveChanged?.Invoke(this, value);
                }
            }
        }

        public event EventHandler<Boolean> IsActiveChanged;
    }
}
