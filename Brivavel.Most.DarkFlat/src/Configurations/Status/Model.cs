/*
 * Extends the background configuration status with a first-start flag that notifies listeners when
 * it changes.
 */
using System;

namespace Brivavel.Most.DarkFlat.Configurations.Status
{
    public class Model : Brivavel.Most.Background.Configurations.Model
    {
        #region Fields

        private bool isFirstStart;

        #endregion

        #region Properties

        /// <summary>
        /// Первый запуск?
        /// </summary>
        public bool IsFirstStart
        {
            get => isFirstStart;
            set
            {
                // The event fires only on a real change and carries the new value, so setting the
                // same value twice raises it once.
                if (isFirstStart != value)
                {
                    isFirstStart = value;
                    IsFirstStartChanged?.Invoke(this, value);
                }
            }
        }

        public event EventHandler<bool>? IsFirstStartChanged;

        #endregion
    }
}
