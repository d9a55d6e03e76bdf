/*
 * Renames electrical circuits after the loads they feed. Execute picks the elements to scan from
 * the combo box text: those in the active view, the selection passed in, or by default all
 * non-view-specific elements in the document. Processing gathers circuits from these elements,
 * either directly or through connected family instances. Each circuit's name becomes the distinct,
 * sorted names of its elements joined by "; ". Everything runs in one transaction, and circuits
 * whose name cannot be set are recorded in the returned error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

public class LoadName : IParameterizationCommand
{
	private readonly Document _doc;
	private readonly List<Element> _selectedElements;
	private readonly string _textComboBox;
	private readonly FamilyParameterData _familyParameterNames;
	/// <summary>
	/// When false, any circuit feeding a lighting fixture keeps its current name.
	/// </summary>
	private readonly bool _isLighting;

	public string Name { get; set; }

	public LoadName(Document doc, List<Element> elements, string textComboBox,
		FamilyParameterData familyParameterNames, bool isLighting)
	{
		_doc = doc;
		_textComboBox = textComboBox;
		_familyParameterNames = familyParameterNames;
		_selectedElements = elements;
		_isLighting = isLighting;
		Name = "Имя нагрузки";
	}

	public ParameterizationError Execute()
	{
		var error = new ParameterizationError { CommandName = Name, Ids = [] };

		using (var t = new Transaction(_doc, Name))
		{
			t.Start();

			// Any text other than the two constants falls through to the whole-document scan.
			switch (_textComboBox)
			{
				case BIMTools.Library.Constants.ProcessElementsOnView:
					var currentViewElements = new FilteredElementCollector(_doc, _doc.ActiveView.Id).WhereElementIsNotElementType().ToElements()
						.Where(e => 
							e.Category is not null && 
							e.get_BoundingBox != null && 
							!e.ViewSpecific && 
							e.Category.Id.IntegerValue != -2008139 &&
							e.Category.Id.IntegerValue != -2008141).ToList();
					Processing(error, currentViewElements);
					break;
				case BIMTools.Library.Constants.ProcessSelectedElements:
					Processing(error, _selectedElements);
					break;
				default:
					var documentElements = new FilteredElementCollector(_doc).WhereElementIsNotElementType().ToElements()
						.Where(e =>
							e.Category is not null &&
							e.get_BoundingBox != null &&
							!e.ViewSpecific &&
							e.Category.Id.IntegerValue != -2008139 &&
							e.Category.Id.IntegerValue != -2008141).ToList();
					Processing(error, documentElements);
					break;
			}

			t.Commit();
		}

		return error;
	}

	private void Processing(ParameterizationError parametrizationError, List<Element> elements)
	{
		var electricalSystems = new List<ElectricalSystem>();

		foreach (var element in elements)
		{
			if (element is ElectricalSystem system)
			{
				// Only systems in the electrical circuit category are gathered directly.
				if (system.Category.Id.IntegerValue == (int)BuiltInCategory.OST_ElectricalCircuit)
				{
					electricalSystems.Add(system);
				}
			}

			if (element is FamilyInstance familyInstance)
			{
				// Instances with no MEP model are skipped here.
				if (familyInstance.MEPModel?.GetElectricalSystems() is not null)
				{
					electricalSystems.AddRange(MainService.GetElectricalSystemsFromFamilyInstances(familyInstance));
				}
			}
		}

		// Grouping by id removes duplicates of a circuit gathered both directly and through its
		// connected instances; only the first of each id is written.
		var systems = electricalSystems
			.GroupBy(x => x.Id)
			.ToList();

		if (systems.Any())
		{
			foreach (var group in systems)
			{
				var electricalSystem = group.FirstOrDefault();

				var skipCircuit = false;

				var names = new List<string>();

				// Each element is cast to FamilyInstance. The continue statements inside the
				// switch move on to the next element, so loads with an empty name add nothing
				// rather than an empty entry.
				foreach (FamilyInstance equipment in electricalSystem.Elements)
				{
					switch ((BuiltInCategory)equipment.Category.Id.IntegerValue)
					{
						case BuiltInCategory.OST_ElectricalEquipment:
							// Panels are named by their built-in panel name, not by the configured
							// load-name parameter.
							var nameElectricalEquipment = equipment.get_Parameter(BuiltInParameter.RBS_ELEC_PANEL_NAME)?.AsString();

							if (string.IsNullOrEmpty(nameElectricalEquipment))
							{
								continue;
							}

							names.Add(nameElectricalEquipment);

							break;

						case BuiltInCategory.OST_LightingFixtures:
							if (_isLighting)
							{
							// The instance value wins when non-empty; otherwise the type's value
							// is used.
							var nameLightingFixture = string.IsNullOrEmpty(equipment.LookupParameter(_familyParameterNames.LoadName)?.AsString())
								? equipment.Symbol.LookupParameter(_familyParameterNames.LoadName)?.AsString()
								: equipment.LookupParameter(_familyParameterNames.LoadName)?.AsString();

							if (string.IsNullOrEmpty(nameLightingFixture))
							{
								continue;
							}

							names.Add(nameLightingFixture);

							}
							else
							{
								// One lighting fixture is enough to leave the whole circuit's name
								// unchanged.
								skipCircuit = true;
							}

							break;

						default:
							var nameOther = string.IsNullOrEmpty(equipment.LookupParameter(_familyParameterNames.LoadName)?.AsString())
								? equipment.Symbol.LookupParameter(_familyParameterNames.LoadName)?.AsString()
								: equipment.LookupParameter(_familyParameterNames.LoadName)?.AsString();

							if (string.IsNullOrEmpty(nameOther))
							{
								continue;
							}

							names.Add(nameOther);

							break;
					}
				}

				if (skipCircuit)
				{
					continue;
				}

				// Example: names B, A, B become "A; B". If no load had a name, the circuit name is
				// set to an empty string.
				names = names.Distinct().OrderBy(x => x).ToList();

				try
				{
					electricalSystem.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME)
						.Set(string.Join("; ", names));
				}
				catch (Exception)
				{
					parametrizationError.Ids.Add(electricalSystem.Id.IntegerValue);
				}
			}
		}
	}
}
