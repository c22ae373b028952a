/*
 * Checks an item's subtree for paths, patches and localization previews. Recursion into children
 * goes through the Items verifier, which calls back here for each child. IsEmpty answers whether
 * nothing in the subtree has the thing. IsStaffed answers whether no item that must have it lacks
 * it. A null item counts as empty everywhere, and as staffed for paths and patches but not for
 * previews.
 */
using Brivavel.Most.Configuration.Model;

using Items_Paths = Brivavel.Most.Configuration.Verifier.Items.Paths;

namespace Brivavel.Most.Configuration.Verifier
{
    public static class Item
    {
        public static class Paths
        {
            public static bool IsEmpty(Model.Item item)
            {
                // A path on this item returns false at once; otherwise the children decide, and a
                // null child list counts as empty.
                if (item != null && item.Paths.Count > 0)
                {
                    return false;
                }

                return Items_Paths.IsEmpty(item?.Items);
            }

            /// <summary>
            /// An item fails only when its name is in requiredNames and it has no paths. For
            /// example, with required {A}, an item A with no paths gives false even if its children
            /// have paths. Items that pass go on to check their children.
            /// </summary>
            public static bool IsStaffed(Model.Item item, System.Collections.Generic.HashSet<string> requiredNames)
            {
                if (item != null && requiredNames.Contains(item.Name) && item.Paths.Count == 0)
                {
                    return false;
                }

                return Items_Paths.IsStaffed(item?.Items, requiredNames);
            }
        }

        public static class Patches
        {
            public static bool IsEmpty(Model.Item item)
            {
                if (item != null && item.Patches.Count > 0)
                {
                    return false;
                }

                return Items.Patches.IsEmpty(item?.Items);
            }

            public static bool IsStaffed(Model.Item item, System.Collections.Generic.HashSet<string> requiredNames)
            {
                // Same rule as for paths, applied to Patches.
                if (item != null && requiredNames.Contains(item.Name) && item.Patches.Count == 0)
                {
                    return false;
                }

                return Items.Patches.IsStaffed(item?.Items, requiredNames);
            }
        }

        public static class Localization
        {
            public static class Preview
            {
                /// <summary>
                /// Returns false as soon as any language entry has a non-empty Preview. The
                /// item-level Preview is not consulted here.
                /// </summary>
                public static bool IsEmpty(Model.Item item)
                {
                    if (item != null && item.Localization != null)
                    {
                        foreach (var localization in item.Localization.Values)
                        {
                            if (!string.IsNullOrEmpty(localization.Preview))
                            {
                                return false;
                            }
                        }
                    }

                    return Items.Localization.Preview.IsEmpty(item?.Items);
                }

                /// <summary>
                /// The item needs a non-empty localization set, and each language needs its own
                /// Preview unless the item-level Preview is non-null, which covers them all. Only
                /// null is tested at item level, so an empty string still counts there. For
                /// example, with the item Preview null, English with a preview and German without
                /// gives false.
                /// </summary>
                public static bool IsStaffed(Model.Item item)
                {
                    if (item == null)
                    {
                        return false;
                    }

                    if (item.Localization == null)
                    {
                        return false;
                    }

                    if (item.Localization.Count == 0)
                    {
                        return false;
                    }

                    var previewExists = item.Localization.Preview != null;

                    foreach (var localization in item.Localization.Values)
                    {
                        if (string.IsNullOrEmpty(localization.Preview) && !previewExists)
                        {
                            return false;
                        }
                    }
                    
                    // Every child must pass the same rule, while a null child list passes.
                    return Items.Localization.Preview.IsStaffed(item.Items);
                }
            }
        }
    }
}
