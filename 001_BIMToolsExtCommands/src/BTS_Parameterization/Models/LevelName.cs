/*
 * Copies a level name into a configured parameter for every non-view-specific element that has
 * that parameter and some level parameter. The level comes from the first source that applies:
 * family level, a non-empty family base level, MEP start level, then plain level. In each case the
 * level's display string is used. All writes run in one transaction, and each element that throws
 * is added by id to the returned error.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

public class LevelName : IParameterizationCommand
{
	private readonly Document _doc;
	private readonly FamilyParameterData _familyParameterNames;

	public LevelName(Document doc, FamilyParameterData familyParameterNames)
	{
		_doc = doc;
		_familyParameterNames = familyParameterNames;
		Name = "Имя уровня";
	}

	public string Name { get; set; }

	public ParameterizationError Execute()
	{
		var error = new ParameterizationError { CommandName = Name, Ids = [] };

		using (var t = new Transaction(_doc, Name))
		{
			t.Start();

			// Only elements with a family level, an MEP start level or a plain level pass, which is
			// why the base-level and plain level branches below are reached only through those first
			// checks failing.
			var elements = new FilteredElementCollector(_doc).WhereElementIsNotElementType().ToElements()
				.Where(e => e.Category != null && e.get_BoundingBox != null && !e.ViewSpecific
							&& e.Category.Id.IntegerValue != -2008139
							&& e.Category.Id.IntegerValue != -2008141
							&& (e.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM) is not null ||
								e.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM) is not null ||
								e.get_Parameter(BuiltInParameter.LEVEL_PARAM) is not null)
							&& e.LookupParameter(_familyParameterNames.LevelName) is not null).ToList();

			foreach (var element in elements)
			{
				if (element is null)
				{
					continue;
				}

				try
				{
					// Family level wins even when its display string is empty, whereas base level
					// is used only if non-empty.
					if (element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM) is not null)
					{
						element.LookupParameter(_familyParameterNames.LevelName)
							.Set(element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM).AsValueString());
					}
					else if (element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM) is not null &&
							 element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).AsValueString() !=
							 string.Empty)
					{
						element.LookupParameter(_familyParameterNames.LevelName)
							.Set(element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).AsValueString());
					}
					else if (element.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM) is not null)
					{
						element.LookupParameter(_familyParameterNames.LevelName)
							.Set(element.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsValueString());
					}
					else
					{
						// Here neither family level nor start level exists, so the filter
						// guarantees that the plain level parameter is present.
						element.LookupParameter(_familyParameterNames.LevelName)
							.Set(element.get_Parameter(BuiltInParameter.LEVEL_PARAM).AsValueString());
					}
				}
				catch (Exception)
				{
					// A failed element keeps its old value and does not stop the others.
					error.Ids.Add(element.Id.IntegerValue);
				}
			}

			t.Commit();
		}

		return error;
	}
}
