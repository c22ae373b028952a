/*
 * Attaches handler objects to the three library contexts and then to each part of the given view.
 * All view parts must already exist, so it is created in View.Show, after the View constructor has
 * built them.
 */
namespace Brivavel.Most.DarkFlat
{
    public class Handler
    {
        public Handler(View view)
        {
            // The handlers of the shared library contexts are set before any view-level handler is
            // created.
            Talritra.Hole.Context.Handler = Talritra.Hole.Factory.Context    .Handler();
            Talritra.CAT .Context.Handler = Talritra.CAT .Factory.Context    .Handler();
            Brivavel.Most.CAT.Context.Handler = Brivavel.Most.CAT.Factory.Context    .Handler();

            view.Clients                          .Handler = Clients                .Factory.Handler();
            view.Application                      .Handler = Application            .Factory.Handler( view.Application );
            view.Configurations                   .Handler = Configurations         .Factory.Handler( view.Configurations );
            view.Modifications                    .Handler = Modifications          .Factory.Handler();
            view.Modifications.Groups             .Handler = Groups                 .Factory.Handler();
            view.Modifications.Status.Play        .Handler = Client.Play            .Factory.Handler( view.Modifications.Status.Play );
            // This target is the static menu context that Settings.Factory.View fills.
            // Settings.Factory.View has to run first, or this assignment has no view to reach.
            Brivavel.Most.Settings.Menu.Context.View.Handler                        = Brivavel.Most.Settings.Menu.Factory.Handler();
            view.MainWindow                       .Menu.Handler    = Menu            .Factory.Handler();
        }
    }
}
