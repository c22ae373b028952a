/*
 * A set of modifications, unique by Modification equality, that also carries a timestamp, the
 * saved and disk file lists for both folders, and change notification. Its hash and names hash are
 * computed once and cached. NotifyContainerChanged is the only place the caches are dropped, so
 * code that adds or removes members must call it before relying on Equals, Match or MatchNames.
 * Suspend, Resume and the ContainerChanged event pass straight through to a private notifier.
 */
using Brivavel.Model;
using Talritra.Application;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivavel.Most.Modification.Model
{
    public class Modifications : HashSet<Modification>, ICloneable, INotifyContainerChanged
    {
        #region Fields
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
        private ContainerChangedNotifier containerChangedNotifier = new ContainerChangedNotifier();
        /// <summary>
        /// Null means the value has not been computed since the last notification.
        /// </summary>
        private Int32? hashCode;
        private Int32? namesHashCode;
        #endregion
        #region Methods
        /// <summary>
        /// The copy starts with empty caches and its own notifier with no subscribers. Each member
        /// and file list is cloned, so changing the copy leaves this set alone. Files must not be
        /// null.
        /// </summary>
        public virtual Object Clone()
        {
            var m = new Modifications()
            {
                Timestamp = this.Timestamp,
                Files = (FileCollection)this.Files.Clone()
            };
            foreach (var r in this)
            {
                m.Add((Modification)r.Clone());
            }
            return m;
        }

        public FileCollection Files { get; set; }
        #endregion

        #region INotifyContainerChanged implementation
        public void Suspend()
        {
            this.containerChangedNotifier.Suspend();
        }
        public void Resume()
        {
            this.containerChangedNotifier.Resume();
        }
        public void NotifyContainerChanged()
        {
            this.hashCode = this.namesHashCode = null;
            this.containerChangedNotifier.NotifyContainerChanged();
        }
        public event NotifyContainerChangedEventHandler? ContainerChanged
        {
            add { this.containerChangedNotifier.ContainerChanged += value; }
            remove { this.containerChangedNotifier.ContainerChanged -= value; }
        }
        #endregion
        /// <summary>
        /// Builds a new set on each read, so later changes to this set do not affect a snapshot
        /// already taken.
        /// </summary>
        public HashSet<String> Names
        {
            get
            {
                return new HashSet<String>(this.Select(item => item.Name));
            }
        }
        public void Reset()
        {
            // Empties the set, resets all four file lists and restamps it with the current time.
            // The notification clears the cached hashes so they are recomputed for the empty set.
            this.Suspend();
            this.Timestamp = DateTime.UtcNow;
            this.Clear();
            this.Files.Reset();
            this.NotifyContainerChanged();
            this.Resume();
        }
        public Boolean IsEmpty
        {
            get
            {
                return Count == 0;
            }
        }
        /// <summary>
        /// A match is equality: see Equals.
        /// </summary>
        public Boolean Match(Modifications modifications)
        {
            if (modifications == null)
            {
                return false;
            }
            return this.Equals(modifications);
        }
        /// <summary>
        /// Compares only the XOR of the name hashes. Equal name sets always match, but unequal ones
        /// can produce the same value.
        /// </summary>
        public Boolean MatchNames(Modifications modifications)
        {
            if (modifications == null)
            {
                return false;
            }
            return this.GetNamesHashCode() == modifications.GetNamesHashCode();
        }
        /// <summary>
        /// The cached hashes are compared first; sets with equal hashes are equal only when their
        /// members are equal too.
        /// </summary>
        public override Boolean Equals(Object? obj)
        {
            if (obj is Modifications otherModifications)
            {
                return this.GetHashCode() == otherModifications.GetHashCode() && this.SetEquals(otherModifications);
            }
            return false;
        }
        /// <summary>
        /// An empty set hashes to Int32.MaxValue. XOR makes the result independent of the order in
        /// which members are visited.
        /// </summary>
        public override Int32 GetHashCode()
        {
            if (!this.hashCode.HasValue)
            {
                var h = Int32.MaxValue;
                foreach (var mod in this)
                {
                    h = h ^ mod.GetHashCode();
                }
                this.hashCode = h;
            }
            return this.hashCode.Value;
        }
        public Int32 GetNamesHashCode()
        {
            if (!this.namesHashCode.HasValue)
            {
                var h = Int32.MaxValue;
                foreach (var mod in this)
                {
                    h = h ^ mod.GetNameHashCode();
                }
                this.namesHashCode = h;
            }
            return this.namesHashCode.Value;
        }

        /// <summary>
        /// When the storage Deserialize loads the set, the expected lists come from the saved file
        /// and the actual lists from the folder paths. Clone keeps null lists null, while Reset
        /// requires all four lists to be set.
        /// </summary>
        public class FileCollection : ICloneable
        {
            public virtual Object Clone()
            {
                return new FileCollection()
                {
                    ResModsExpected = (Files)this.ResModsExpected?.Clone(),
                    ResModsActual = (Files)this.ResModsActual?.Clone(),
                    ModsActual = (Files)this.ModsActual?.Clone(),
                    ModsExpected = (Files)this.ModsExpected?.Clone()
                };
            }
            public Files ResModsExpected { get; set; }
            public Files ResModsActual { get; set; }
            public Files ModsExpected { get; set; }
            public Files ModsActual { get; set; }
            public void Reset()
            {
                ResModsExpected.Reset();
                ResModsActual.Reset();
                ModsExpected.Reset();
                ModsActual.Reset();
            }
        }
    }
}
