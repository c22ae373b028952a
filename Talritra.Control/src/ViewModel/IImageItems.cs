/*
 * Change-notifying collection view-model that reports whether it is empty and which item is
 * active, raising ActiveChanged with an item.
 */
using System;
using System.ComponentModel;

namespace Talritra.Control.ViewModel
{
    public interface IImageItems<T> : INotifyPropertyChanged where T : Control.Model.IImageItem
    {
        bool IsEmpty { get; }

        Talritra.Control.ViewModel.IImageItem<T> Active { get; }

        event EventHandler<IImageItem<T>> ActiveChanged;
    }
}
