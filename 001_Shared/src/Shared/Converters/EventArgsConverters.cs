using System;
using System.Globalization;
using Xamarin.Forms;

namespace Shared.Converters
{
    /// <summary>
    /// Turns a ListView's SelectedItemChanged arguments into the selected item.
    /// </summary>
    public class SelectedItemEventArgsToSelectedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as SelectedItemChangedEventArgs)?.SelectedItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Turns a list's ItemTapped arguments into the tapped item.
    /// </summary>
    public class TappedItemEventArgsToTappedItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as ItemTappedEventArgs)?.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Turns an entry's TextChanged arguments into the new text.
    /// </summary>
    public class TextChangedEventArgsToTextChangedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as TextChangedEventArgs)?.NewTextValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
