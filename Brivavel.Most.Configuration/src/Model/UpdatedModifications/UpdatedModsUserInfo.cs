/*
 * Per-user record of which mods were new or updated for a version, stored as JSON. Opt-in
 * serialization writes only the [JsonProperty] members, so the computed count and IsEmpty are not
 * saved. AddModifications replaces UpdatedModifications but adds to UnseenUpdatedModifications,
 * and Reset clears everything. Names are unique in each dictionary: a repeated name is logged and
 * its first state is kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Talritra.Factory;
using Newtonsoft.Json;

namespace Brivavel.Most.Configuration.Model.UpdatedModifications
{
    [JsonObject(MemberSerialization.OptIn)]
    public class UpdatedModsUserInfo
    {
        /// <summary>
        /// HasFlag lets one entry count once even if its state combines New and Updated.
        /// </summary>
        public int UpdatedModificationsCount => 
                    this.UpdatedModifications.Values.Where(
                           val => val.HasFlag(UpdatedModificationState.New) || val.HasFlag(UpdatedModificationState.Updated))
                       .Count();

        [JsonProperty]
        public Dictionary<string, UpdatedModificationState> UnseenUpdatedModifications { get; set; } = new Dictionary<string, UpdatedModificationState>();
        [JsonProperty]
        public Dictionary<string, UpdatedModificationState> UpdatedModifications { get; set; } = new Dictionary<string, UpdatedModificationState>();
        [JsonProperty]
        public string Version { get; set; } = string.Empty;
        [JsonProperty]
        public string DateTime { get; set; } = string.Empty;

        /// <summary>
        /// Only the unseen entries and Version are checked; UpdatedModifications and DateTime are
        /// ignored.
        /// </summary>
        public bool IsEmpty => this.UnseenUpdatedModifications.Count == 0 && string.IsNullOrEmpty(this.Version);

        private void AddModification(string modName, UpdatedModificationState state)
        {
            AddItemTo(nameof(this.UnseenUpdatedModifications), this.UnseenUpdatedModifications, modName, state);
            AddItemTo(nameof(this.UpdatedModifications), this.UpdatedModifications, modName, state);
        }

        public void AddModifications(IEnumerable<UpdatedModification> updatedModifications)
        {
            // Only the current list is cleared. Unseen entries from earlier calls stay until
            // Reset, and an already unseen name keeps its first state.
            this.UpdatedModifications.Clear();
            foreach (UpdatedModification modification in updatedModifications)
            {
                AddModification(modification.Name, modification.State);
            }
        }

        public void Reset()
        {
            this.UnseenUpdatedModifications.Clear();
            this.UpdatedModifications.Clear();
            this.Version = string.Empty;
            this.DateTime = string.Empty;
        }

        /// <summary>
        /// Общий метод добавления в словать{0}.
        /// Логирует, если такой мод уже в списке.
        /// </summary>
        /// <param name="dictName">Имя словаря, в который добавляется элемент</param>
        /// <param name="dict">Словарь, в который добавляется элемент</param>
        /// <param name="modName">Имя мода</param>
        /// <param name="state">Статус мода</param>
        private void AddItemTo(string dictName, Dictionary<string, UpdatedModificationState> dict, string modName, UpdatedModificationState state)
        {
            // Dictionary keys cannot be null, so modName must be non-null here.
            if (dict.ContainsKey(modName))
            {
                Talritra.Logger.Log(dictName + " уже содержит мод " + modName);
            }
            else
            {
                dict.Add(modName, state);
                Talritra.Logger.Log($"Мод {modName} добавлен в список обновленных");
            }
        }
    }
}
