/*
 * Creates the status model and view model, and gives a status view a model when it has none.
 */
namespace Brivavel.Most.DarkFlat.Configurations.Status
{
    public static class Factory
    {
        #region Model

        public static Model Model()
        {
           return new ();
        }

        #endregion

        #region ViewModel

        public static ViewModel ViewModel(Model model, Background.Model downloadProgress) => new (model, downloadProgress);

        #endregion

        #region View

        public static View Build(View view)
        {
            if (view != null && view.Model == null)
            {
                // Assigning the model also builds the view's ViewModel, while a view that already
                // has a model keeps it.
                view.Model = Model();
            }

            return view!;
        }

        #endregion
    }
}
