/*
 * Fills the quantity parameter "CYNENIA_Спецификация количество" with a value that depends on how
 * each element is counted. Family instances whose unit is metres, and all conduits, cable trays
 * and ducts that have the parameter, get their length in metres. Other instances that have a unit
 * parameter get 1, and "OSTEC_UF - ШП - Шпильки" instances get 0.5 or 1 depending on their length.
 * Setparamspec first builds every target list from the document and the shared id list, then
 * writes all of them in one transaction. Ducts also receive the name from their type.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Miratia.Common;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_SetParameter;

/// <summary>
/// класс, содержащий команды записи параметров
/// </summary>
[Transaction(TransactionMode.Manual)]
internal class SetParamSpec: SetLamps
{
    /// <summary>
    /// Fills "CYNENIA_Спецификация количество" on every qualifying instance, curve and duct in one
    /// transaction; returns Cancelled unless the dialog was confirmed with this option checked.
    /// </summary>
    public static Result Setparamspec(Document doc, Command form)
    {        
        if (form.DialogResult == System.Windows.Forms.DialogResult.OK && form.cheksetparamspec == true)
        {
            // Only writable, located instances that are not the stud family are collected here.
            // Their ids form the pool that is later split into length-measured and piece-counted
            // elements.
            List<FamilyInstance> list = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).
                Where(f => f.LookupParameter("CYNENIA_Спецификация количество") != null && f.Location != null && !(f.Name.Contains("OSTEC_UF - ШП - Шпильки"))).
                Where(f => !f.LookupParameter("CYNENIA_Спецификация количество").IsReadOnly).Cast<FamilyInstance>().ToList();

            var ids = new List<ElementId>();
            foreach (Element el in list)
            {
                ids.Add(el.Id);
            }
           
            // Returns before any transaction is opened, so nothing is written when no ordinary
            // instance qualifies, even if ducts, trays or studs exist.
            if (ids.Count == 0) return Result.Cancelled;

            // The stud family is collected separately and is not checked for a read-only
            // parameter, unlike the list above.
            List<FamilyInstance> setlist = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).
                Where(f => f.LookupParameter("CYNENIA_Спецификация количество") != null && f.Location != null && f.Name.Contains("OSTEC_UF - ШП - Шпильки")).Cast<FamilyInstance>().ToList();
            // The unit is first read from the type. Only the exact strings "м" and "м." mark an
            // element as measured by length.
            List<FamilyInstance> trayforarmatureset = new FilteredElementCollector(doc, ids).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().
                Where(f => f.Symbol.LookupParameter("ADSK_Единица измерения") != null).Where(f => f.Symbol.LookupParameter("ADSK_Единица измерения").AsString() != null).
                Where(f => f.Symbol.LookupParameter("ADSK_Единица измерения").AsString().Equals("м") || f.Symbol.LookupParameter("ADSK_Единица измерения").AsString().Equals("м.")).ToList();

            // The unit is then read from the instance itself, so the unit may be set on either
            // level.
            trayforarmatureset.AddRange(new FilteredElementCollector(doc, ids).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().
                Where(f => f.LookupParameter("ADSK_Единица измерения") != null).Where(f => f.LookupParameter("ADSK_Единица измерения").AsString() != null).
                Where(f => f.LookupParameter("ADSK_Единица измерения").AsString().Equals("м") || f.LookupParameter("ADSK_Единица измерения").AsString().Equals("м.")).ToList());

            // Conduits and cable trays are taken from the whole document.
            List<Element> trayforarmature = new FilteredElementCollector(doc).OfClass(typeof(Conduit)).UnionWith(
                new FilteredElementCollector(doc).OfClass(typeof(CableTray))).Cast<Element>()
                .Where(f => f.LookupParameter("CYNENIA_Спецификация количество") != null).ToList();

            //исключаем элементы, расчитанные по длине
            foreach(var item in trayforarmatureset)
            {
                // Removing the length-measured ids leaves in ids only the elements that should be
                // counted as whole pieces.
                ids.Remove(item.Id);
            }

            // Both id-restricted collectors are built only when ids is non-empty, so they are
            // never handed an empty id list.
            List<FamilyInstance> derivativeArmature = ids.Count == 0 ? new List<FamilyInstance>() : new FilteredElementCollector(doc, ids).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().
                Where(f => f.Symbol.LookupParameter("ADSK_Единица измерения") != null).ToList();
            if (ids.Count > 0) derivativeArmature.AddRange(new FilteredElementCollector(doc, ids).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().
                Where(f => f.LookupParameter("ADSK_Единица измерения") != null).ToList());

            // Ducts qualify here only if their type has "EKF_Diameter" and they expose a volume
            // value.
            List<Duct> ductforduct = new FilteredElementCollector(doc).OfClass(typeof(Duct))
                .Cast<Duct>().Where(f => f.get_Parameter(BuiltInParameter.RBS_CURVE_VOLUME_PARAM) != null)
                .Where(f => f.LookupParameter("CYNENIA_Спецификация количество") != null && f.DuctType.LookupParameter("EKF_Diameter") != null).ToList();

            // This list has no type check, so a duct can also match the list above and be written
            // in both loops.
            List<Duct> ducts = new FilteredElementCollector(doc).OfClass(typeof(Duct))
                .Cast<Duct>().Where(f => f.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH) != null && f.get_Parameter(BuiltInParameter.RBS_CURVE_SURFACE_AREA) != null)
                .Where(f => f.LookupParameter("CYNENIA_Спецификация количество") != null).ToList();
            // count is incremented once per written element in each of the six loops. It is the
            // number shown in the final dialog.
            int count = 0;
            using Transaction t = new Transaction(doc);
            t.Start("Запись параметра CYNENIA_Спецификация количество");            
            
                foreach (FamilyInstance tray in derivativeArmature)
                {
                    // Piece-counted instances get 1.0 regardless of their geometry.
                    tray.LookupParameter("CYNENIA_Спецификация количество").Set(1.0);
                count++;
                }
                foreach (FamilyInstance typetray in trayforarmatureset)
                {
                    // Revit stores lengths internally in feet, and 0.3048 converts them to metres.
                    // For example, 10 ft becomes 3.048 m, kept at three decimals by the rounding
                    // below.
                    double length = typetray.LookupParameter("Длина").AsDouble() * 0.3048;
                    typetray.LookupParameter("CYNENIA_Спецификация количество").Set(Math.Round(length, 3));
                count++;
                }
                foreach (var familyInstance in setlist)
                { 
                    // MainConstants.MillimeterMultiplier scales the stored length before it is
                    // compared with 1000. Studs under that threshold count as 0.5 and the rest as
                    // 1.0.
                    double length = familyInstance.LookupParameter("Длина").AsDouble() * MainConstants.MillimeterMultiplier;
                    if (length < 1000)
                    familyInstance.LookupParameter("CYNENIA_Спецификация количество").Set(0.5);
                    else
                    familyInstance.LookupParameter("CYNENIA_Спецификация количество").Set(1.0);
                    count++;
                }
                foreach (var element in trayforarmature)
                {
                    // Conduits and cable trays use the built-in curve length instead of a "Длина"
                    // parameter, converted to metres the same way.
                    double length = element.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble() * 0.3048;
                    element.LookupParameter("CYNENIA_Спецификация количество").Set(Math.Round(length, 3));
                count++;
                }
                foreach (var duct in ductforduct)
                {
                    double length = duct.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble() * 0.3048;
                    duct.LookupParameter("CYNENIA_Спецификация количество").Set(Math.Round(length , 3));                   
                    // The duct's name is copied from its type's "EKF_Наименование" with no check
                    // that the parameter exists.
                    duct.LookupParameter("ADSK_Наименование").Set(duct.DuctType.LookupParameter("EKF_Наименование").AsString());
                count++;
                }
                foreach (var duct in ducts)
                {
                    double length = duct.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble() * 0.3048;
                    duct.LookupParameter("CYNENIA_Спецификация количество").Set(Math.Round(length , 3));                   
                    // In this loop the name is copied only when the type actually has
                    // "EKF_Наименование".
                    if (duct.DuctType.LookupParameter("EKF_Наименование") != null)
                        duct.LookupParameter("ADSK_Наименование").Set(duct.DuctType.LookupParameter("EKF_Наименование").AsString());
                count++;
                }
            // All writes become permanent in this single commit. The summary dialog appears only
            // after it.
            t.Commit();
            TaskDialog.Show("Запись CYNENIA_Спецификация количество", $"Обработано {count.ToString()} экземпляров.");
            return Result.Succeeded;
        }
        else
            return Result.Cancelled;
    }  
}
