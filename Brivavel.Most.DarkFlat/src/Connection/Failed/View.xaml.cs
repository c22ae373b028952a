/*
 * A user control with a bindable Command dependency property. The static constructor registers it
 * under the name "Command" with a null default, and the Command CLR property reads and writes that
 * registered value.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Brivavel.Most.DarkFlat.Connection.Failed
{
    public partial class View : UserControl
    {
        public static readonly DependencyProperty CommandProperty;
        /// <summary>
        /// Null default, so the control has no command until one is bound.
        /// </summary>
        public const ICommand DefaultCommand = null;

        static View()
        {
            CommandProperty = DependencyProperty.Register(
                "Command",
                typeof(ICommand),
                typeof(View),
                new FrameworkPropertyMetadata(DefaultCommand)
            );
        }

        public View()
        {
            InitializeComponent();
        }

        public ICommand Command
        {
            // Reads as null until a command is bound or set.
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }

}
