/*
 * Internal contract with one check, made on the active view.
 */
namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions
{
    internal interface IValidatorService
    {
        bool CheckActiveView();
    }
}
