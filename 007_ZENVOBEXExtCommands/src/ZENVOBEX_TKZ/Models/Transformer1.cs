/*
 * Holds one transformer row: a text name and four figures, Sn, Pk, Uk and Un, stored as passed
 * with no checks.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class Transformer1
{
    public Transformer1(string t1Name, double t1Sn, double t1Pk, double t1Uk, double t1Un)
    {
        T1Name = t1Name;
        T1Sn = t1Sn;
        T1Pk = t1Pk;
        T1Uk = t1Uk;
        T1Un = t1Un;
    }

    public string T1Name { get; set; }
    public double T1Sn { get; set; }
    public double T1Pk { get; set; }
    public double T1Uk { get; set; }
    public double T1Un { get; set; }
}
