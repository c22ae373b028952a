using System.Xml.Serialization;

namespace Brivavel.Model.Raw
{
    /// <summary>
    /// The state of the video player kept between sessions.
    /// </summary>
    public class MediaPlayer
    {
        /// <summary>
        /// From 0 to 1; a new player starts at half volume.
        /// </summary>
        [XmlAttribute]
        public double Volume { get; set; } = 0.5;
    }
}
