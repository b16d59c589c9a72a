/*
 * Turns a bound value into true when it is greater than or equal to the number given as
 * ConverterParameter, for one-way bindings only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace caffeine
{
    // Define a converter for doing simple binary "GreaterThanOrEqual"
    // Form is: {Binding Member,Converter=local:GTEqConverter,ConverterParameter=350}
    class GTEqConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both sides are converted with the invariant culture, so a parameter such as "350"
            // parses the same way in every UI locale.
            var val = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            var param = System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);

            return (val >= param);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse conversion is not supported, so the converter cannot be used in two-way
            // bindings.
            throw new NotSupportedException();
        }
    }
}
