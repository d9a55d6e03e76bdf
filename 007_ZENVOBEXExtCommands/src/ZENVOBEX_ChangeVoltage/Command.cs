/*
 * Switches the voltage of the circuits of the selected fixtures or equipment between a three-phase
 * and a single-phase level by rebuilding each circuit. Execute reads four voltage-type family
 * symbols and the project's parameter names, then gathers elements from the current selection or
 * from a pick. It finds one circuit per element and passes each distinct circuit to ChangeVoltage.
 * ChangeVoltage deletes the circuit, sets voltage and pole count on its elements, and recreates it
 * on the same panel with a temporary instance of the target symbol. It then restores the cable
 * data and slot and appends a line to Result_Mess, which is shown once all circuits are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Miratia.Common;

#nullable disable
namespace ZENVOBEX.ExtCommands.ZENVOBEX_ChangeVoltage
{
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  public class Command : IExternalCommand
  {
    private const string Caption = "Изменить напряжение цепи";
    /// <summary>
    /// Collects one line per changed circuit across ChangeVoltage calls; it starts null, which
    /// string concatenation treats as empty.
    /// </summary>
    private string Result_Mess;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      UIApplication application = commandData.Application;
      UIDocument activeUiDocument = commandData.Application.ActiveUIDocument;
      Document document = activeUiDocument.Document;
      Selection selection = activeUiDocument.Selection;
      MetricService.SendMetrics("Изменить напряжение цепи", "ZENVOBEX_ChangeVoltage", application.Application.VersionNumber);
      // The project information element carries the extensible storage entry from which the names
      // of the voltage, pole and cable parameters are read.
      Element projectInfo = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_ProjectInformation).ToElements().First();
      FamilyParameterData parameterNamesFromExtensibleStorage = MainService.GetParameterNamesFromExtensibleStorage(projectInfo);
      IList<Reference> references = null;
      ElectricalSystem electricalSystem = null;
      FilteredElementCollector elementCollector = new FilteredElementCollector(document);
      // All four voltage types must be loaded; each one supplies both the target voltage value and
      // the symbol of the temporary instance placed into the rebuilt circuit.
      Element symbol230 = elementCollector.OfClass(typeof(FamilySymbol)).Where(i => i.Name == "230 В").FirstOrDefault();
      Element symbol400 = elementCollector.OfClass(typeof(FamilySymbol)).Where(i => i.Name == "400 В").FirstOrDefault();
      Element symbol220 = elementCollector.OfClass(typeof(FamilySymbol)).Where(i => i.Name == "220 В").FirstOrDefault();
      Element symbol380 = elementCollector.OfClass(typeof(FamilySymbol)).Where(i => i.Name == "380 В").FirstOrDefault();
      if (symbol230 == null || symbol400 == null || symbol220 == null || symbol380 == null)
      {
        TaskDialog.Show("Изменить напряжение цепи", "Загрузите семейство: CYNENIA_EF_э_ПС_КР (изменение напряжения).rfa");
        return Result.Failed;
      }
      double voltage230 = symbol230.LookupParameter(parameterNamesFromExtensibleStorage.Voltage).AsDouble();
      double voltage400 = symbol400.LookupParameter(parameterNamesFromExtensibleStorage.Voltage).AsDouble();
      double voltage220 = symbol220.LookupParameter(parameterNamesFromExtensibleStorage.Voltage).AsDouble();
      double voltage380 = symbol380.LookupParameter(parameterNamesFromExtensibleStorage.Voltage).AsDouble();
      // Pole counts written to the circuit elements: one for the single-phase targets and three
      // for the three-phase ones.
      int singlePhasePoles = 1;
      int threePhasePoles = 3;
      try
      {
        // A preselection takes priority; only when nothing is selected is the user asked to pick,
        // limited by FilterFI to fixtures and equipment.
        if (selection.GetElementIds().Count<ElementId>() > 0)
        {
          List<ElementId> list = selection.GetElementIds().ToList<ElementId>();
          List<Reference> referenceList = new List<Reference>();
          foreach (ElementId elementId in list)
          {
            Element selectedElement = document.GetElement(elementId);
            Reference reference = new Reference(selectedElement);
            referenceList.Add(reference);
          }
          references = referenceList;
        }
        else
          references = selection.PickObjects(ObjectType.Element, new FilterFI());
        List<Element> elementList = new List<Element>();
        // This pass only checks that at least one element is in a circuit; an element that is not
        // a FamilyInstance (so the cast gives null) or that otherwise throws is skipped by the
        // empty catch.
        foreach (Reference reference in references)
        {
          try
          {
            FamilyInstance familyInstance = document.GetElement(reference) as FamilyInstance;
            electricalSystem = familyInstance.MEPModel.GetElectricalSystems().FirstOrDefault();
            if (electricalSystem != null)
              elementList.Add(familyInstance);
          }
          catch
          {
          }
        }
        if (elementList.Count == 0)
        {
          new TaskDialog("Изменить напряжение цепи")
          {
            MainContent = "Выберите элементы, подключенные в электрическую цепь",
            MainIcon = TaskDialogIcon.TaskDialogIconInformation
          }.Show();
          return Result.Failed;
        }
        else
        {
          // The group wraps the three transactions of every ChangeVoltage call, and Assimilate
          // merges them into a single undo step.
          using (TransactionGroup transactionGroup = new TransactionGroup(document, "Изменить напряжение цепи"))
          {
            transactionGroup.Start();
            // Each circuit is changed once, however many of its elements are selected.
            List<string> changedCircuits = new List<string>();
            foreach (Reference reference in references)
            {
              try
              {
                FamilyInstance element = document.GetElement(reference) as FamilyInstance;
                ISet<ElectricalSystem> electricalSystems = element.MEPModel.GetElectricalSystems();
                // The circuit found for the previous element is cleared, so an element with no
                // circuit to change is skipped below.
                electricalSystem = null;
                // Equipment can both feed circuits and be a load on one; circuits whose panel name
                // equals the equipment's own panel name are ones it feeds, so the first other
                // circuit, the one supplying it, is taken.
                if (element.Category.Id.IntegerValue == (int) BuiltInCategory.OST_ElectricalEquipment)
                {
                  foreach (ElectricalSystem system in electricalSystems)
                  {
                    if (system.PanelName.Equals(element.get_Parameter(BuiltInParameter.RBS_ELEC_PANEL_NAME).AsString()))
                      continue;
                    electricalSystem = system;
                    break;
                  }
                }
                else
                {
                  // For a fixture the first circuit returned is used.
                  foreach (ElectricalSystem system in electricalSystems)
                  {
                    electricalSystem = system;
                    break;
                  }
                }
                if (electricalSystem == null)
                  continue;
              }
              catch
              {
                continue;
              }
              // The key joins panel name and circuit name, e.g. panel P1 and circuit 3 give
              // "P1\n3", so two elements on the same circuit map to one key.
              if (changedCircuits.Contains(electricalSystem.PanelName + "\n" + electricalSystem.Name))
                continue;
              changedCircuits.Add(electricalSystem.PanelName + "\n" + electricalSystem.Name);
              Result result = Result.Succeeded;
              // The current voltage text picks the opposite level: 400 В goes to 230 В and 380 В
              // to 220 В with one pole, while 230 В goes to 400 В and 220 В to 380 В with three
              // poles; any other voltage leaves the circuit untouched but still marks it as
              // changed.
              if (electricalSystem.get_Parameter(BuiltInParameter.RBS_ELEC_VOLTAGE).AsValueString() == "400 В")
                result = this.ChangeVoltage(document, electricalSystem, symbol230, voltage230, singlePhasePoles, parameterNamesFromExtensibleStorage);
              else if (electricalSystem.get_Parameter(BuiltInParameter.RBS_ELEC_VOLTAGE).AsValueString() == "380 В")
                result = this.ChangeVoltage(document, electricalSystem, symbol220, voltage220, singlePhasePoles, parameterNamesFromExtensibleStorage);
              else if (electricalSystem.get_Parameter(BuiltInParameter.RBS_ELEC_VOLTAGE).AsValueString() == "230 В")
                result = this.ChangeVoltage(document, electricalSystem, symbol400, voltage400, threePhasePoles, parameterNamesFromExtensibleStorage);
              else if (electricalSystem.get_Parameter(BuiltInParameter.RBS_ELEC_VOLTAGE).AsValueString() == "220 В")
                result = this.ChangeVoltage(document, electricalSystem, symbol380, voltage380, threePhasePoles, parameterNamesFromExtensibleStorage);
              // A failure returns before Assimilate, so no result dialog is shown.
              if (result == Result.Failed)
                return Result.Failed;
            }
            transactionGroup.Assimilate();
            new TaskDialog("Изменить напряжение цепи")
            {
              MainContent = this.Result_Mess,
              MainIcon = TaskDialogIcon.TaskDialogIconInformation
            }.Show();
          }
        }
      }
      catch
      {
        return Result.Failed;
      }
      return Result.Succeeded;
    }

    /// <summary>
    /// Rebuilds one circuit at the voltage of elem in three transactions that must run in this
    /// order: the old circuit must be gone before its elements can form a new one, and the new
    /// circuit must exist before its slot and parameters can be set.
    /// </summary>
    private Result ChangeVoltage(
      Document doc,
      ElectricalSystem system,
      Element elem,
      double voltage,
      int polus,
      FamilyParameterData familyParameterNames)
    {
      // Name, load name, cable data, panel and slot are read before the circuit is deleted, since
      // they are restored on the new circuit.
      string systemName = system.Name;
      string loadName = system.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME).AsString();
      double cableLength = system.LookupParameter(familyParameterNames.CableLength).AsDouble();
      string cableSection = system.LookupParameter(familyParameterNames.CableNumberAndCrossSectionOfConductors).AsString();
      string cableMark = system.LookupParameter(familyParameterNames.CableMark).AsString();
      string layoutMethod = system.LookupParameter(familyParameterNames.LayoutMethod).AsString();
      FamilyInstance tempInstance = null;
      ElectricalSystem newSystem = null;
      FamilyInstance panel = system.BaseEquipment;
      int oldSlot = system.StartSlot;
      IList<ElementId> elementIds = new List<ElementId>();
      // The element set is kept after the circuit is deleted and iterated again to set voltage and
      // poles.
      ElementSet systemElements = system.Elements;
      foreach (FamilyInstance instance in systemElements)
        elementIds.Add(instance.Id);
      using (Transaction transaction = new Transaction(doc))
      {
        transaction.Start(Caption);
        XYZ origin = new XYZ(0.0, 0.0, 0.0);
        FamilySymbol symbol = (FamilySymbol) elem;
        if (!symbol.IsActive)
          symbol.Activate();
        // A temporary instance of the target voltage type is placed at the origin and added to the
        // new circuit's members; it is deleted once the circuit exists.
        tempInstance = doc.Create.NewFamilyInstance(origin, symbol, StructuralType.NonStructural);
        doc.Delete(system.Id);
        foreach (FamilyInstance instance in systemElements)
        {
          try
          {
            Parameter voltageParameter = instance.LookupParameter(familyParameterNames.Voltage);
            // Read-only parameters are skipped silently; a missing parameter gives null and
            // throws, which is reported as a voltage parameter that must be an instance parameter.
            if (!voltageParameter.IsReadOnly)
              voltageParameter.Set(voltage);
            Parameter polesParameter = instance.LookupParameter(familyParameterNames.NumOfPoles);
            if (!polesParameter.IsReadOnly)
              polesParameter.Set(polus);
          }
          catch
          {
            new TaskDialog(Caption)
            {
              MainContent = "Измените параметр напряжения на параметр экземпляра",
              MainIcon = TaskDialogIcon.TaskDialogIconInformation
            }.Show();
            return Result.Failed;
          }
        }
        elementIds.Add(tempInstance.Id);
        transaction.Commit();
      }
      using (Transaction transaction = new Transaction(doc))
      {
        transaction.Start(Caption);
        newSystem = ElectricalSystem.Create(doc, elementIds, ElectricalSystemType.PowerCircuit);
        try
        {
          // If the panel cannot take the new voltage, the user is told to change the supply's
          // voltage type, but the circuit is still committed without a panel.
          newSystem.SelectPanel(panel);
        }
        catch
        {
          new TaskDialog(Caption)
          {
            MainContent = "Измените тип напряжения источника питания",
            MainIcon = TaskDialogIcon.TaskDialogIconInformation
          }.Show();
        }
        transaction.Commit();
      }
      using (Transaction transaction = new Transaction(doc))
      {
        transaction.Start(Caption);
        // The slot is read while the circuit still holds the temporary instance.
        int newSlot = newSystem.StartSlot;
        doc.Delete(tempInstance.Id);
        // The panel's schedule is matched by panel name; if none exists, one is created from the
        // template named "Силовой щит".
        PanelScheduleView scheduleView = new FilteredElementCollector(doc).OfClass(typeof(PanelScheduleView)).Cast<PanelScheduleView>().Where(v => doc.GetElement(v.GetPanel()).Name == panel.Name).FirstOrDefault();
        if (scheduleView == null)
        {
          PanelScheduleTemplate template = new FilteredElementCollector(doc).OfClass(typeof(PanelScheduleTemplate)).Cast<PanelScheduleTemplate>().Where(sh => sh.Name == "Силовой щит").FirstOrDefault();
          scheduleView = PanelScheduleView.CreateInstanceView(doc, template.Id, panel.Id);
        }
        newSystem.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME).Set(loadName);
        newSystem.LookupParameter(familyParameterNames.CableLength).Set(cableLength);
        newSystem.LookupParameter(familyParameterNames.CableNumberAndCrossSectionOfConductors).Set(cableSection);
        newSystem.LookupParameter(familyParameterNames.CableMark).Set(cableMark);
        newSystem.LookupParameter(familyParameterNames.LayoutMethod).Set(layoutMethod);
        // When the rebuilt circuit got a different name, its row is moved back to the old slot's
        // row; e.g. old slot 5 and new slot 12 move row 13 to row 6, both in column 2.
        if (newSystem.Name != systemName)
          scheduleView.MoveSlotTo(newSlot + 1, 2, oldSlot + 1, 2);
        transaction.Commit();
      }
      string newVoltage = newSystem.get_Parameter(BuiltInParameter.RBS_ELEC_VOLTAGE).AsValueString();
      string circuitNumber = newSystem.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_NUMBER).AsString();
      // Adds one line per circuit, using the voltage and circuit number read after the last
      // commit.
      this.Result_Mess = this.Result_Mess + "Напряжение цепи " + circuitNumber + " изменено на " + newVoltage + "\n";
      return Result.Succeeded;
    }
  }
}
