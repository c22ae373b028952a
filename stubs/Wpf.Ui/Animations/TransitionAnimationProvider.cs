// Stand-in for Wpf.Ui.Animations.TransitionAnimationProvider of WPF-UI: fades an element in while
// it slides up into place.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Wpf.Ui.Animations
{
    public static class TransitionAnimationProvider
    {
        public static bool ApplyTransition(object element, Transition type, int duration)
        {
            // Other transitions give false here; WPF-UI animates them too.
            if (type != Transition.FadeInWithSlide || element is not UIElement target || duration < 1)
            {
                return false;
            }

            var time = new Duration(TimeSpan.FromMilliseconds(duration));
            var slide = new TranslateTransform();
            target.RenderTransform = slide;
            target.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, time));
            slide.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(30, 0, time) { DecelerationRatio = 0.7 });
            return true;
        }
    }
}
