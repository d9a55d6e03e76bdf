/*
 * Describes one piece of equipment as a bindable MVVM Light object that implements IEquipment. It
 * carries a name, the Revit ElementId, cable data, the chosen type and flags for which fields are
 * editable.
 */
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using GalaSoft.MvvmLight;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Abstractions;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class EquipmentBase : ViewModelBase, IEquipment
{
    /// <summary>
    /// Starts as an empty collection rather than null, so a view can bind to it at once.
    /// </summary>
    private ObservableCollection<string> _equipmentTypes = new();
    private bool _selected;

    public double CableCrossSection { get; set; }
    public double CableLength { get; set; }
    public string CableMark { get; set; }

    /// <summary>
    /// PropertyChanged fires only when the whole collection is replaced; item adds and removes are
    /// reported by the ObservableCollection itself.
    /// </summary>
    public ObservableCollection<string> EquipmentTypes
    {
        get => _equipmentTypes;
        set
        {
            _equipmentTypes = value;
            RaisePropertyChanged();
        }
    }

    public ElementId Id { get; set; }
    public bool IsEnabledCableCrossSection { get; set; }
    public bool IsEnabledCableLength { get; set; }
    public bool IsEnabledCableMark { get; set; }
    public bool IsEnabledEquipmentTypes { get; set; }
    public bool IsEnabledNumberOfVeins { get; set; }
    public string Name { get; set; }
    public int NumberOfVeins { get; set; }
    public bool Save { get; set; }

    /// <summary>
    /// Selected and EquipmentTypes are the only members here that notify bindings. The other
    /// properties are plain auto-properties, so a change made from code does not refresh an already
    /// bound view.
    /// </summary>
    public bool Selected
    {
        get => _selected;
        set
        {
            _selected = value;
            RaisePropertyChanged();
        }
    }

    public int SelectedIndexEquipmentType { get; set; }
    public string SelectedType { get; set; }
}
