/*
 * An abstract collection of view models that follows a model collection's change notifications.
 * Subclasses supply Generate to wrap a model item and GetModel to unwrap a view model. Removals
 * and lookups match model items by reference. IsEmpty is announced after every handled change.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Talritra.Control.ViewModel
{
    public abstract class ObservableViewModel<M, VM> : ObservableCollection<VM>
    {
        protected abstract VM Generate(M item);
        protected abstract M GetModel(VM item);

        public bool IsEmpty => this.Count == 0;

        protected virtual void OnModelChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    // A Reset only clears the wrappers and does not rebuild from the source. This
                    // matches a source that was cleared.
                    this.Clear();
                    break;
                case NotifyCollectionChangedAction.Add:
                    // The new wrappers go in at consecutive positions. For example, two items
                    // added at index 3 are inserted at 3 and 4.
                    Add(e.NewStartingIndex, e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    Remove(e.OldItems);
                    break;
                // A move or a replacement is handled as a removal followed by an insert at the new
                // index.
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Replace:
                    // On a Move, the same model objects appear in both lists, so the old wrapper
                    // is dropped and a new one is generated at the new index.
                    Remove(e.OldItems);
                    Add(e.NewStartingIndex, e.NewItems);
                    break;
            }

            // This is raised even when the count did not change, for example after a Replace.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
        }
        protected void Add(int index, IEnumerable items)
        {
            // Each element is cast to M, so every new item must be a model item.
            foreach (M item in items)
            {
                this.Insert(index++, Generate(item));
            }
        }
        protected void Remove(IEnumerable items)
        {
            foreach (M model in items)
            {
                // A model without a wrapper yields default from Find, so nothing is removed unless
                // a default element is present.
                this.Remove(Find(model));
            }
        }

        protected VM Find(M model)
        {
            // Matching is by reference, so distinct but equal model objects are not confused, and
            // the first match wins.
            return this.Where(item => ReferenceEquals(GetModel(item), model)).FirstOrDefault();
        }
        protected int IndexOf(M model)
        {
            // This gives -1 when no wrapper holds the model.
            return base.IndexOf(Find(model));
        }
    }
}
