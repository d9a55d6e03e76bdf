/*
 * Flat row describing one element by name, type, cable mark, core count, cross-section, length and
 * a save flag. All seven values are set in one constructor call.
 */
namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class ListElementTKZ
{
    public ListElementTKZ(string nameElementTKZ, string typeElementTKZ, string markaCabelTKZ,
        double quantityCablCoreTKZ, double cableCrossSectionTKZ, double cableLenghtTKZ, bool saveTKZ)
    {
        NameElementTKZ = nameElementTKZ;
        TypeElementTKZ = typeElementTKZ;
        MarkaCabelTKZ = markaCabelTKZ;
        // The core count is a double here, while EquipmentBase.NumberOfVeins is an int, so copying
        // it into NumberOfVeins needs an explicit cast.
        QuantityCablCoreTKZ = quantityCablCoreTKZ;
        CableCrossSectionTKZ = cableCrossSectionTKZ;
        CableLenghtTKZ = cableLenghtTKZ;
        SaveTKZ = saveTKZ;
    } 

    public double CableCrossSectionTKZ { get; set; }
    public double CableLenghtTKZ { get; set; }
    public string MarkaCabelTKZ { get; set; }
    public string NameElementTKZ { get; set; }
    public double QuantityCablCoreTKZ { get; set; }
    public bool SaveTKZ { get; set; }
    public string TypeElementTKZ { get; set; }
}
