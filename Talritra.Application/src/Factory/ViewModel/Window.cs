/*
 * Makes the main window's view model from its model; Build passes a view model through unchanged.
 */
namespace Talritra.Application.Factory.ViewModel
{
    public static class Window
    {
        /// <summary>
        /// The title comes from the current application's assembly.
        /// </summary>
        public static Application.ViewModel.Window Generate(Model.Window model)
        {
            // The assembly info is read from the CurrentApplication service at each call.
            return new Application.ViewModel.Window(model, ServiceLocator.GetService<CurrentApplication>().AssemblyInfo);
        }

        public static Application.ViewModel.Window Build(Application.ViewModel.Window viewModel)
        {
            return viewModel;
        }
    }
}
