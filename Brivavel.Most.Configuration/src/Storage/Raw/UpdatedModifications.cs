/*
 * Loads and saves the user's updated-mod record as JSON in a per-version folder of the cache.
 * Deserialize returns an empty record when the file is missing, unreadable or holds JSON null.
 * Serialize removes the old file and then writes a new one, logging a failed write instead of
 * throwing.
 */
using System;
using Brivavel.Most.Configuration.Model.UpdatedModifications;
using Talritra.Factory;
using Newtonsoft.Json;

namespace Brivavel.Most.Configuration.Storage.Raw
{
    public static class UpdatedModifications
    {
        public const string FileName = "updatedModifications.json";
        public static JsonSerializer Serializer = new JsonSerializer();

        public static UpdatedModsUserInfo Deserialize(string version)
        {
            UpdatedModsUserInfo model = new UpdatedModsUserInfo();
            // The file sits under the cache path in a folder named by version, in
            // updatedModifications.json.
            string path = Path.Combine(Storage.Cache.Path, version, FileName);            
            if (Storage.Cache.File.Exists(path))
            {
                try
                {

                    Talritra.Logger.Log($"Load '{path}'");
                    string updatedModificationsStr = System.IO.File.ReadAllText(path);
                    // JSON null deserializes to null, which is replaced by an empty record.
                    return JsonConvert.DeserializeObject<UpdatedModsUserInfo>(updatedModificationsStr) ?? new UpdatedModsUserInfo();
                }
                catch (Exception e)
                {
                    // Errors are logged, and the method falls through to the empty record created
                    // above.
                    Talritra.Logger.Log(new LoadFailed(e));
                }
            }

            return model;
        }

        public static void Serialize(UpdatedModsUserInfo updatedModifications)
        {
                // The record's own Version chooses the folder, so it should be set before saving.
                string path = Path.Combine(Storage.Cache.Path, updatedModifications.Version, FileName);
                // The old file is removed before writing, so a failed write leaves no file, and
                // the next Deserialize gives an empty record.
                Storage.Cache.File.Remove(path);
                try
                {
                    Talritra.Logger.Log($"Save '{path}'");
                    string updatedModificationsStr =  JsonConvert.SerializeObject(updatedModifications);
                    System.IO.File.WriteAllText(path, updatedModificationsStr);
                }
                catch (Exception e)
                {
                    Talritra.Logger.Log("Store updatedModifications is failed", e);
                }
        }
    }
}
