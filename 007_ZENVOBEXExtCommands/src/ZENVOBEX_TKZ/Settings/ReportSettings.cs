/*
 * Report thresholds: upper limits for the B, C, D and MA characteristics, one custom
 * characteristic with its own limit, and three current and margin pairs. Every number defaults to
 * 0.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings
{
    public class ReportSettings
    {
        public double UpperLimitB { get; set; }
        public double UpperLimitC { get; set; }
        public double UpperLimitD { get; set; }
        public double UpperLimitMA { get; set; }
        public string DeviceCharacteristicOther { get; set; }
        public double UpperLimitOther { get; set; }
        public double Current1 { get; set; }
        public double Margin1 { get; set; }
        public double Current2 { get; set; }
        public double Margin2 { get; set; }
        public double Current3 { get; set; }
        public double Margin3 { get; set; }
    }
}
