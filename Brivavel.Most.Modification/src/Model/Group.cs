/*
 * A modification group is an image item built from a key and an active flag. Group names are
 * available both as string constants and as a Type enum. The UInterface constant holds "UI",
 * matching the enum member UI, and the enum orders its members differently from the constants.
 */
using Talritra.Control.Model;
using System;

namespace Brivavel.Most.Modification.Model
{
    public class Group : ImageItem
    {
        public static class Names
        {
            public const String Crosshair = "Crosshair";
            public const String HudLib = "HudLib";
            public const String ShipIcons = "ShipIcons";
            public const String ShipShell = "ShipShell";
            public const String Other = "Other";

            public const String Port = "Port";
            public const String UInterface = "UI";
            public const String Sound = "Sound";
        }

        public enum Type
        {
            Crosshair,
            HudLib,
            ShipIcons,
            ShipShell,
            UI,
            Port,
            Sound,
            Other,
        }

        public Group(String key, Boolean isActive = false) : base(key, isActive)
        { }
    }
}
