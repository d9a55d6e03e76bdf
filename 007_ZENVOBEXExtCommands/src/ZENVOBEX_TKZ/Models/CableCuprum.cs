/*
 * Holds one copper cable row with R1, X1, R0 and X0 values. Its key CuCName is a double, not a
 * string, so rows are identified by a number rather than by text.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class CableCuprum
{
    public CableCuprum(double cuCName, double cuCresistR1, double cuCresistX1, double cuCresistR0, double cuCresistX0)
    {
        CuCName = cuCName;
        CuCResistR1 = cuCresistR1;
        CuCResistX1 = cuCresistX1;
        CuCResistR0 = cuCresistR0;
        CuCResistX0 = cuCresistX0;
    }

    public double CuCName { get; set; }
    public double CuCResistR0 { get; set; }
    public double CuCResistR1 { get; set; }
    public double CuCResistX0 { get; set; }
    public double CuCResistX1 { get; set; }
}
