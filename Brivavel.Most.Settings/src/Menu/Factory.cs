namespace Brivavel.Most.Settings.Menu
{
    public static class Factory
    {
        /// <summary>
        /// Menu keys, also the keys of the item texts in the language dictionaries.
        /// </summary>
        public const string Settings = "Settings.Menu.Item.Settings";
        public const string Information = "Settings.Menu.Item.Information";
        public const string Updates = "Settings.Menu.Item.Updates";
        public const string TraceRoute = "Settings.Menu.Item.TraceRoute";

        /// <summary>
        /// The items open the screens held by their contexts; the trace route screen is made
        /// here, the others are set by the caller first.
        /// </summary>
        public static ViewModel ViewModel(Talritra.Control.IView host)
        {
            return new ViewModel
            {
                Host = host,
                Items =
                {
                    new Item(Settings, () => Brivavel.Most.Settings.Settings.Context.View),
                    new Item(Information, () => Brivavel.Most.Settings.Information.Context.View),
                    new Item(Updates, () => Brivavel.Most.Settings.Updates.Context.View),
                    new Item(TraceRoute, () => Brivavel.Most.Settings.TraceRoute.Context.View),
                },
            };
        }

        public static Handlers Handler()
        {
            return new Handlers
            {
                ItemProcessor = new Handler.ItemProcessor(),
                TraceRoute = Brivavel.Most.Settings.TraceRoute.Factory.Handler(),
            };
        }

        public static View Build(View view, Talritra.Control.IView host)
        {
            Brivavel.Most.Settings.TraceRoute.Context.View = Brivavel.Most.Settings.TraceRoute.Factory.View();
            view.ViewModel = ViewModel(host);
            return view;
        }
    }
}
