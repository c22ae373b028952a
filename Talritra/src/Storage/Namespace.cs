using System.Xml.Serialization;

namespace Talritra.Storage
{
    public static class Namespace
    {
        /// <summary>
        /// No xmlns attributes on the root of a saved file.
        /// </summary>
        public static XmlSerializerNamespaces Serializer
        {
            get
            {
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                namespaces.Add(string.Empty, string.Empty);
                return namespaces;
            }
        }
    }
}
