/*
 * XML record of one updated mod, with name and state as attributes. The defaults null and None let
 * XmlSerializer omit those values.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brivavel.Most.Configuration.Model.UpdatedModifications
{
    public class UpdatedModification
    {
        [XmlAttribute, DefaultValue(null)]
        public string Name { get; set; }
        [XmlAttribute, DefaultValue(UpdatedModificationState.None)]
        public UpdatedModificationState State { get; set; }
    }
}
