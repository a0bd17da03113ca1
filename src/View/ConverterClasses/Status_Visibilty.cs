/*
 * Binding converters for status text. Status_Visibilty returns true only when the bound value's
 * string equals the converter parameter, for use in visibility bindings. Color_visibility maps
 * "Pending", "Rejected" and "Approved" to their own colours and any other text to grey. Both are
 * one-way: ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
namespace HRMS
{
    public class Status_Visibilty : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string param = (string)parameter;
            // The comparison is exact and case-sensitive; a null value throws here.
            if (value.ToString() == param)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class Color_visibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast means a non-string value throws, while null falls through to grey.
            if ((string)value == "Pending")
            {
                return Color.FromHex("#195fbe");
            }
            else if ((string)value == "Rejected")
            {
                return Color.FromHex("#e51c1c");
            }
            else if ((string)value == "Approved")
            {
                return Color.FromHex("#19be5b");
            }
            return Color.FromHex("#585858");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
