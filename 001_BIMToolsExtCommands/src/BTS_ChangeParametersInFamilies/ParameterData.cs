/*
 * One shared-parameter entry read from the file: its group, name and type label.
 */
namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

public class ParameterData
{
    public string Group { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
}
