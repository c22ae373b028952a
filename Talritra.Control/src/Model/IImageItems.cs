using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Talritra.Control.Model
{
    /// <summary>
    /// Items of which at most one is active; tells of changes to the items and to the active one.
    /// </summary>
    public interface IImageItems<T> : IEnumerable<T>, INotifyCollectionChanged where T : IImageItem
    {
        bool IsEmpty { get; }

        T Active { get; }

        event EventHandler<T> ActiveChanged;
    }
}
