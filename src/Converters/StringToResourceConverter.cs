/*
 * Looks up an application-wide resource, using the bound string as its key.
 */
namespace Norlevex.Launcher.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class StringToResourceConverter : IValueConverter
    {
        public StringToResourceConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value becomes a null key, and FindResource throws when no resource with
            // that key is found.
            return Application.Current.FindResource(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
