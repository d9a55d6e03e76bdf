/*
 * Internal contract with one Activate method that reports success as a bool.
 */
namespace BIMTools.ExtCommands.BTS_ImportExcel.Abstractions
{
    internal interface IActivatable
    {
        bool Activate();
    }
}
