/*
 * Plain data object with the same IEquipment members as EquipmentBase. It has no change
 * notification and no Revit ElementId, so its values carry no Revit type.
 */
using System.Collections.ObjectModel;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Abstractions;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class EquipmentBaseData : IEquipment
{
    public double CableCrossSection { get; set; }
    public double CableLength { get; set; }
    public string CableMark { get; set; }
    /// <summary>
    /// Unlike EquipmentBase, this starts null instead of as an empty collection; it must be
    /// assigned before items are added.
    /// </summary>
    public ObservableCollection<string> EquipmentTypes { get; set; }

    public bool IsEnabledCableCrossSection { get; set; }

    public bool IsEnabledCableLength { get; set; }

    public bool IsEnabledCableMark { get; set; }

    public bool IsEnabledEquipmentTypes { get; set; }
    public bool IsEnabledNumberOfVeins { get; set; }
    public string Name { get; set; }
    public int NumberOfVeins { get; set; }
    public bool Save { get; set; }
    /// <summary>
    /// Selected is a plain property here, so setting it raises no event.
    /// </summary>
    public bool Selected { get; set; }
    public int SelectedIndexEquipmentType { get; set; }
    public string SelectedType { get; set; }
}
