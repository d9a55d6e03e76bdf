/*
 * Holds one row pairing a numeric CCName with a single resistance value, CCResistR.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class ContactsCable
{
    public ContactsCable(double ccName, double ccresistR)
    {
        CCName = ccName;
        CCResistR = ccresistR;
    }

    public double CCName { get; set; }
    public double CCResistR { get; set; }
}
