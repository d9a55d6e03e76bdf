/*
 * Holds one current transformer row. The constructor takes the name, then X, then R, so CTResistX
 * is filled before CTResistR.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class CurrentTransformer
{
    public CurrentTransformer(string qtName, double qtresistQ, double qtresistR)
    {
        CTName = qtName;
        CTResistX = qtresistQ;
        CTResistR = qtresistR;
    }

    public string CTName { get; set; }
    public double CTResistR { get; set; }
    public double CTResistX { get; set; }
}
