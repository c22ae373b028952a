using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Talritra;

namespace Brivavel.Most
{
    /// <summary>
    /// Reads and writes the state the program keeps between runs: the main window, the clients
    /// and the media player, in the file ".Most" of the data folder.
    /// </summary>
    public static class Storage
    {
        public const string FileName = ".Most";

        public static string Path = System.IO.Path.Combine(Talritra.Most.Data.Path, FileName);

        public static XmlSerializer Serializer = new XmlSerializer(typeof(Model));

        [XmlRoot("Most")]
        public class Model
        {
            public Window MainWindow { get; set; }

            [XmlArrayItem("Client")]
            public List<Brivavel.Model.Raw.Client> Clients { get; set; }

            public Brivavel.Model.Raw.MediaPlayer MediaPlayer { get; set; }
        }

        /// <summary>
        /// The main window's bounds and state, free of WPF types.
        /// </summary>
        public class Window
        {
            [XmlAttribute]
            public double Left { get; set; }

            [XmlAttribute]
            public double Top { get; set; }

            [XmlAttribute]
            public double Width { get; set; }

            [XmlAttribute]
            public double Height { get; set; }

            [XmlAttribute]
            [DefaultValue(null)]
            public string WindowState { get; set; }

            [XmlIgnore]
            public DateTime LastExitTime { get; set; }

            /// <summary>
            /// The same text form as Talritra.Application.Model.Window keeps.
            /// </summary>
            [XmlAttribute("LastExitTime")]
            public string LastExitTimeString
            {
                get => LastExitTime.ToString(LastExitTimeFormat, CultureInfo.InvariantCulture);
                set => LastExitTime = DateTime.ParseExact(value, LastExitTimeFormat, CultureInfo.InvariantCulture);
            }

            private const string LastExitTimeFormat = "dd.MM.yyyy HH:mm:ss";
        }

        public static void Serialize(Model model)
        {
            using (Stream stream = new FileStream(Talritra.Storage.File.CreateDirectory(Path), FileMode.Create))
            {
                Serializer.Serialize(stream, model, Talritra.Storage.Namespace.Serializer);
            }
        }

        /// <summary>
        /// Gives null when nothing was saved yet or the file cannot be read.
        /// </summary>
        public static Model Deserialize()
        {
            if (!System.IO.File.Exists(Path))
            {
                return null;
            }
            try
            {
                using (Stream stream = new FileStream(Path, FileMode.Open, FileAccess.Read))
                {
                    return (Model)Serializer.Deserialize(stream);
                }
            }
            catch (System.Exception exception)
            {
                Logger.Log(exception);
                return null;
            }
        }
    }
}
