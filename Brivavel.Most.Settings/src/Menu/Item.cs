using System;
using System.ComponentModel;
using System.Windows;

namespace Brivavel.Most.Settings.Menu
{
    /// <summary>
    /// One entry of the settings menu: its text key and the screen it opens.
    /// </summary>
    public class Item : INotifyPropertyChanged
    {
        private bool isActive;

        public Item(string key, Func<UIElement> view)
        {
            Key = key;
            View = view;
            Talritra.Application.Language.CurrentChanged += (sender, e) => OnPropertyChanged(nameof(Name));
        }

        public string Key { get; }

        /// <summary>
        /// Read when the item is chosen, so the screen set in its context last is shown.
        /// </summary>
        public Func<UIElement> View { get; }

        public string Name => Talritra.Resources.Message(Key);

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    OnPropertyChanged(nameof(IsActive));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
