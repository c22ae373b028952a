/*
 * A StackPanel that closes the other Expanders when one is opened. Each Expander is subscribed to
 * as it joins the panel's visual children and unsubscribed when it leaves. Its Expanded event then
 * collapses every other Expander found among Children.
 */
using System.Windows;
using System.Windows.Controls;

namespace Talritra.Control.View
{
    public class ExpanderGroup : StackPanel
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // Either argument may be null. The type checks in Subscribe and Unsubscribe skip nulls
            // and any child that is not an Expander.
            Subscribe(visualAdded);
            Unsubscribe(visualRemoved);
        }

        private void OnExpanded(object sender, RoutedEventArgs e)
        {
            if (sender is Expander expanded)
            {
                foreach (UIElement child in this.Children)
                {
                    if (child is Expander expander)
                    {
                        // The expander that raised the event is skipped so it stays open. Setting
                        // IsExpanded to false raises Collapsed, not Expanded, so this handler does
                        // not run again.
                        if (expander != expanded)
                            expander.IsExpanded = false;
                    }
                }
            }
        }

        private void Subscribe(DependencyObject item)
        {
            if (item is Expander expander)
                expander.Expanded += OnExpanded;
        }

        private void Unsubscribe(DependencyObject item)
        {
            if (item is Expander expander)
                expander.Expanded -= OnExpanded;
        }
    }
}
