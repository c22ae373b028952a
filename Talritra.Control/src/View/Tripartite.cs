/*
 * A panel that lays out up to three elements, each assigned through its own property. Assigning a
 * property adds that element to Children and removes the one it replaces. Measuring gives NearSide
 * and DownSide unlimited space and gives CentralSide whatever remains. Arranging puts CentralSide
 * at the top right at its desired size, NearSide in the full-height strip to its left, and
 * DownSide below CentralSide across the same width.
 */
using System.Windows;
using System.Windows.Controls;

namespace Talritra.Control.View
{
    public class Tripartite : Panel
    {
        /// <summary>
        /// All three properties default to no element.
        /// </summary>
        public const UIElement DefaultSide = null;

        public static readonly DependencyProperty NearSideProperty;
        public static readonly DependencyProperty DownSideProperty;
        public static readonly DependencyProperty CentralSideProperty;
        /// <summary>
        /// Measuring the side elements against infinity makes them report their natural size.
        /// </summary>
        public static readonly Size InfinitySize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        /// <summary>
        /// A PropertyMetadata object can serve only one registration, so a new one is created for
        /// each property.
        /// </summary>
        static Tripartite()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(DefaultSide, OnSideChanged);

            NearSideProperty = DependencyProperty.Register(nameof(NearSide), typeof(UIElement), typeof(Tripartite), metadata);

            metadata = new FrameworkPropertyMetadata(DefaultSide, OnSideChanged);

            DownSideProperty = DependencyProperty.Register(nameof(DownSide), typeof(UIElement), typeof(Tripartite), metadata);

            metadata = new FrameworkPropertyMetadata(DefaultSide, OnSideChanged);

            CentralSideProperty = DependencyProperty.Register(nameof(CentralSide), typeof(UIElement), typeof(Tripartite), metadata);
        }

        public UIElement NearSide
        {
            get => (UIElement)this.GetValue(NearSideProperty);

            set => this.SetValue(NearSideProperty, value);
        }
        public UIElement DownSide
        {
            get => (UIElement)this.GetValue(DownSideProperty);

            set => this.SetValue(DownSideProperty, value);
        }
        public UIElement CentralSide
        {
            get => (UIElement)this.GetValue(CentralSideProperty);

            set => this.SetValue(CentralSideProperty, value);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            this.NearSide?.Measure(InfinitySize);
            this.DownSide?.Measure(InfinitySize);

            // Max keeps the central size from going negative when the sides are larger than the
            // space. For example, 800 by 600 available, with a NearSide 200 wide and a DownSide
            // 100 high, measures CentralSide against 600 by 500.
            Size centralSize = new Size(System.Math.Max(0, availableSize.Width - (this.NearSide?.DesiredSize.Width ?? 0)), System.Math.Max(0, availableSize.Height - (this.DownSide?.DesiredSize.Height ?? 0)));

            this.CentralSide?.Measure(centralSize);

            // Claims the whole available size whatever the children want; where the space is
            // unlimited it takes the sides' natural size instead.
            Size naturalSize = new Size((this.NearSide?.DesiredSize.Width ?? 0) + (this.CentralSide?.DesiredSize.Width ?? 0), System.Math.Max(this.NearSide?.DesiredSize.Height ?? 0, (this.CentralSide?.DesiredSize.Height ?? 0) + (this.DownSide?.DesiredSize.Height ?? 0)));

            // An infinite dimension falls back to the natural size, since a measure result cannot
            // be infinite.
            return new Size(double.IsInfinity(availableSize.Width) ? naturalSize.Width : availableSize.Width, double.IsInfinity(availableSize.Height) ? naturalSize.Height : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The layout is driven by CentralSide's desired size, not by what remains after the
            // sides.
            Size centralSize = this.CentralSide?.DesiredSize ?? new Size();
            
            Rect areaCentral = new Rect(new Point(finalSize.Width - centralSize.Width, 0), centralSize);
            
            Rect areaLeft = new Rect(new Point(0, 0), new Size(areaCentral.Left, finalSize.Height));
            
            // For example, with a final size of 800 by 600 and CentralSide wanting 500 by 400,
            // CentralSide sits at (300,0) at 500 by 400, NearSide fills (0,0) at 300 by 600, and
            // DownSide fills (300,400) at 500 by 200.
            Rect areaDown = new Rect(new Point(areaCentral.Left, areaCentral.Height), new Size(areaCentral.Width, finalSize.Height - areaCentral.Height));
            
            this.CentralSide?.Arrange(areaCentral);
            this.NearSide?.Arrange(areaLeft);
            this.DownSide?.Arrange(areaDown);

            return finalSize;
        }

        /// <summary>
        /// Keeping Children in step makes each side element part of the panel's visual tree. An
        /// element added straight to Children is never measured or arranged by this panel.
        /// </summary>
        private static void OnSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Tripartite panel)
            {
                UIElement child = e.OldValue as UIElement;

                if (child != null)
                    panel.Children.Remove(child);

                child = e.NewValue as UIElement;

                if (child != null)
                    panel.Children.Add(child);
            }
        }
    }
}
