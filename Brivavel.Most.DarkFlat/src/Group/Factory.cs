/*
 * Wraps a modification group model in a new group view model.
 */
namespace Brivavel.Most.DarkFlat.Group
{
    using Group = Modification.Model.Group;
    public static class Factory
    {
        public static ViewModel ViewModel(Group model) => new ViewModel(model);
    }
}
