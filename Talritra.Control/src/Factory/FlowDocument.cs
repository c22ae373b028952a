/*
 * Extracts the plain text of a WPF FlowDocument. It saves the document's full content range as
 * DataFormats.Text into a memory stream and reads the text back. A null document gives an empty
 * string.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace Talritra.Control.Factory
{
    public static class FlowDocument
    {
        public static string Generate(System.Windows.Documents.FlowDocument flowDocument)
        {
            string result = string.Empty;

            if (flowDocument != null)
            {
                TextRange textRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    textRange.Save(memoryStream, DataFormats.Text); //Variants: DataFormats.Text or DataFormats.Xaml
                    // Saving leaves the stream positioned after the written text. Without this
                    // rewind, the reader would start at the end and return nothing.
                    memoryStream.Position = 0;
                    result = new StreamReader(memoryStream).ReadToEnd();
                }
            }

            return result;
        }
    }
}
