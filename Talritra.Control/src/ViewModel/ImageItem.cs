/*
 * A view-model wrapper around one model item that exposes the item's Key and IsActive to bindings.
 * The model's IsActiveChanged is forwarded as a PropertyChanged for IsActive. The Model setter
 * moves that subscription from the old model to the new one, and Dispose sets Model to default so
 * the model no longer holds this wrapper's handler.
 */
using System.ComponentModel;
using Talritra.Control.Model;

namespace Talritra.Control.ViewModel
{
    public class ImageItem<T> : IImageItem<T>
        where T : IImageItem
    {
        /// <summary>
        /// This name is raised when the model's flag changes and must match the IsActive property
        /// below.
        /// </summary>
        public const string IsActivePropertyName = "IsActive";
        protected T model;

        public ImageItem(T model)
        {
            this.Model = model;
        }

        public virtual void Dispose()
        {
            this.Model = default(T);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public T Model
        {
            get
            {
                return model;
            }
            set
            {
                // References are compared, so assigning the current model again raises nothing and
                // does not subscribe twice.
                if (!ReferenceEquals(model, value))
                {
                    if (model != null)
                    {
                        model.IsActiveChanged -= OnIsActiveChanged;
                    }

                    model = value;

                    if (model != null)
                    {
                        model.IsActiveChanged += OnIsActiveChanged;
                    }

                    // Only Model is announced here. Bindings to Key or IsActive are not told about
                    // the swap.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Model)));
                }
            }
        }
        public string Key
        {
            get
            {
                // Key is null while no model is set.
                return model?.Key;
            }
        }
        public bool IsActive
        {
            get
            {
                // IsActive reads false without a model, and the setter is then ignored.
                return model?.IsActive ?? false;
            }
            set
            {
                if (model != null)
                    model.IsActive = value;
            }
        }


        /// <summary>
        /// The event arguments are not used. Bindings re-read IsActive, which comes from the model.
        /// </summary>
        private void OnIsActiveChanged(object sender, bool isActive)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(IsActivePropertyName));
        }
    }

}
