/*
 * Builds the pieces of the groups panel: a fixed default groups model, its view model, handlers
 * bound to the shared Context.View objects, and a view that gets the default model when it has
 * none.
 */
namespace Brivavel.Most.DarkFlat.Groups
{
    using Group = Brivavel.Most.Modification.Model.Group;
    using Model = Brivavel.Most.Modification.Model.Groups;
    
    public static class Factory
    {
        public static Model Model()
        {
            // Eight groups in display order, and only "Crosshair" is given true as its second
            // argument.
            return new Model
                {
                    new Group("Crosshair", true),
					new Group("HudLib", false),
                    new Group("ShipIcons", false),
                    new Group("ShipShell", false),
                    new Group("UI", false),
					new Group("Port", false),
					new Group("Sound", false),
                    new Group("Other", false),
				};
        }
		
        public static ViewModel? ViewModel(Model? model = null)
        {
            // A null model yields no view model, and the view then uses that null as its
            // DataContext.
            if (model is null)
                return null;

            return new ViewModel
            {
                Model = model
            };
        }

        /// <summary>
        /// Reads Context.View at call time, so the groups view, the modifications and the clients
        /// must already be set there.
        /// </summary>
        public static Handlers Handler()
        {
            return new Handlers
            {
				ReadOnlyMaker = new Brivavel.Most.DarkFlat.Groups.Handler.ReadOnlyMaker
                {
                    View = Context.View.Modifications.Groups,
                    Modifications = Context.View.Modifications,
                    Clients = Context.View.Clients,
                },
                UpdateHints = new Brivavel.Most.DarkFlat.Groups.Handler.UpdateHints
                {
                    View = Context.View.Modifications.Groups,
                    Clients = Context.View.Clients
                }
            };
        }
        public static View Build(View view)
        {
            // Assigning Model runs the view's setter, which subscribes to ActiveChanged and
            // creates the view model.
            if (view is not null && view.Model is null)
            {
                view.Model = Factory.Model();
            }
            return view;
        }
    }
}
