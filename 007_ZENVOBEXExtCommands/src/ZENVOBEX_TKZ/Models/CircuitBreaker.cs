/*
 * Holds one circuit breaker row: a numeric CBName plus R and X values, copied in unchanged by the
 * constructor.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class CircuitBreaker
{
    public CircuitBreaker(double cbName, double cbresistR, double cbresistX)
    {
        CBName = cbName;
        CBResistR = cbresistR;
        CBResistX = cbresistX;
    }

    public double CBName { get; set; }
    public double CBResistR { get; set; }
    public double CBResistX { get; set; }
}
