/*
 * Prepares a language view before use. It fills the shared language-image table the first time,
 * and gives the view the application's language list when it has none. The table maps each culture
 * name to three bitmaps loaded from resources: normal, highlight and active.
 */
using Talritra.Control.Converters;
using Brivavel.Most.DarkFlat.Properties;
using System.Collections.Generic;
using System.Windows.Media.Imaging;


namespace Brivavel.Most.DarkFlat.Languages
{
    public static class Factory
    {
        public static View Build(View view)
        {
            // An already filled table is kept, so images set elsewhere are not replaced.
            if (Talritra.Application.LanguageImageConverter.Images.Count == 0)
            {
                Talritra.Application.LanguageImageConverter.Images = LanguageImages;
            }

            if (view is not null && view.Model == null)
            {
                view.Model = Talritra.Application.Language.Languages;
            }

            return view;
        }

        public static Dictionary<string, List<BitmapImage>> LanguageImages = new()
        {
            {"ru-RU", ImageItemConverter.Load(Resources.ru_RU_NormalUri, Resources.ru_RU_HighlightUri,Resources.ru_RU_ActiveUri)},
            {"be-BY", ImageItemConverter.Load(Resources.by_BY_NormalUri, Resources.by_BY_HighlightUri,Resources.by_BY_ActiveUri)}
        };
    }
}
