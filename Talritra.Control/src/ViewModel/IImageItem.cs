/*
 * Disposable, change-notifying view-model over a model image item, with its own Key and IsActive
 * and a public OnPropertyChanged trigger.
 */
using Talritra.Control.Model;
using System;
using System.ComponentModel;

namespace Talritra.Control.ViewModel
{
    public interface IImageItem<T> : IDisposable, INotifyPropertyChanged where T : Model.IImageItem
    {
        T Model { get; }
        string Key { get; }

        bool IsActive { get; set; }

        void OnPropertyChanged(string name);
    }
}
