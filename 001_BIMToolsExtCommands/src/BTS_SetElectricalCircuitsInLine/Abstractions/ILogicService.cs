/*
 * Contract for assigning electrical circuits to family instances. It takes the instances, the
 * observable circuit list, a Config and a list of integer radio-button positions.
 */
namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions
{
    using Autodesk.Revit.DB;
    using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface ILogicService
    {
        void SetElectricalSystemsInElements(List<FamilyInstance> familyInstances, ObservableCollection<ElectricalCircuit> electricalCircuits, Config config, List<int> radioButtonsPosition);
    }
}
