/*
 * Maps each file name to a collection of named values and renders one file's entries as "key:
 * value" lines, which Log writes out under each file name.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Talritra;

namespace Brivavel.Most.Web.Model
{
    public class Files : Dictionary<string, NameValueCollection>
    {
        public string[] ToStrings(string fileName)
        {
            var list = new List<string>();

            // A file name that is not in the dictionary yields an empty array.
            if (TryGetValue(fileName, out NameValueCollection properties))
            {
                for (int i = 0; i < properties.Count; i++)
                {
                    var values = properties.GetValues(i);

                    // Several values under one header key are joined with ", "; a key with no
                    // values shows as "key: ".
                    var value = values == null || values.Length == 0 ? null : string.Join(", ", values);

                    var key = properties.GetKey(i);

                    // A null key, which NameValueCollection allows, prints as ": value".
                    list.Add($"{key}: {value}");
                }
            }

            return list.ToArray();
        }

        public void Log()
        {
            foreach (var pair in this)
            {
                var fileName = pair.Key;

                Logger.Log(fileName);

                Logger.Log(ToStrings(fileName));
            }
        }
    }
}
