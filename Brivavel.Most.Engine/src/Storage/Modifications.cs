/*
 * Empties a client's mods and res_mods folders, and its mod configuration folder only when the
 * caller allows it and the client's settings ask for it.
 */
namespace Brivavel.Most.Engine.Storage
{
  public static class Modifications
  {
    public static void CleanUpFolder(Brivavel.Most.Engine.Model.Client client, bool useSettingsParams = true) 
    {
      Talritra.Storage.Folder.Clear(client?.Extensions?.PathMods);
      Talritra.Storage.Folder.Clear(client?.Extensions?.PathResMods);
      // A missing client or missing settings counts as false, so configurations are then kept.
      bool useSettings = client?.Settings?.DeleteModConfigurationFilesOnInstall ?? false;
      if (useSettingsParams & useSettings)
      {
        Talritra.Storage.Folder.Clear(client?.Extensions?.PathModsConfigs);
      }
    }
  }
}
