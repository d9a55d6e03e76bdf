/*
 * Main section of the settings: four check flags and the equipment list. The list stays null until
 * it is assigned.
 */
using System.Collections.ObjectModel;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings;

public class MainSettings
{
    public bool IsChekIk1Data { get; set; }
    public bool IsChekIk2Data { get; set; }
    public bool IsChekIk3Data { get; set; }
    public bool IsChekIkydData { get; set; }
    public ObservableCollection<EquipmentBase> Equipments { get; set; }
}
