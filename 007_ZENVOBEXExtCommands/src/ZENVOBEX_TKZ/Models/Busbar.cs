/*
 * Holds one busbar row: a text name, a current value and four figures R1, X1, R0 and X0. All of
 * them are set through the constructor and stay editable afterwards.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class Busbar
{
    /// <summary>
    /// Each argument goes unchanged into the property with the same suffix; nothing is checked.
    /// </summary>
    public Busbar(string busbarName, double busbarCurent, double busbarResistR1, double busbarResistX1,
        double busbarResistR0, double busbarResistX0)
    {
        BusbarName = busbarName;
        BusbarCurent = busbarCurent;
        BusbarResistR1 = busbarResistR1;
        BusbarResistX1 = busbarResistX1;
        BusbarResistR0 = busbarResistR0;
        BusbarResistX0 = busbarResistX0;
    }

    public double BusbarCurent { get; set; }
    public string BusbarName { get; set; }
    public double BusbarResistR0 { get; set; }
    public double BusbarResistR1 { get; set; }
    public double BusbarResistX0 { get; set; }
    public double BusbarResistX1 { get; set; }
}
