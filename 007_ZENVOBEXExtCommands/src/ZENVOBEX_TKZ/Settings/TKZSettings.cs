/*
 * Root settings object. Each of its five sections is created on construction, so no section is
 * null on a new instance, though the collections inside the sections still are.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings
{
    public class TKZSettings
    {
        public MainSettings MainSettings { get; set; } = new MainSettings();
        public TransformerAndPowerSystemSettings TransformerAndPowerSystemSettings { get; set; } = new TransformerAndPowerSystemSettings();
        public CableSettings CableSettings { get; set; } = new CableSettings();
        public OtherSettings OtherSettings { get; set; } = new OtherSettings();
        public ReportSettings ReportSettings { get; set; } = new ReportSettings();
    }
}
