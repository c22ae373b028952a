/*
 * Applies a parsed patch to a loaded XML document, changing its tree in place. Engine.Patch
 * resolves each top-level XElement entry to one node of the document by XPath and passes it to
 * Element.Patch. Element.Patch recurses into nested XElement entries relative to the current
 * match, adds or removes child nodes, and sends XAttribute blocks to Attribute.Patch. Any unknown
 * command name, missing required attribute or ambiguous XPath throws and stops the run. Changes
 * made before that point stay in the tree.
 */
using System.Linq;
using System.Xml.Linq;
using Talritra;
using Brivavel.Most.Patch.Model;

namespace Brivavel.Most.Patch
{
    public static class Engine
    {
        /// <summary>
        /// Attribute names and Position values read from patch elements. Switch comparisons on them
        /// are case-sensitive, so Position="first" falls through to the default append.
        /// </summary>
        public const string PositionName = "Position";
        public const string FirstName = "First";
        public const string BeforeName = "Before";
        public const string AfterName = "After";
        public const string ValueName = "Value";
        public const string FromName = "From";
        public const string ToName = "To";
        public const string UniqueName = "Unique";
        public const string IfExistName = "IfExist";

        public static void Patch(Model.Document document, Model.Patch patch)
        {
            foreach (XElement patchElement in patch.Elements)
            {
                // Every top-level XElement resolves its XPath from the document root; only nested
                // XElements are relative to their parent match.
                // Null here means IfExist skipped the target, and Element.Patch then does nothing.
                XElement sourceElement = patch[document.Original, patchElement];
                Element.Patch(patch, sourceElement, patchElement);
            }
        }

        public static class Attribute
        {
            public static void Patch(Model.Patch patch, XElement sourceElement, XElement patchElements)
            {
                foreach (XElement patchElement in patchElements.Elements())
                {
                    // XCommand throws on names outside its set. XElement and XAttribute pass that
                    // check but match no case here, so they are skipped.
                    switch (patch.XCommand(patchElement))
                    {
                        case Model.Patch.AddName:
                            Add(patch, sourceElement, patchElement);
                            break;
                        case Model.Patch.RemoveName:
                            Remove(patch, sourceElement, patchElement);
                            break;
                        case Model.Patch.ReplaceName:
                            Replace(patch, sourceElement, patchElement);
                            break;
                    }
                }
            }

            private static void Add(Model.Patch patch, XElement sourceElement, XElement patchElement)
            {
                // Here the XPath attribute holds the attribute name, not a path. It and Value must
                // both be present and non-empty, or the indexer throws XElementsNotFound.
                string name = patch[patchElement];
                string value = patch[patchElement, ValueName];
                // LINQ to XML throws InvalidOperationException when the element already has an
                // attribute of this name.
                sourceElement.Add(new XAttribute(name, value));
            }

            private static void Remove(Model.Patch patch, XElement sourceElement, XElement patchElement)
            {
                string name = patch[patchElement];
                sourceElement.Attribute(name).Remove();
            }

            private static void Replace(Model.Patch patch, XElement sourceElement, XElement patchElement)
            {
                string name = patch[patchElement];
                string from = patch[patchElement, FromName];
                string to = patch[patchElement, ToName];
                XAttribute attribute = sourceElement.Attribute(name);
                if (IfExist(patchElement) && attribute == null)
                {
                    Logger.Log($"{name} is not exist. Skipped...");
                    return;
                }
                // String.Replace swaps every ordinal occurrence. For example, "a-b-a" with From
                // "a" and To "c" becomes "c-b-c".
                attribute.Value = attribute.Value.Replace(from, to);
            }

            /// <summary>
            /// A missing attribute, or text that bool.TryParse rejects such as "yes" or "1", gives
            /// false. "true" in any letter case gives true.
            /// </summary>
            private static bool Value(XElement patchElement, string attributeName)
            {
                XAttribute attribute = patchElement.Attribute(attributeName);
                if (!bool.TryParse(attribute?.Value, out bool value))
                {
                    return false;
                }
                return value;
            }

            public static bool IfExist(XElement patchElement)
            {
                return Value(patchElement, IfExistName);
            }

            public static bool IsUnique(XElement patchElement)
            {
                return Value(patchElement, UniqueName);
            }
        }

        public static class Element
        {
            /// <summary>
            /// A null sourceElement comes from IfExist skipping an XPath. It turns the whole block
            /// into a no-op, nested entries included.
            /// </summary>
            public static void Patch(Model.Patch patch, XElement sourceElement, XElement patchElements)
            {
                if (sourceElement != null)
                {
                    foreach (XElement patchElement in patchElements.Elements())
                    {
                        switch (patch.XCommand(patchElement))
                        {
                            case Model.Patch.XElementName:
                                // Nested entries resolve their XPath relative to the current
                                // match, so "Item" selects a child of sourceElement rather than a
                                // child of the root.
                                Patch(patch, patch[sourceElement, patchElement], patchElement);
                                break;
                            case Model.Patch.XAttributeName:
                                Attribute.Patch(patch, sourceElement, patchElement);
                                break;
                            case Model.Patch.AddName:
                                Add(sourceElement, patchElement);
                                break;
                            case Model.Patch.RemoveName:
                                Remove(patch, sourceElement, patchElement);
                                break;
                        }
                    }
                }
            }

            private static void Add(XElement sourceElement, XElement patchElement)
            {
                // These are the patch element's child nodes, including whitespace text when the
                // patch was loaded with whitespace preserved. LINQ to XML clones nodes that
                // already have a parent, so the patch tree is left unchanged.
                var nodes = patchElement.Nodes();
                // A missing Position, or any value other than First, Before or After, appends at
                // the end of sourceElement.
                var position = patchElement.Attribute(PositionName)?.Value;
                switch (position)
                {
                    case FirstName:
                        if (CanAdd(sourceElement, patchElement, nodes))
                        {
                            sourceElement.AddFirst(nodes);
                        }
                        break;
                    // Before and After insert siblings, so uniqueness is checked among the
                    // children of sourceElement's parent.
                    case BeforeName:
                        if (CanAdd(sourceElement.Parent, patchElement, nodes))
                        {
                            sourceElement.AddBeforeSelf(nodes);
                        }
                        break;
                    case AfterName:
                        if (CanAdd(sourceElement.Parent, patchElement, nodes))
                        {
                            sourceElement.AddAfterSelf(nodes);
                        }
                        break;
                    default:
                        if (CanAdd(sourceElement, patchElement, nodes))
                        {
                            sourceElement.Add(nodes);
                        }
                        break;
                }
            }

            private static void Remove(Model.Patch patch, XElement sourceElement, XElement patchElement)
            {
                // The XPath resolves relative to sourceElement. A null result from IfExist removes
                // nothing. No match without IfExist, or several matches, throws.
                patch[sourceElement, patchElement]?.Remove();
            }

            /// <summary>
            /// Returns false only when Unique is true and an existing child equals the first
            /// element being added. In every other case the nodes are added.
            /// </summary>
            private static bool CanAdd(XElement sourceElement, XElement patchElement, System.Collections.Generic.IEnumerable<XNode> nodes)
            {
                if (Engine.Attribute.IsUnique(patchElement))
                {
                    // Takes the first element among the nodes, whitespace text before it or not.
                    XElement addElement = nodes.OfType<XElement>().FirstOrDefault();
                    foreach (XElement sourceChild in sourceElement.Elements())
                    {
                        // DeepEquals compares names, attributes and all content, whitespace text
                        // included, so an element indented differently inside counts as new. A
                        // null addElement never matches.
                        if (XNode.DeepEquals(sourceChild, addElement))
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
