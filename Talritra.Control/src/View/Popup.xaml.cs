/*
 * A UserControl that slides open and shut by animating its Width. It starts at zero width. Each
 * change of IsDeployed starts a DoubleAnimation from the current width, running to Length when
 * deployed and to 0 otherwise, over Duration. Its remaining handlers only write event details to
 * the console.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;

namespace Talritra.Control.View
{
    /// <summary>
    /// Interaction logic for Popup.xaml
    /// </summary>
    public partial class Popup : UserControl
    {

        /// <summary>
        /// Deployment starts off. Every change of the property runs OnIsDeployedChanged.
        /// </summary>
        public const bool DefaultIsDeployed = false;
        public static readonly DependencyProperty IsDeployedProperty =
            DependencyProperty.Register(nameof(IsDeployed), typeof(bool), typeof(Popup), new FrameworkPropertyMetadata(DefaultIsDeployed, OnIsDeployedChanged));

        /// <summary>
        /// This is the width reached when deployed. Changing it has no callback, so it only takes
        /// effect on the next deploy.
        /// </summary>
        public const double DefaultLength = 100;
        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.Register(nameof(Length), typeof(double), typeof(Popup), new FrameworkPropertyMetadata(DefaultLength));

        /// <summary>
        /// TimeSpan is a value type, so this value is copied into the metadata when the property is
        /// registered. Assigning the field afterwards does not change the registered default.
        /// </summary>
        public static TimeSpan DefaultDuration = TimeSpan.FromSeconds(.15);
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register(nameof(Duration), typeof(TimeSpan), typeof(Popup), new FrameworkPropertyMetadata(DefaultDuration));

        public Popup()
        {
            InitializeComponent();

            // The control starts at zero width, which matches the default IsDeployed of false.
            Width = 0;
        }

        public bool IsDeployed
        {
            get => (bool)GetValue(IsDeployedProperty);
            set => SetValue(IsDeployedProperty, value);
        }
        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }
        public TimeSpan Duration
        {
            get => (TimeSpan)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        private static void OnIsDeployedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Popup control)
            {
                // From is read from the current, possibly mid-animation, width, so a toggle
                // reverses from where the control is instead of jumping. For example, retracting
                // at width 60 with the default duration animates 60 to 0 over 0.15 s.
                // DoubleAnimation holds its end value once finished, so Width stays at the target.
                if (control.IsDeployed)
                    control.BeginAnimation(WidthProperty, new DoubleAnimation() { From = control.Width, To = control.Length, Duration = control.Duration });
                else
                    control.BeginAnimation(WidthProperty, new DoubleAnimation() { From = control.Width, To = 0, Duration = control.Duration });
            }
        }

        /// <summary>
        /// The event handlers below only print their arguments or the new value to the console and
        /// change no state.
        /// </summary>
        private void UserControl_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Console.WriteLine(e.NewValue);
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(e);
        }

        private void UserControl_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Console.WriteLine("LostMouseCapture: " + e);
        }

        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("PreviewMouseDown: " + e);
        }
    }
}
