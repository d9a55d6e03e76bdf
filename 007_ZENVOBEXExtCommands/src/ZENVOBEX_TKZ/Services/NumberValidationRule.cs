using System.Globalization;
using System.Windows.Controls;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Services
{
    /// <summary>
    /// Accepts any text that double.TryParse reads under the current thread culture, not the
    /// culture passed in.
    /// </summary>
    public class NumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (double.TryParse(value?.ToString(), out var num))
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, "Пожалуйста, введите число через точку.");
        }
    }
}
