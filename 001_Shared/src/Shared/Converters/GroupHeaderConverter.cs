/*
 * Turns a grouped list of item view models into one group-header value, reading it from the
 * group's first item. The converter parameter chooses the value: a background color, whether a
 * link exists, the link caption, the tap command, or the first item itself. An unrecognised
 * parameter or a non-enumerable value gives null. Conversion back is not supported.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Shared.ViewCellModels.Items;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;

namespace Shared.Converters
{
    public class GroupHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            if (value is IEnumerable enumerable)
            {
                var items = enumerable.ToList<object>().ToList<object>();
                if (items != null)
                {
                    var first = items[0] as ItemViewCellModel;

                    // The parameter is compared as a string, and a null parameter becomes empty,
                    // so it matches none of the cases.
                    if (((parameter != null ? parameter.ToString() : null) ?? "") == "Backcolor")
                    {
                        var color = Color.FromHex(first.Item.Details.GroupColor);
                        // Xamarin.Forms color components run from 0 to 1, so 1,1,1 is white. A
                        // white group color is replaced with light gray, so "#FFFFFF" yields
                        // LightGray.
                        if (color.R == 1 && color.G == 1 && color.B == 1)
                        {
                            return Color.LightGray;
                        }
                        return color;
                    }
                    if (((parameter != null ? parameter.ToString() : null) ?? "") == "HasUrl")
                    {
                        return !string.IsNullOrEmpty(first.Item.Details.GroupLink);
                    }
                    if (((parameter != null ? parameter.ToString() : null) ?? "") == "LinkText")
                    {
                        if (string.IsNullOrEmpty(first.Item.Details.GroupLink))
                        {
                            return "";
                        }
                        // Only the file-name part of the link is checked, ignoring case. For
                        // example, ".../Report.PDF" gives "VIEW PDF", while any other non-empty
                        // link gives "TAP TO VIEW".
                        if (Path.GetFileName(first.Item.Details.GroupLink).ToLower().EndsWith(".pdf"))
                        {
                            return "VIEW PDF";
                        }
                        return "TAP TO VIEW";
                    }
                    if (((parameter != null ? parameter.ToString() : null) ?? "") == "LinkCommand")
                    {
                        return first.LinkTappedCommand;
                    }
                    if (((parameter != null ? parameter.ToString() : null) ?? "") == "LinkObject")
                    {
                        // Returns the first item view model itself rather than one of its
                        // properties.
                        return first;
                    }
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works in one direction only.
            throw new NotSupportedException();
        }
    }
}
