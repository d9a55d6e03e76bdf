/*
 * Holds one row pairing a numeric CDName with a single resistance value, CDResistR.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class ContactsDevice
{
    public ContactsDevice(double cdName, double cdresistR)
    {
        CDName = cdName;
        CDResistR = cdresistR;
    }

    public double CDName { get; set; }
    public double CDResistR { get; set; }
}
