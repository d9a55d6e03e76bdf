/*
 * Holds one transformer row: a text name, Sn, and R1, R0, X1 and X0 values, all stored as passed.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class Transformer2
{
    /// <summary>
    /// Parameters come in the order Sn, R1, R0, X1, X0, with both R values before both X values.
    /// Busbar's constructor uses the order R1, X1, R0, X0 instead, so positional calls must follow
    /// each class's own order.
    /// </summary>
    public Transformer2(string t2Name, double t2Sn, double t2ResistR1, double t2ResistR0,
        double t2ResistX1, double t2ResistX0)
    {
        T2Name = t2Name;
        T2Sn = t2Sn;
        T2ResistR1 = t2ResistR1;
        T2ResistR0 = t2ResistR0;
        T2ResistX1 = t2ResistX1;
        T2ResistX0 = t2ResistX0;
    }

    public string T2Name { get; set; }
    public double T2Sn { get; set; }
    public double T2ResistR0 { get; set; }
    public double T2ResistR1 { get; set; }
    public double T2ResistX0 { get; set; }
    public double T2ResistX1 { get; set; }
}
