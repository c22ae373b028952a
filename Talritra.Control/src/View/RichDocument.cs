/*
 * A RichTextBox with a bindable DynamicDocument property. Whenever that property changes, the
 * displayed Document is replaced with a fresh FlowDocument copied from the new value. WPF lets a
 * FlowDocument belong to only one RichTextBox at a time, and copying means the bound document
 * itself is never hosted here. Any value that is not a FlowDocument, null included, shows an empty
 * document.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Talritra.Control.View
{
    public class RichDocument : RichTextBox
    {
        public static readonly DependencyProperty DynamicDocumentProperty;
        /// <summary>
        /// The object is captured into the metadata when the property is registered, so reassigning
        /// this field later does not change the default.
        /// </summary>
        public static object DefaultDynamicDocument = null;

        static RichDocument()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(DefaultDynamicDocument, OnPropertyChangedCallback);

            DynamicDocumentProperty = DependencyProperty.Register(nameof(DynamicDocument), typeof(object), typeof(RichDocument), metadata);
        }

        public object DynamicDocument
        {
            get
            {
                return GetValue(DynamicDocumentProperty);
            }
            set
            {
                SetValue(DynamicDocumentProperty, value);
            }
        }

        private static void OnPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RichDocument instance)
            {
                // The Document is replaced on every change, so edits made in the box are not
                // written back to the bound document.
                instance.Document = RichDocument.Copy(e.NewValue);
            }
        }
        private static FlowDocument Copy(object value)
        {
            // The copy starts empty and stays empty unless the value is a FlowDocument.
            FlowDocument copy = new FlowDocument();

            if (value is FlowDocument source)
            {
                TextRange sourceRange = new TextRange(source.ContentStart, source.ContentEnd);
                using (MemoryStream stream = new MemoryStream())
                {
                    XamlWriter.Save(sourceRange, stream);
                    // Loading later starts from this recorded position, so only the XamlPackage
                    // bytes written next are read back.
                    long packageStart = stream.Position;
                    // The XamlPackage format carries the content together with its formatting and
                    // embedded images.
                    sourceRange.Save(stream, DataFormats.XamlPackage);
                    stream.Position = packageStart;
                    TextRange destinationRange = new TextRange(copy.ContentStart, copy.ContentEnd);
                    // The destination range spans the whole empty copy, so loading fills the copy
                    // with the source content.
                    destinationRange.Load(stream, DataFormats.XamlPackage);
                }
            }


            return copy;
        }
    }
}
