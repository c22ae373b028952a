/*
 * View model for one menu item, exposing its localized name, active flag and separator visibility
 * for binding. It listens to the item model's IsActiveChanged and to the language change event,
 * and turns both into PropertyChanged notifications.
 */
using Talritra;
using Talritra.Application;
using Talritra.Application.Model;
using System;
using System.ComponentModel;
using System.Windows;
using Language = Talritra.Application.Language;

namespace Brivavel.Most.DarkFlat.Menu.Item
{
    public class ViewModel
        : IDisposable, INotifyPropertyChanged
    {
        private Model model;

        /// <summary>
        /// Clearing Model unsubscribes both handlers; this releases the object from the static
        /// language event, which would otherwise keep a reference to it.
        /// </summary>
        public void Dispose()
        {
            Model = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Model Model
        {
            get => model;
            set
            {
                if (model != value)
                {
                    // The old model is unsubscribed before the new one is subscribed, so this view
                    // model attaches its handlers at most once, and only while a model is set.
                    Unsubscribe(model);
                    model = value;
                    Subscribe(model);
                }
            }
        }

        private void Subscribe(Model model)
        {
            // With no model, neither event is subscribed, so Name and IsActive raise no
            // notifications.
            if (model != null)
            {
                Language.CurrentChanged += OnLanguageChanged;
                model.IsActiveChanged += OnIsActiveChanged;
            }
        }

        private void Unsubscribe(Model model)
        {
            if (model != null)
            {
                model.IsActiveChanged -= OnIsActiveChanged;
                Language.CurrentChanged -= OnLanguageChanged;
            }
        }

        /// <summary>
        /// The name is looked up on each read, so a language change needs only the PropertyChanged
        /// raised in OnLanguageChanged.
        /// </summary>
        public String Name => Resources.Message(model?.Name);

        public Boolean IsActive
        {
            get => model?.IsActive ?? false;
            set
            {
                // Without a model the value is dropped. With a model, the notification comes back
                // through the model's IsActiveChanged and not from this setter.
                if (model != null)
                {
                    model.IsActive = value;
                }
            }
        }

        /// <summary>
        /// Public field: writing it directly skips the PropertyChanged that SeparatorVisibility
        /// raises.
        /// </summary>
        public Visibility separatorVisibility = Visibility.Hidden;
        
        public Visibility SeparatorVisibility
        {
            get => separatorVisibility;
            set
            {
                if (separatorVisibility != value)
                {
                    separatorVisibility = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SeparatorVisibility)));
                }
            }
        }

        private void OnIsActiveChanged(object sender, Boolean e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsActive)));
        }

        private void OnLanguageChanged(object sender, Talritra.Application.Model.Language e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
        }
    }
}
