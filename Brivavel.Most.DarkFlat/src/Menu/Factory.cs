/*
 * Builds the menu view model with three ready item sets: none, the three main entries, and a
 * single diagnosis entry. The view model switches between these sets by state. Also builds a
 * handler set whose one member routes item selections.
 */
using Brivavel.Most.DarkFlat.Menu.Handler;
using Brivavel.Most.DarkFlat.Menu.Item;

namespace Brivavel.Most.DarkFlat.Menu
{
    public static class Factory
    {
        public static ViewModel ViewModel()
        {
            return new ViewModel
            {
                Empty = Model.Empty(),
                Normal = Model.Normal(),
                Downloading = Model.Downloading(),
            };
        }

        /// <summary>
        /// Each call creates a new ItemProcessor, and with it a new command binding.
        /// </summary>
        public static Handlers Handler()
        {
            return new Handlers
            {
                ItemProcessor = new ItemProcessor(),
            };
        }

        public static View Build(View view)
        {
            // A null view comes back as null. A view that already has a view model keeps it, so
            // calling Build again replaces nothing.
            if (view != null && view.ViewModel == null)
            {
                view.ViewModel = ViewModel();
            }

            return view;
        }

        public static class Model
        {
            public static DarkFlat.Menu.Model Empty()
            {
                return new DarkFlat.Menu.Model();
            }

            public static DarkFlat.Menu.Model Normal()
            {
                // These names must match the ItemProcessor case labels and the View lookups
                // exactly, or selecting the entry does nothing.
                return new DarkFlat.Menu.Model
                {
                    new Item.Model { Name = "Menu.Item.Clients" },
                    new Item.Model { Name = "Menu.Item.Modifications" },
                    new Item.Model { Name = "Menu.Item.Settings" },
                };
            }

            public static DarkFlat.Menu.Model Downloading()
            {
                return new DarkFlat.Menu.Model
                {
                    new Item.Model { Name = "Menu.Item.Diagnosis" }
                };
            }
        }
    }
}
