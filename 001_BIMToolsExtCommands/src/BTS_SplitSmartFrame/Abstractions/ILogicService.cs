/*
 * Contract with a parameterless Start that runs the split-frame work.
 */
namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions
{
    public interface ILogicService
    {
        void Start();
    }
}
