/*
 * Supplies the property grid with the seven font-size choices, each paired with the display text
 * that EnumViewConverter.GetEnumDescription returns for that member. GetValues builds a fresh
 * ItemCollection on every call and adds the entries from smallest to largest, so they are listed
 * in that order.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace LORRAVIA
{
    public class FontSizeItemsSource : IItemsSource
    {
        public ItemCollection GetValues()
        {
            var collection = new ItemCollection();
            // The first argument is the stored value, the FontSizeType member itself, so the bound
            // property receives the enum; the second argument is only the label shown for it.
            collection.Add(InfoFile.FontSizeType.FONT_SIZE_SMALLEST, EnumViewConverter.GetEnumDescription(InfoFile.FontSizeType.FONT_SIZE_SMALLEST));
            collection.Add(InfoFile.FontSizeType.FONT_SIZE_SMALLER, EnumViewConverter.GetEnumDescription(InfoFile.FontSizeType.FONT_SIZE_SMALLER));
            collection.Add(InfoFile.FontSizeType.FONT_SIZE_SMALL, EnumViewConverter.GetEnumDescription(InfoFile.FontSizeType.FONT_SIZE_SMALL));
            collection.Add(InfoFile.FontSizeType.FONT_SIZE_NORMAL, EnumViewConverter.GetEnumDescription(InfoFile.FontSizeType.FONT_SIZE_NORMAL));
            collection.Add(InfoFile.FontSizeType.FONT_SIZE_LARGE, EnumViewConverter.GetEnumDescription(InfoFile.FontSizeType.FONT_SIZE_LARGE));
            collection.Add(InfoFile.FontSizeType.FONT_SIZE_LARGER, EnumViewConverter.GetEnumDescription(InfoFile.FontSizeType.FONT_SIZE_LARGER));
            collection.Add(InfoFile.FontSizeType.FONT_SIZE_LARGEST, EnumViewConverter.GetEnumDescription(InfoFile.FontSizeType.FONT_SIZE_LARGEST));
            return collection;
        }
    }
}
