/*
 * Contract for a view exposing a settable root UIElement named Context.
 */
using System.Windows;

namespace Talritra.Control
{
    public interface IView
    {
        UIElement Context { get; set; }
    }
}
