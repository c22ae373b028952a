/*
 * Holds fixed group names and gathers them into one set for checking whether a name is one of
 * them.
 */
namespace Brivavel.Most.Configuration.Model
{
  /// <summary>
  /// Represents hardcoded group names that have a special handling.
  /// </summary>
  public static class Group
  {
    public const string Crosshair = "Crosshair";
    public const string ShipIcons = "ShipIcons";
    public const string ShipShell = "ShipShell";
    public const string Other = "Other";
    public const string Port = "Port";
    public const string UInterface = "UI";
    public const string Sound = "Sound";

    /// <summary>
    /// Lookup is case-sensitive with the default comparer, and each new constant above must be
    /// added here too.
    /// </summary>
    public static readonly System.Collections.Generic.HashSet<string> Names = new System.Collections.Generic.HashSet<string>()
    {
      Crosshair,
      ShipIcons,
      ShipShell,
      Other,
      Port,
      UInterface,
      Sound,
    };
  }
}
