using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Model
{
    /// <summary>
    /// The localized texts of a mod for one language.
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// Имя мода.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// URL картинки.
        /// </summary>
        public string Url { get; set; }
        
        /// <summary>
        /// Url на видео.
        /// </summary>
        public string Movie { get; set; }

        /// <summary>
        /// Url to the preview image.
        /// </summary>
        public string Preview { get; set; }

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// Внимание.
        /// </summary>
        public string Attention { get; set; }
        
        /// <summary>
        /// Гиперссылка.
        /// </summary>
        public string Hyperlink { get; set; }

        public Localization Clone()
        {
            // A shallow clone, which is enough here because every member is an immutable string.
            return (Localization)this.MemberwiseClone();
        }

        /// <summary>
        /// Keeps only name and description. Attention and hyperlink also end up null.
        /// </summary>
        public Localization Copy()
        {
            return new Localization()
                   {
                       Name = this.Name,
                       Url = null,
                       Movie = null,
                       Preview = null,
                       Description = this.Description
                   };
        }
    }
}
