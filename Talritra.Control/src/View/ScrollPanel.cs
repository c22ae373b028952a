/*
 * A ScrollViewer that exposes two flags telling whether content remains further right or further
 * down. The flags are recomputed on every scroll change, so they can drive arrow or fade visuals.
 * On Loaded, it also paints the first Rectangle found in its template's first Grid child with its
 * own Background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Talritra.Control.View
{
    public class ScrollPanel : ScrollViewer
    {
        /// <summary>
        /// Both flags are registered as bool with no explicit default, so they read false until the
        /// first scroll change.
        /// </summary>
        public static readonly DependencyProperty IsHorizontalRightEnabledProperty;
        public static readonly DependencyProperty IsVerticalDownEnabledProperty;

        public ScrollPanel()
            : base()
        {
            Loaded += OnLoaded;
        }

        static ScrollPanel()
        {
            IsHorizontalRightEnabledProperty = DependencyProperty.Register(nameof(IsHorizontalRightEnabled), typeof(bool), typeof(ScrollPanel));
            IsVerticalDownEnabledProperty = DependencyProperty.Register(nameof(IsVerticalDownEnabled), typeof(bool), typeof(ScrollPanel));
        }

        public object IsHorizontalRightEnabled
        {
            get { return GetValue(IsHorizontalRightEnabledProperty); }
            set { SetValue(IsHorizontalRightEnabledProperty, value); }
        }
        public object IsVerticalDownEnabled
        {
            get { return GetValue(IsVerticalDownEnabledProperty); }
            set { SetValue(IsVerticalDownEnabledProperty, value); }
        }

        /// <summary>
        /// Only the first Grid among the visual children is searched, and only its first Rectangle
        /// is filled. The brush is assigned once, so setting a different Background later does not
        /// repaint it.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < VisualChildrenCount; i++)
            {
                if (GetVisualChild(i) is Grid grid)
                {
                    foreach (var item in grid.Children)
                    {
                        if (item is Rectangle rectangle)
                        {
                            rectangle.Fill = Background;
                            break;
                        }
                    }

                    break;
                }
            }
        }

        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);

            // An offset equals the scrollable extent only at the far edge. For example, content
            // 500 wide in a 300-wide viewport gives a ScrollableWidth of 200, so offsets below 200
            // give true and 200 gives false. With no overflow both values are 0, giving false.
            IsHorizontalRightEnabled = ContentHorizontalOffset != ScrollableWidth;
            IsVerticalDownEnabled = ContentVerticalOffset != ScrollableHeight;
        }
    }
}
