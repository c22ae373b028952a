/*
 * Keyed item with an active flag and an event reporting changes as a bool.
 */
using System;

namespace Talritra.Control.Model
{
    public interface IImageItem
    {
        string Key { get; }
        bool IsActive { get; set; }

        event EventHandler<bool> IsActiveChanged;
    }
}
