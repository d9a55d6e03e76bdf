/*
 * Holds one aluminium cable row with R1, X1, R0 and X0 values. Its key AlCName is a double, not a
 * string, so rows are identified by a number rather than by text.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class CableAluminum
{
    public CableAluminum(double alCName, double alCresistR1, double alCresistX1, double alCresistR0, double alCresistX0)
    {
        AlCName = alCName;
        AlCResistR1 = alCresistR1;
        AlCResistX1 = alCresistX1;
        AlCResistR0 = alCresistR0;
        AlCResistX0 = alCresistX0;
    }

    public double AlCName { get; set; }
    public double AlCResistR0 { get; set; }
    public double AlCResistR1 { get; set; }
    public double AlCResistX0 { get; set; }
    public double AlCResistX1 { get; set; }
}
