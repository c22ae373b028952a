/*
 * A model item that carries a key and an active flag. It raises IsActiveChanged with the new value
 * only when the flag actually changes.
 */
using System;
using System.Xml.Serialization;

namespace Talritra.Control.Model
{
    public class ImageItem : IImageItem
    {
        private bool isActive;

        public ImageItem(string key, bool isActive = false)
        {
            this.Key = key;
            // No handler can be attached yet, so setting the initial flag here raises no event.
            this.IsActive = isActive;
        }

        /// <summary>
        /// Key and IsActive are both excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        public string Key { get; protected set; }

        [XmlIgnore]
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                // Assigning the value the item already has does nothing, so no event is raised for
                // it.
                if (isActive != value)
                {
                    isActive = value;
                    IsActiveChanged?.Invoke(this, value);
                }
            }
        }

        public event EventHandler<bool> IsActiveChanged;
    }
}
