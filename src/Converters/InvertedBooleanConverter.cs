/*
 * Negates a bool for one-way bindings.
 */
namespace Norlevex.Launcher.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class InvertedBooleanConverter : IValueConverter
    {
        public InvertedBooleanConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; unboxing null or any other type throws.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
