/*
 * Hosts the trace report: the model setter rebinds the screen to a view model built from that
 * model, the Document property reaches the Report control's flow document, and a copy command puts
 * that report on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Brivavel.Most.Settings.TraceRoute
{
    public partial class View : UserControl
    {
        private Background.TraceRoute.Model model;

        public View()
        {
            InitializeComponent();
            CommandBindings.Add(new CommandBinding(Commands.CopyTraceRouteToClipboard, OnCopyToClipboard));
        }

        public Background.TraceRoute.Model Model
        {
            get => model;
            // Stores the model first, then binds the view model built from it.
            set => DataContext = Factory.ViewModel(model = value);
        }

        public FlowDocument Document
        {
            get => Report.Document;
            set => Report.Document = value;
        }

        /// <summary>
        /// Copies the report as plain text.
        /// </summary>
        private void OnCopyToClipboard(object sender, ExecutedRoutedEventArgs e)
        {
            Clipboard.SetText(new TextRange(Document.ContentStart, Document.ContentEnd).Text);
        }
    }
}
