/*
 * Contract with a single void Activate method, unlike the bool-returning import variant.
 */
namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions
{
    public interface IActivatable
    {
        void Activate();
    }
}
