/*
 * A node of a configuration tree: its kind, a name that Configuration indexes by, an enabled flag,
 * child items, per-realm paths and patches, and localizations. IsLeaf and LocalizedName are
 * derived from those members, and the copying of whole trees is done by Items and Configurations.
 */
using System.Xml.Serialization;
using Brivavel.Model.Raw;
using Brivavel.Most.Configuration.Model.Raw;
using Brivavel.Most.Configuration.Model.Transaction;

namespace Brivavel.Most.Configuration.Model
{
    public class Item
    {
        //---------------------------------------
        // public:

        public Item(Raw.Item.FormKind kind,
                    string name,
                    bool enabled
                    )
        {
            this.Kind = kind;
            this.Name = name;
            this.Enabled = enabled;
        }

        // Тип элемента.
        public Raw.Item.FormKind Kind { get; set; }

        // Название элемента, уникальное в пределах конфигурации.
        public string Name { get; set; }

        public bool IsLeaf
        {
            // An item with a null child list is neither a leaf nor walked into by
            // Configuration.Build.
            get { return this.Items != null && this.Items.Count == 0; }
        }

        // Можно ли использовать в игре?
        public bool Enabled { get; set; }

        // Дочерние элементы.
        public Items Items { get; set; }

        // В какой подкаталог клиента надо положить файлы?
        public Paths Paths { get; set; }

        // Как запатчить client/res/packages/|Paths|.
        public Patches Patches { get; set; }

        public Localizations Localization { get; set; }

        public string LocalizedName
        {
            get
            {
                string name = null, url, movie, author, preview, description, attention, hyperlink;
                // Only name is used.
                this.Localization?.Select(Talritra.Application.Language.Name, out name, out url, out movie, out author, out description, out preview, out attention, out hyperlink);
                return name;
            }
        }
    }
}
