/*
 * Contract for objects that can be closed through one Close method.
 */
namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions
{
    public interface IClosable
    {
        void Close();
    }
}
