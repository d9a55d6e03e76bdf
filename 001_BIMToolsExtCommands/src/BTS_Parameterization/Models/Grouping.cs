/*
 * Assigns a group label and a sort key to model elements through the Grouping and Sorting
 * parameters named in FamilyParameterData. One transaction collects non-type, non-view-specific
 * elements that carry both parameters. A family instance whose family name has none of the listed
 * substrings, or contains x_OSTEC, gets the catch-all label with key 99. Other instances and all
 * non-family elements are classified by category, and categories outside the switch keep their
 * current values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

internal class Grouping : IParameterizationCommand
{
    private readonly Document _doc;

    private readonly FamilyParameterData _familyParameterNames;

    public Grouping(Document doc, FamilyParameterData familyParameterNames)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        Name = "Группирование";
    }

    public string Name { get; set; }

    public ParameterizationError Execute()
    {
        var error = new ParameterizationError
        {
            CommandName = Name,
            Ids = new List<int>()
        };

        using (var transaction = new Transaction(_doc, Name))
        {
            transaction.Start();

            // Both target parameters must exist, because every branch below writes the label and
            // the key as a pair.
            var elements = new FilteredElementCollector(_doc)
                .WhereElementIsNotElementType()
                .ToElements()
                .Where(e => e.Category != null && e.get_BoundingBox != null
                                               && !e.ViewSpecific
                                               && e.Category.Id.IntegerValue != -2008139
                                               && e.Category.Id.IntegerValue != -2008141
                                               && e.LookupParameter(_familyParameterNames.Grouping) != null
                                               && e.LookupParameter(_familyParameterNames.Sorting) != null)
                .ToList();
            foreach (var element in elements)
                try
                {
                    if (element != null)
                    {
                        // Elements that are not family instances (trays, conduits) have no family
                        // name to check and go straight to the category switch.
                        var instance = element as FamilyInstance;
                        // Because && binds tighter than ||, the bracket reads as "none of the
                        // listed substrings present, or x_OSTEC present". Example: a family name
                        // containing OSTEC_MB but not x_OSTEC fails the test and reaches the
                        // switch, while one containing x_OSTEC_MB passes and gets the catch-all
                        // values.
                        if (instance != null && (!instance.Symbol.FamilyName.Contains("(нагрузка)")
                            && !instance.Symbol.FamilyName.Contains("Вспомог")  
                            && !instance.Symbol.FamilyName.Contains("Отверстие")
                            && !instance.Symbol.FamilyName.Contains("OSTEC_MB")      
                            && !instance.Symbol.FamilyName.Contains("OSTEC_MC")      
                            && !instance.Symbol.FamilyName.Contains("OSTEC_MF")      
                            && !instance.Symbol.FamilyName.Contains("OSTEC_MW")      
                            && !instance.Symbol.FamilyName.Contains("OSTEC_MWV")     
                            && !instance.Symbol.FamilyName.Contains("OSTEC_MM")     
                            || instance.Symbol.FamilyName.Contains("x_OSTEC")))
                        {
                            element?.LookupParameter(_familyParameterNames.Grouping)?.Set("Прочее");
                            element?.LookupParameter(_familyParameterNames.Sorting)?.Set("99");
                            // continue skips the category switch, so the catch-all values are not
                            // overwritten.
                            continue;
                        }

                        // The category id is cast to BuiltInCategory, and a category without a
                        // case here gets no write at all.
                        switch ((BuiltInCategory)element.Category.Id.IntegerValue)
                        {
                            case BuiltInCategory.OST_LightingFixtures:
                                element?.LookupParameter(_familyParameterNames.Grouping)
                                    ?.Set("Оборудование осветительное");
                                element?.LookupParameter(_familyParameterNames.Sorting)?.Set("2");
                                break;
                        
                            case BuiltInCategory.OST_ElectricalEquipment:
                                element?.LookupParameter(_familyParameterNames.Grouping)?.Set("Электрооборудование");
                                element?.LookupParameter(_familyParameterNames.Sorting)?.Set("1");
                                break;
                            case BuiltInCategory.OST_CableTray:
                            case BuiltInCategory.OST_CableTrayFitting:
                                element?.LookupParameter(_familyParameterNames.Grouping)
                                    ?.Set("Системы кабеленесущие");
                                element?.LookupParameter(_familyParameterNames.Sorting)?.Set("3");
                                break;

                            case BuiltInCategory.OST_ElectricalFixtures:
                            case BuiltInCategory.OST_LightingDevices:
                            case BuiltInCategory.OST_DataDevices:
                                // Within these device categories the family name decides: a name
                                // containing _КР or _КУ gets the same label and key 5 that
                                // conduits get below, and anything else gets key 4.
                                if (instance.Symbol.FamilyName.Contains("_КР") ||
                                    instance.Symbol.FamilyName.Contains("_КУ"))
                                {
                                    element?.LookupParameter(_familyParameterNames.Grouping)?.Set("Материалы");
                                    element?.LookupParameter(_familyParameterNames.Sorting)?.Set("5");
                                }
                                else
                                {
                                    element?.LookupParameter(_familyParameterNames.Grouping)
                                        ?.Set("Изделия электроустановочные");
                                    element?.LookupParameter(_familyParameterNames.Sorting)?.Set("4");
                                }

                                break;
                            
                            // Conduits and their fittings share label and key with the marked
                            // device families above, so both sort together under key 5.
                            case BuiltInCategory.OST_Conduit:
                            case BuiltInCategory.OST_ConduitFitting:
                                element?.LookupParameter(_familyParameterNames.Grouping)?.Set("Материалы");
                                element?.LookupParameter(_familyParameterNames.Sorting)?.Set("5");
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    // A failing element is recorded by id and the loop continues; any write made
                    // to it before the exception remains.
                    error.Ids.Add(element.Id.IntegerValue);
                }

            // Commits all labels written, including those on elements processed after a recorded
            // failure.
            transaction.Commit();
        }

        return error;
    }
}
