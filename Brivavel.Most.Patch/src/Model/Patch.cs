/*
 * Wraps one patch entry element, Root, and reads its settings and command children. Properties
 * expose Root's Source, From, To and Encoding attributes and its XElement children. The indexers
 * read required attributes and resolve an entry's XPath to exactly one node, and every Engine
 * lookup depends on them. Each failure throws an exception that carries Path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Talritra;

namespace Brivavel.Most.Patch.Model
{
    public class Patch
    {
        public const string SourceName = "Source";
        public const string ClientSourceName = "client";
        public const string FromName = "From";
        public const string ToName = "To";
        public const string EncodingName = "Encoding";
        public const string XElementName = "XElement";
        public const string XAttributeName = "XAttribute";
        public const string XPathName = "XPath";
        public const string AddName = "Add";
        public const string RemoveName = "Remove";
        public const string ReplaceName = "Replace";

        /// <summary>
        /// These are the command names XCommand accepts. Any other child name met during dispatch
        /// throws UnknownXElement.
        /// </summary>
        public static HashSet<string> XCommands = new HashSet<string> { XElementName, XAttributeName, AddName, RemoveName, ReplaceName };

        public XElement Root { get; set; }
        public string Path { get; set; }

        public SourceType Source
        {
            get
            {
                XAttribute source = Root?.Attribute(SourceName);
                if (source != null && !String.IsNullOrEmpty(source.Value))
                {
                    // The value is lower-cased before comparing, so "Client" or "CLIENT" give
                    // Client. Any other non-empty value, such as "server", gives Cache.
                    return source.Value.ToLower().CompareTo(ClientSourceName) == 0 ? SourceType.Client : SourceType.Cache;
                }
                return SourceType.Cache;
            }
        }

        public string From
        {
            get
            {
                var from = Root?.Attribute(FromName);
                // A missing attribute throws XElementsNotFound, while an empty value is returned
                // as it is. The To property below follows the same rule.
                if (from == null)
                {
                    throw new XElementsNotFound(FromName, Path);
                }
                return from.Value;
            }
        }

        public string To
        {
            get
            {
                var to = Root?.Attribute(ToName);
                if (to == null)
                {
                    throw new XElementsNotFound(ToName, Path);
                }
                return to.Value;
            }
        }

        /// <summary>
        /// Passes the Encoding attribute text to Encoder.Name.Select, or null when Root or the
        /// attribute is missing.
        /// </summary>
        public string Encoding => Encoder.Name.Select(Root?.Attribute(EncodingName)?.Value);

        public IEnumerable<XElement> Elements
        {
            get
            {
                // Selects only Root's direct XElement children. A patch with none throws
                // XElementsNotFound.
                IEnumerable<XElement> elements = Root.XPathSelectElements(XElementName);
                var count = elements?.Count() ?? 0;
                if (count == 0)
                {
                    throw new XElementsNotFound(XElementName, Path);
                }
                return elements;
            }
        }

        /// <summary>
        /// Checks and returns the local name, ignoring any namespace.
        /// </summary>
        public string XCommand(XElement element)
        {
            string name = element.Name.LocalName;
            if (!XCommands.Contains(name))
            {
                throw new UnknownXElement(name, Path);
            }
            return name;
        }

        /// <summary>
        /// Reads an element's XPath attribute through the two-argument indexer, so it must be
        /// present and non-empty.
        /// </summary>
        public string this[XElement element] => this[element, XPathName];

        /// <summary>
        /// Resolves an entry's XPath against sourceElement and demands exactly one match. No match
        /// returns null when IfExist is true and throws XElementsNotFound otherwise. Two or more
        /// matches throw XElementsToMany with the count, so three matches give count 3.
        /// </summary>
        public XElement this[XNode sourceElement, XElement patchElement]
        {
            get
            {
                // Получить путь
                string path = this[patchElement];
                // Выбрать найденые элементы по пути
                IEnumerable<XElement> selectElements = sourceElement.XPathSelectElements(path);
                // Количество элементов
                int count = selectElements?.Count() ?? 0;
                // Если элементы не найдены
                if (count == 0)
                {
                    // Если разрешено
                    if (Engine.Attribute.IfExist(patchElement))
                    {
                        // Проигнорировать
                        Logger.Log($"'{path}' is not exist. Skipped...");
                        // Callers must handle null. Element.Patch treats it as a skip, and
                        // Element.Remove calls Remove through a null-conditional.
                        return null;
                    }
                    // Выбросить ошибку
                    this.ThrowXPath(path);
                }
                // Если элементов слишком много
                if (count > 1)
                {
                    // Выбросить ошибку
                    this.ThrowXPathToMany(path, count);
                }
                // Вернуть найденый элемент
                return selectElements.First();
            }
        }

        public string this[XElement element, string name]
        {
            get
            {
                // A null element, a missing attribute or an empty value all throw. The message
                // names the element together with XPath.
                XAttribute xAttribute = element?.Attribute(name);
                if (xAttribute == null)
                {
                    this.ThrowXPath(element);
                }
                string value = xAttribute.Value;
                if (String.IsNullOrEmpty(value))
                {
                    this.ThrowXPath(element);
                }
                return value;
            }
        }

        private void ThrowXPath(XElement element)
        {
            throw new XElementsNotFound($"{element?.Name}: {XPathName}", Path);
        }

        private void ThrowXPath(string path)
        {
            throw new XElementsNotFound(path, Path);
        }

        private void ThrowXPathToMany(string path, int count)
        {
            throw new XElementsToMany(path, count, Path);
        }

        public enum SourceType
        {
            Client,
            Cache
        }
    }
}
