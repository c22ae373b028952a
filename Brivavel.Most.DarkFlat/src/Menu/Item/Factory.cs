/*
 * Wraps one menu item model in a new item view model, which the menu view model does once per
 * item.
 */
namespace Brivavel.Most.DarkFlat.Menu.Item
{
    public static class Factory
    {
        public static ViewModel ViewModel(DarkFlat.Menu.Item.Model model)
        {
            return new ViewModel
            {
                Model = model,
            };
        }
    }
}
