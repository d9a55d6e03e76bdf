/*
 * WPF value converter that maps a bound bool to Visibility: true shows the element, and false
 * collapses it, which also removes it from layout.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

/// <summary>
/// Конвертер для преобразования значения bool в Visibility.
/// </summary>
[ValueConversion(typeof(bool), typeof(Visibility))]
public class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is bool boolValue)
        {
            return boolValue ? Visibility.Visible : Visibility.Collapsed;
        }
        // Null or non-bool input is treated like false and collapses the element.
        return Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
