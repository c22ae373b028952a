// Stand-in for Wpf.Ui.Controls.SymbolIcon of WPF-UI: shows its symbol as a Unicode glyph of the
// Segoe UI Symbol font instead of the Fluent icon font.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Wpf.Ui.Controls
{
    public class SymbolIcon : TextBlock
    {
        private static readonly Dictionary<SymbolRegular, string> Glyphs = new Dictionary<SymbolRegular, string>
        {
            { SymbolRegular.Play12, "\u25B6" },
            { SymbolRegular.Pause12, "\u23F8" },
            { SymbolRegular.Speaker012, "\uD83D\uDD08" },
            { SymbolRegular.Speaker112, "\uD83D\uDD09" },
            { SymbolRegular.Speaker212, "\uD83D\uDD0A" },
            { SymbolRegular.Link24, "\uD83D\uDD17" }
        };

        /// <summary>
        /// A symbol missing from this table shows no text here, while WPF-UI draws every symbol
        /// from its Fluent icon font.
        /// </summary>
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register(
            nameof(Symbol), typeof(SymbolRegular), typeof(SymbolIcon),
            new PropertyMetadata(SymbolRegular.Empty, (d, e) => ((SymbolIcon)d).Text =
                Glyphs.TryGetValue((SymbolRegular)e.NewValue, out string glyph) ? glyph : string.Empty));

        public SymbolIcon()
        {
            FontFamily = new FontFamily("Segoe UI Symbol");
        }

        public SymbolRegular Symbol
        {
            get => (SymbolRegular)GetValue(SymbolProperty);
            set => SetValue(SymbolProperty, value);
        }
    }
}
