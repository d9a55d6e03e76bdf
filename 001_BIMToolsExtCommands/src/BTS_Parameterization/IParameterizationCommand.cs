/*
 * Contract for a step with a settable Name, whose Execute returns a ParameterizationError.
 */
namespace BIMTools.ExtCommands.BTS_Parameterization
{
    public interface IParameterizationCommand
    {
        ParameterizationError Execute();
        string Name { get; set; }
    }
}
