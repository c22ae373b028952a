/*
 * Stops a FrameworkElement from consuming the mouse wheel itself: it swallows the tunnelling
 * PreviewMouseWheel event and raises an equivalent MouseWheel event on the element's Parent, so
 * the wheel scrolls the enclosing container instead.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;


namespace Brivavel.Most.DarkFlat.Behaviors
{
    /// <summary>
    /// Поведение у компонентов - Прокрутка
    /// </summary>
    public class ControlScrollingBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            if (this.AssociatedObject == null)
            {
                return;
            }

            this.AssociatedObject.PreviewMouseWheel += this.OnPreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject == null)
            {
                return;
            }

            this.AssociatedObject.PreviewMouseWheel -= this.OnPreviewMouseWheel;
        }

        private void OnPreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // An event already handled further up the route is left alone.
            if (!e.Handled)
            {
                e.Handled = true;

                var eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                // MouseWheelEvent bubbles, so the parent and its ancestors receive it as an
                // ordinary wheel event carrying the same device, timestamp and delta.
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;

                ((sender as FrameworkElement).Parent as UIElement).RaiseEvent(eventArg);
            }
        }
    }
}
