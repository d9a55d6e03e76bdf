using System.Globalization;
using System.Windows.Controls;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Services
{
    /// <summary>
    /// Accepts any text that double.TryParse reads as a dot-separated number under the invariant
    /// culture, not the culture passed in.
    /// </summary>
    public class NumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (double.TryParse(value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var num))
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, "Пожалуйста, введите число через точку.");
        }
    }
}
