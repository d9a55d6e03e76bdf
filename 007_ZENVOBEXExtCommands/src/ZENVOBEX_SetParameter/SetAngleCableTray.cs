/*
 * Writes a slope value into a shared parameter, found by a fixed GUID, on every cable tray in the
 * document within one transaction, then reports completion in a task dialog. It runs only when the
 * form closed with OK and its cable tray option is checked; otherwise it returns Cancelled without
 * touching the model.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_SetParameter
{
    [Transaction(TransactionMode.Manual)]
    class SetAngleCableTray
    {
        public Result Execute(ExternalCommandData commandData, Command form)
        {
            if (form.DialogResult == DialogResult.OK && form.chekangleCabletray == true)
            {
                var curDoc = commandData.Application.ActiveUIDocument.Document;
                List<CableTray> curCableTray = new FilteredElementCollector(curDoc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_CableTray).Cast<CableTray>().ToList();
                // With no trays it returns Cancelled and shows no completion dialog.
                if (curCableTray.Count == 0) return Result.Cancelled;
                Guid curGuid = new Guid("80d34cef-47d0-4c21-8409-6305fda3a286");
                using (Transaction t = new Transaction(curDoc, "Запист уклонов кабельных лотков"))
                {
                    t.Start();
                    foreach (var item in curCableTray)
                    {
                        Parameter curParameter = item.get_Parameter(curGuid);
                        // Returning here leaves the transaction uncommitted, so disposing it rolls
                        // back values already set on earlier trays in this run.
                        if (curParameter == null) return Result.Cancelled;

                        LocationCurve curCableTrayCuvre = (item.Location as LocationCurve);
                        Curve cableTrayCurve = curCableTrayCuvre.Curve;

                        var curPoints = new List<XYZ>() { cableTrayCurve.GetEndPoint(0), cableTrayCurve.GetEndPoint(1) };
                        // Sorting by Z makes dir point from the higher end toward the lower end,
                        // so its angle to +Z is at least 90 degrees for any tray.
                        curPoints.Sort((a, b) => a.Z.CompareTo(b.Z));
                        XYZ lowerPoint = curPoints[0];
                        XYZ upperPoint = curPoints[1];
                        XYZ dir = lowerPoint - upperPoint;
                        // Radians become whole degrees, then are scaled: a level tray gives 90 /
                        // 100 - 0.9 = 0, one falling 10 degrees gives 100 / 100 - 0.9 = 0.1, and a
                        // vertical one gives 0.9.
                        double slope = Math.Round(Math.Abs(dir.AngleTo(XYZ.BasisZ)) * 57.29577951308) / 100 - 0.9;
                        curParameter.Set(slope);
                    }
                    t.Commit();

                }
                TaskDialog dialog = new TaskDialog("Zenrorex");
                dialog.MainInstruction = "ADSK_Уклон";
                dialog.MainContent = "Параметризация выполнена";
                dialog.MainIcon = TaskDialogIcon.TaskDialogIconInformation;
                dialog.Show();
                return Result.Succeeded;
            }
            else
            {
                return Result.Cancelled;
            }

        }
    }
}
