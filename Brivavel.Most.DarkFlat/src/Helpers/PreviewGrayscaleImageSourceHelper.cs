using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Talritra;
using Talritra.Control.Converters;
using Exception = System.Exception;

namespace Brivavel.Most.DarkFlat.Helpers
{
    public static class PreviewGrayscaleImageSourceHelper
    {
        /// <summary>
        /// Формирует BitmapSource с градациями серого из всего изображения.
        /// </summary>
        /// <param name="previewUrl">URL или путь к изображению</param>
        /// <returns>Grayscale BitmapSource или null при ошибке</returns>
        public static BitmapSource GetGrayscaleImageSourceForPreview(string previewUrl)
        {
            try
            {
                if (string.IsNullOrEmpty(previewUrl))
                    return null;
                FormatConvertedBitmap grayscaleBitmap = new FormatConvertedBitmap();
                grayscaleBitmap.BeginInit();
                // Load failures end in the catch and return null.
                grayscaleBitmap.Source = ImageItemConverter.Load(previewUrl);
                // Gray32Float drops colour while keeping fine tonal precision.
                grayscaleBitmap.DestinationFormat = PixelFormats.Gray32Float;
                grayscaleBitmap.EndInit();
                // Freezing makes the bitmap usable from threads other than the one that built it.
                grayscaleBitmap.Freeze();
                return grayscaleBitmap;
            }
            catch (Exception exception)
            {
                Talritra.Logger.Log("Ошибка при формировании изображения для превью модификации", exception);
                return null;
            }
        }
    }
}
