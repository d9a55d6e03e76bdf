/*
 * WPF value converter that blurs a bound element while a bool is true, with a BlurEffect of radius
 * 10. Any other value gives no effect.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Effects;

namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

using System;
using System.Windows.Data;

public class BoolToBlurEffectConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is bool boolValue)
        {
            // A new effect instance is created on every conversion. Null removes any effect from
            // the target.
            return boolValue ? new BlurEffect { Radius = 10 } : null;
        }
        return null; // Возвращаем null, если условие не выполняется
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
