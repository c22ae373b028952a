/*
 * A collection of ImageItem wrappers that mirrors a model collection. Assigning Model detaches
 * from the old collection, disposes and clears the old wrappers, wraps each new item in order, and
 * only then subscribes to CollectionChanged and ActiveChanged. The base class applies later
 * changes one at a time. Active and ActiveChanged report the wrapper whose model is the model's
 * active item.
 */
using System;
using System.ComponentModel;
using Talritra.Control.Model;

namespace Talritra.Control.ViewModel
{
    public class ImageItems<T> : ObservableViewModel<T, IImageItem<T>>, IImageItems<T> 
        where T : IImageItem
    {
        private Model.IImageItems<T> model;

        public Model.IImageItems<T> Model
        {
            get
            {
                return model;
            }
            set
            {
                // The comparison is between interface references, so it is a reference check, and
                // assigning the same collection again does nothing.
                if(model != value)
                {
                    if (model != null)
                    {
                        model.CollectionChanged -= OnModelChanged;
                        model.ActiveChanged -= OnActiveChanged;
                    }

                    model = value;

                    // Cleared before rebuilding so wrappers of the old model never remain; they are
                    // disposed so the old items drop their handlers. Existing items are wrapped
                    // before subscribing to further changes.
                    foreach (IImageItem<T> item in this)
                        item.Dispose();
                    Clear();

                    if (model != null)
                    {
                        foreach (T item in model)
                        {
                            // Each wrapper is built through Generate and appended in the model's
                            // order.
                            Add(Generate(item));
                        }

                        model.CollectionChanged += OnModelChanged;
                        model.ActiveChanged += OnActiveChanged;
                    }

                    // The new model brings its own emptiness and active item.
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
                    // This is raised even when the new model is null, in which case Active is
                    // null.
                    ActiveChanged?.Invoke(this, Active);
                }
            }
        }
        public IImageItem<T> Active
        {
            get
            {
                // Active is null when there is no model or no active item. It is also null when no
                // wrapper holds that exact item.
                if (this.Model == null || this.Model.Active == null)
                    return null;

                return this.Find(this.Model.Active);
            }
        }

        public event EventHandler<IImageItem<T>> ActiveChanged;

        /// <summary>
        /// The model item is turned into its wrapper by reference lookup. With Model.ImageItems, an
        /// inserted active item raises CollectionChanged before ActiveChanged, so its wrapper
        /// already exists when this runs.
        /// </summary>
        private void OnActiveChanged(object sender, T e)
        {
            ActiveChanged?.Invoke(this, this.Find(e));
        }

        protected override IImageItem<T> Generate(T item)
        {
            return new ImageItem<T>(item);
        }
        /// <summary>
        /// A null wrapper maps to default, so Find can run over any element.
        /// </summary>
        protected override T GetModel(IImageItem<T> item)
        {
            return item == null ? default(T) : item.Model;
        }
    }
}
