/*
 * Loads the modification set from an XML file in the resModsPath folder and saves it. Deserialize
 * loads the file lists for both paths, then adds the saved modifications and saved expected lists
 * when the file exists and parses. When there is no file, or any step fails, it returns a set with
 * no modifications, no saved lists and the current time. Serialize deletes the old file and writes
 * a new one only for a non-empty set, storing the modifications sorted by name and both expected
 * lists, then hides the file.
 */
using Brivavel.Model;
using Brivavel.Model.Raw;
using Brivavel.Most.Modification.Model;
using Brivavel.Storage.Model.Raw;
using Talritra;
using Talritra.Storage;
using System;

namespace Brivavel.Most.Modification.Storage
{
    public static class Modifications
    {
        public const String FileName = "Brivavel.Most.Modifications.config";
        public static Model.Modifications? Deserialize(String resModsPath, String modsPath)
        {
            Model.Modifications? result = null;
            // These two lists become the actual lists for res_mods and mods, whether or not the
            // config file loads.
            global::System.Collections.Generic.List<global::Brivavel.Model.Raw.File>? modificationsResModsFiles = global::Brivavel.Storage.Model.Raw.Files.Deserialize(resModsPath);
            global::System.Collections.Generic.List<global::Brivavel.Model.Raw.File>? modificationsModsFiles = global::Brivavel.Storage.Model.Raw.Files.Deserialize(modsPath);

            String filePath = Talritra.Factory.Path.Combine(resModsPath, FileName);

            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    using (global::System.IO.Stream stream = new System.IO.FileStream(filePath, global::System.IO.FileMode.Open))
                    {
                        // A null result or an object of another type throws here or on the next
                        // line, and ends up in the catch like a parse error.
                        Wrapper? wrapper = (Wrapper)Serializer.Deserialize(stream);
                        // The saved Files become ResModsExpected and the saved ModsFiles become
                        // ModsExpected, matching the factory's parameter order.
                        result = Brivavel.Most.Modification.Factory.Model.Modifications.Generate(wrapper.Timestamp, wrapper.Modifications, wrapper.Files, modificationsResModsFiles, modificationsModsFiles, wrapper.ModsFiles);
                    }
                }
                catch (global::System.Exception e)
                {
                    Logger.Log(e);
                    // Any failure is logged and dropped, so the fallback below runs instead of an
                    // exception reaching the caller.
                    result = null;
                }
            }
            if (result == null)
            {
                // With no saved state, both expected lists are built from null while the actual
                // lists still reflect the two paths, so the result is never null.
                result = Brivavel.Most.Modification.Factory.Model.Modifications.Generate(global::System.DateTime.UtcNow, null, null, modificationsResModsFiles, modificationsModsFiles);
            }

            return result;
        }

        /// <summary>
        /// One shared serializer for Wrapper, whose root element is named Client.
        /// </summary>
        public static global::System.Xml.Serialization.XmlSerializer Serializer = new global::System.Xml.Serialization.XmlSerializer(typeof(Wrapper));

        [global::System.Xml.Serialization.XmlRoot("Client")]
        public class Wrapper
        {
            [global::System.Xml.Serialization.XmlAttribute]
            public DateTime Timestamp { get; set; }

            /// <summary>
            /// Each list is written as an array element with one Modification or File item per
            /// entry, and a null list is written as a nil element.
            /// </summary>
            [System.Xml.Serialization.XmlArray(IsNullable = true)]
            [global::System.Xml.Serialization.XmlArrayItem("Modification")]
            [global::System.ComponentModel.DefaultValue(null)]
            public global::System.Collections.Generic.List<global::Brivavel.Model.Raw.Modification>? Modifications { get; set; }

            [global::System.Xml.Serialization.XmlArray(IsNullable = true)]
            [global::System.Xml.Serialization.XmlArrayItem("File")]
            [global::System.ComponentModel.DefaultValue(null)]
            public global::System.Collections.Generic.List<global::Brivavel.Model.Raw.File>? Files { get; set; }

            [global::System.Xml.Serialization.XmlArray(IsNullable = true)]
            [global::System.Xml.Serialization.XmlArrayItem("File")]
            [global::System.ComponentModel.DefaultValue(null)]
            public global::System.Collections.Generic.List<global::Brivavel.Model.Raw.File>? ModsFiles { get; set; }
        }
        
        public static void Serialize(String folderPath, Model.Modifications? model)
        {
            String filePath = Talritra.Factory.Path.Combine(folderPath, FileName);

            // The old file is removed first, so a null or empty set leaves no file and the next
            // Deserialize takes the fallback.
            Talritra.Storage.File.Remove(filePath);
            if ((model?.Count ?? 0) > 0)
            {
                // Deserialize looks for the file under resModsPath, so it finds what is written
                // here only when folderPath is that same path.
                Talritra.Storage.Folder.Create(folderPath);
                using (global::System.IO.Stream stream = new System.IO.FileStream(filePath, global::System.IO.FileMode.Create))
                {
                    // Restamps the caller's set itself, not just the wrapper.
                    model.Timestamp = global::System.DateTime.UtcNow;
                    // Only the expected lists are stored; the actual lists are loaded from the
                    // folder paths on the next load.
                    Wrapper wrapper = new Wrapper() { Timestamp = model.Timestamp, Modifications = Brivavel.Most.Modification.Factory.Model.Modifications.Generate(model), Files = global::Brivavel.Factory.Model.Files.Generate(model.Files.ResModsExpected), ModsFiles = global::Brivavel.Factory.Model.Files.Generate(model.Files.ModsExpected) };
                    Serializer.Serialize(stream, wrapper, global::Talritra.Storage.Namespace.Serializer);
                }

                // Hiding happens after the using block has closed the stream.
                Talritra.Storage.File.Hide(filePath);
            }
        }
    }
}
