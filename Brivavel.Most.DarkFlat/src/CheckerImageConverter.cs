/*
 * Multi-value binding converter that picks a check-state icon for an item from its form kind and
 * status. It uses radio-button icons for OR forms and check-box icons for all others, then indexes
 * the list by status. Both icon lists are loaded once, when the class is first used.
 */
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using ImageItemConverter = Talritra.Control.Converters.ImageItemConverter;

using FormKind = Brivavel.Most.Configuration.Model.Raw.Item.FormKind;
using ItemStatus = Brivavel.Most.DarkFlat.Modifications.Item.ViewModel.ItemStatus;

using static Brivavel.Most.DarkFlat.Properties.Resources;

namespace Brivavel.Most.DarkFlat
{
    public class CheckerImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// The third entry repeats the checked icon, so a partially checked radio item shows as
        /// checked.
        /// </summary>
        public static List<BitmapImage> RadioButtonIcons = Load(
            RadioButton_Unchecked_NormalUri,
            RadioButton_Checked_NormalUri,
            RadioButton_Checked_NormalUri
        );

        public static List<BitmapImage> CheckBoxIcons = Load(
            CheckBox_Unchecked_NormalUri,
            CheckBox_Checked_NormalUri,
            CheckBox_Partially_NormalUri
        );

        /// <summary>
        /// The list order must match the Index values, because Convert indexes the list with them.
        /// </summary>
        public static List<BitmapImage> Load(
            string uncheckedUri,
            string checkedUri,
            string partiallyUri
        ) => new List<BitmapImage>()
        {
            ImageItemConverter.Load(uncheckedUri),   // Index.Unchecked
            ImageItemConverter.Load(checkedUri),     // Index.Checked
            ImageItemConverter.Load(partiallyUri),   // Index.Partially
        };

        public enum Index
        {
            Unchecked = 0,
            Checked = 1,
            Partially = 2,
        }

        public object Convert(object[] values, System.Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply the form kind first and the status second; any other types
            // make these casts throw.
            FormKind kind = (FormKind)values[0];
            ItemStatus status = (ItemStatus)values[1];

            // Example: a check-box item with PartiallyChecked status gives index 2, so
            // CheckBoxIcons[2], the partial icon, is returned.
            return ( kind == FormKind.OR ? RadioButtonIcons : CheckBoxIcons )[ IndexOf(status) ];
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        private int IndexOf(ItemStatus status)
        {
            switch (status)
            {
                case ItemStatus.Checked:
                        return (int)Index.Checked;
                case ItemStatus.PartiallyChecked:
                        return (int)Index.Partially;
                case ItemStatus.Unchecked:
                        return (int)Index.Unchecked;
            }

            // Any status not matched above falls back to the unchecked icon.
            return (int)Index.Unchecked;
        }
    }
}
