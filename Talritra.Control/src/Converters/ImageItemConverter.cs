/*
 * Loads images from paths and picks one of three state images for a key. Each key maps to a list
 * built by the three-path Load, in Normal, Highlight, Active order, which matches the Index values
 * used to read it. Select then chooses by the active and mouse-over flags, with active taking
 * precedence.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Talritra.Control.Converters
{
    public class ImageItemConverter
    {
        /// <summary>
        /// Member values are list positions: Normal 0, Highlight 1, Active 2.
        /// </summary>
        public enum Index
        {
            Normal,
            Highlight,
            Active
        }

        /// <summary>
        /// Загружает BitmapImage по пути
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static BitmapImage Load(string path)
        {
            var image = new BitmapImage();
            // A null path yields an empty, uninitialized BitmapImage rather than null.
            if (path != null)
            {
                image.BeginInit();
                // Relative URIs, absolute URLs and file paths are all accepted.
                image.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                image.EndInit();
            }

            return image;
        }

        public static List<BitmapImage> Load(string normal, string highlight, string active)
        {
            // Order must follow Index, since Select reads entries by those positions.
            return new List<BitmapImage>
            {
                Load(normal),
                Load(highlight),
                Load(active)
            };
        }

        #region Converters

        /// <summary>
        /// Выбирает нужную картинку в зависимости от состояния кэфа
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static object Select(Dictionary<string, List<BitmapImage>> collection, object[] values)
        {
            string key = AsString(values[0]);
            // Missing or non-boolean entries count as false; for example ["k", true] selects
            // Active and ["k", false, true] selects Highlight.
            var isActive = values.Length > 1 ? AsBoolean(values[1]): false;
            var isMouseOver = values.Length > 2 ? AsBoolean(values[2]) : false;
            return Select(collection, key, isActive, isMouseOver);
        }

        /// <summary>
        /// Выбирает нужную картинку в зависимости от состояния кэфа
        /// </summary>
        /// <param name="key"></param>
        /// <param name="isActive"></param>
        /// <param name="isMouseOver"></param>
        /// <returns></returns>
        public static BitmapImage Select(Dictionary<string, List<BitmapImage>> collection, string key, bool isActive, bool isMouseOver)
        {
            BitmapImage image = null;
            List<BitmapImage> list = null;
            // A null or empty key, or one absent from the collection, returns null.
            if (!string.IsNullOrEmpty(key) && collection.TryGetValue(key, out list))
            {
                if (isActive)
                {
                    image = list[(int)Index.Active]; // Установка картинки "Active"
                }
                else if (isMouseOver)
                {
                    image = list[(int)Index.Highlight]; // Установка картинки "Highlight"
                }
                else
                {
                    image = list[(int)Index.Normal]; // Установка картинки "Normal"
                }
            }
            return image;
        }
        #endregion

        #region Conversions

        public static bool AsBoolean(object parameter)
        {
            // Only a boxed bool passes the cast; null or any other type gives false.
            bool? arg = parameter as bool?;
            return arg.HasValue ? arg.Value : false;
        }

        public static string AsString(object parameter)
        {
            return parameter as string;
        }

        public static int AsInteger(object parameter)
        {
            // Only a boxed int converts; a boxed long or double, for instance, gives 0.
            int? arg = parameter as int?;
            return arg.HasValue ? arg.Value : 0;
        }

        #endregion
    }
}
