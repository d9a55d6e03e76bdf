/*
 * Contract for collecting selected family instances, electrical systems, the plan selection and
 * the system names of given instances, and for listing the element ids to show for a set of
 * circuits. It also applies halftone display to the chosen ids on a UI document, with an integer
 * mode choosing the variant, and later resets it.
 */
namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Abstractions
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.UI;
    using BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface ISelectedElementsService
    {
        List<FamilyInstance> GetSelectedElements();
        List<ElectricalSystem> GetElectricalSystems();
        SelectedElements GetSelectedElementsInPlan();
        List<string> GetSelectedElementElectricalSystems(List<FamilyInstance> familyInstances);
        List<ElementId> GetElementIdsForShow(ObservableCollection<ElectricalCircuit> electricalCircuits);
        void SetHalftoneSettings(UIDocument uIDocument, List<ElementId> selectedIds, int mode);
        void ResetHalftoneSettings(UIDocument uIDocument);
    }
}
