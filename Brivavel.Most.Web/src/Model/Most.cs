/*
 * XML model of the root document: a list of configurations, each with a version, an availability
 * flag, an upgrade setup and a cache URL. The indexer picks one entry by version, and Host.Apply
 * reads the chosen entry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Brivavel.Most.Web.Model
{
    public class Most
    {
        [XmlArray(IsNullable = true)]
        [DefaultValue(null)]
        [XmlArrayItem("Configuration")]
        public List<Configuration> Configurations { get; set; }

        /// <summary>
        /// An empty version or no match returns the first configuration, and an empty list returns
        /// null. Among duplicate versions, the first exact match wins.
        /// </summary>
        public Configuration this[string version]
        {
            get
            {
                Configuration configuration;
                if (!string.IsNullOrEmpty(version))
                {
                    configuration = Configurations.Where(item => item.Version == version).FirstOrDefault();

                    if (configuration == null)
                    {
                        return Configurations.FirstOrDefault();
                    }

                    return configuration;
                }

                return Configurations.FirstOrDefault();
            }
        }

        public class Setup
        {
            [XmlAttribute]
            public string Version { get; set; }

            [XmlAttribute]
            public string Url { get; set; }

            [XmlAttribute]
            public long Size { get; set; }
        }

        public class Cache
        {
            [XmlAttribute]
            public string Url { get; set; }
        }

        public class Configuration
        {
            [XmlAttribute]
            public string Available { get; set; }

            [XmlAttribute]
            public string Version { get; set; }

            public Setup Setup { get; set; }

            public Cache Cache { get; set; }

            [XmlIgnore]
            public bool IsAvailable
            {
                get
                {
                    // Missing or unparsable text, such as "yes", counts as available. Only text
                    // that bool.TryParse reads as false, such as "False", marks it unavailable.
                    if (!bool.TryParse(Available, out bool available))
                    {
                        available = true;
                    }

                    return available;
                }
            }
        }
    }
}
