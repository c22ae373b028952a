// Stand-in for Wpf.Ui.Animations.Transition of WPF-UI: the transition Brivavel.Most.DarkFlat names.
namespace Wpf.Ui.Animations
{
    public enum Transition
    {
        None,
        FadeInWithSlide
    }
}
