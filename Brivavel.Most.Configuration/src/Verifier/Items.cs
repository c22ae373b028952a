/*
 * Applies the per-item checks in Verifier.Item to each element of an item list. Together the two
 * verifiers recurse over the tree: each method here loops over a list, and each Item method checks
 * one node and then calls back with that node's children. Every method returns true for a null or
 * empty list and returns false at the first element that fails, without checking later ones.
 */
using Brivavel.Most.Configuration.Model;

namespace Brivavel.Most.Configuration.Verifier
{
    public static class Items
    {
        public static class Paths
        {
            /// <summary>
            /// A list is empty only if every element's subtree is empty, so a single path anywhere
            /// below any element gives false.
            /// </summary>
            public static bool IsEmpty(Model.Items items)
            {
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (!Item.Paths.IsEmpty(item))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// True only when no element has a required name without paths anywhere in its subtree.
            /// </summary>
            public static bool IsStaffed(Model.Items items, System.Collections.Generic.HashSet<string> requiredNames)
            {
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (!Item.Paths.IsStaffed(item, requiredNames))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public static class Patches
        {
            /// <summary>
            /// Same shape as Paths.IsEmpty, over Patches.
            /// </summary>
            public static bool IsEmpty(Model.Items items)
            {
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (!Item.Patches.IsEmpty(item))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// True only when no element has a required name without patches anywhere in its
            /// subtree.
            /// </summary>
            public static bool IsStaffed(Model.Items items, System.Collections.Generic.HashSet<string> requiredNames)
            {
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (!Item.Patches.IsStaffed(item, requiredNames))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public static class Localization
        {
            public static class Preview
            {
                /// <summary>
                /// False as soon as any element's subtree holds a non-empty per-language Preview.
                /// </summary>
                public static bool IsEmpty(Model.Items items)
                {
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            if (!Item.Localization.Preview.IsEmpty(item))
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }

                /// <summary>
                /// A node with no children passes here, so the recursion ends with true once every
                /// node on the way down has satisfied its own check.
                /// </summary>
                public static bool IsStaffed(Model.Items items)
                {
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            if (!Item.Localization.Preview.IsStaffed(item))
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }
            }
        }
    }
}
