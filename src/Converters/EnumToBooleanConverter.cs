/*
 * Converts between an enum value and a bool for bindings: Convert is true when the value's text
 * matches the parameter's text, and ConvertBack turns true back into the enum member named by the
 * parameter.
 */
namespace Norlevex.Launcher.Converters
{
    using System;
    using System.Windows.Data;

    public class EnumToBooleanConverter : IValueConverter
    {
        public EnumToBooleanConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;
            var checkValue = value.ToString();
            var targetValue = parameter.ToString();
            // The comparison ignores case, so an enum value Xml with parameter "xml" gives true.
            return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;
            var useValue = (bool)value;
            var targetValue = parameter.ToString();
            // Enum.Parse here is case-sensitive and throws ArgumentException when the parameter
            // names no member of targetType; false gives null.
            return useValue ? Enum.Parse(targetType, targetValue) : null;
        }
    }
}
