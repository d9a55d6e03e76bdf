/*
 * Finds box fixture instances of one family and writes into each the area of the room that
 * contains the box in a linked model. It can also write a load line onto the breaker annotation
 * symbol on the schematic. Execute works in order: it uses the preselection, falls back to a scope
 * dialog, asks where to write, then loops over the boxes inside a transaction group, and ends with
 * a summary dialog. GetElectricalSystemByShema turns breaker symbols into boxes by way of circuit
 * numbers, the supplying panel and that panel's circuits.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Miratia.Common;
using Result = Autodesk.Revit.UI.Result;
#endregion

namespace ZENVOBEX.ExtCommands.ZENVOBEX_AreaCalculate
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        /// <summary>
        /// Used as the title of every dialog and as the name of the transaction group and of each
        /// transaction.
        /// </summary>
        string Caption = "Записать площадь нежилых помещений";
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            #region InitialValues
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            Selection sel = uiDoc.Selection;
            // Holds the boxes to update. If it is still empty after the preselection step, the
            // scope dialog below is shown.
            List<Element> freeElements = new List<Element>();
            #endregion

            #region SelectFamily
            //ПЕРВИЧНЫЙ ВЫБОР ЭЛЕМЕНТОВ
            if (sel.GetElementIds().Count > 0)
            {
                List<Element> selList = new List<Element>();
                // Only preselected elements named as one of the two breaker symbols are kept. Any
                // other preselected element is ignored, so a selection with no symbols still leads
                // to the dialog.
                foreach (ElementId id in sel.GetElementIds())
                {
                    if (doc.GetElement(id).Name.Equals("CYNENIA_2D автоматический выключатель_ВРУ") ||
                        doc.GetElement(id).Name.Equals("CYNENIA_2D автоматический выключатель_Щит"))
                    {
                        selList.Add(doc.GetElement(id));
                    }
                }
                if (selList.Count > 0)
                {
                    freeElements = GetElectricalSystemByShema(selList, doc, "CYNENIA_EF_т_КР (нежилье)");
                }
            }


            //ВТОРИЧНЫЙ ВЫБОР ЭЛЕМЕНТОВ
            if (freeElements.Count == 0)
            {
                // The dialog offers three scopes: the whole model, the active view, or picked
                // symbols. Cancel ends the command before anything is written.
                TaskDialogResult trSelectTGR = TaskDialogResult.Cancel;
                TaskDialog selectTGR = new TaskDialog(Caption)
                {
                    MainInstruction = "Выберите помещения",
                    CommonButtons = TaskDialogCommonButtons.Cancel
                };
                selectTGR.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Обработать все помещения",
                    $"Будут записаны площади для всех нежилых помещений");
                selectTGR.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, $"Обработать все помещения на активном виде",
    $"Будут записаны площади для всех нежилых помещений на активном виде");
                selectTGR.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, $"Выбрать помещения",
                    $"Будут записаны площади только для выбранных помещений");
                trSelectTGR = selectTGR.Show();
                switch (trSelectTGR)
                {
                    case TaskDialogResult.CommandLink1:
                        // In the whole model, a box counts only if it belongs to at least one
                        // electrical system. A null result from GetElectricalSystems fails the ">
                        // 0" test, so such a box is skipped.
                        freeElements = new FilteredElementCollector(doc)
                        .WhereElementIsNotElementType()
                        .OfCategory(BuiltInCategory.OST_ElectricalFixtures)
                        .Where(e => e.Name.Equals("CYNENIA_EF_т_КР (нежилье)") && (e as FamilyInstance).MEPModel.GetElectricalSystems()?.Count > 0).ToList();
                        break;
                    case TaskDialogResult.CommandLink2:
                        // A drafting view is treated as a schematic, and boxes are reached through
                        // the breaker symbols drawn on it. On any other view, the boxes placed in
                        // that view are collected directly.
                        if (doc.ActiveView is ViewDrafting) 
                        {
                            List<Element> outElements = new FilteredElementCollector(doc, doc.ActiveView.Id)
                                        .WhereElementIsNotElementType()
                                        .OfCategory(BuiltInCategory.OST_GenericAnnotation)
                                        .Where(e => e.Name.Equals("CYNENIA_2D автоматический выключатель_ВРУ") ||
                                                e.Name.Equals("CYNENIA_2D автоматический выключатель_Щит")).ToList();

                            freeElements = GetElectricalSystemByShema(outElements, doc, "CYNENIA_EF_т_КР (нежилье)");
                        }
                        else
                        {
                            freeElements = new FilteredElementCollector(doc, doc.ActiveView.Id)
                            .WhereElementIsNotElementType()
                            .OfCategory(BuiltInCategory.OST_ElectricalFixtures)
                            .Where(e => e.Name.Equals("CYNENIA_EF_т_КР (нежилье)") && (e as FamilyInstance).MEPModel.GetElectricalSystems()?.Count > 0).ToList();
                        }
                        break;
                    case TaskDialogResult.CommandLink3:
                        // The Filter class limits the pick to the two breaker symbol families
                        // before they are mapped to boxes.
                        List<Reference> references = sel.PickObjects(ObjectType.Element, new Filter(), "Выбери аннотационные семейства").ToList();
                        List<Element> transSelect = new List<Element>();
                        foreach (Reference rf in references) transSelect.Add(doc.GetElement(rf));
                        freeElements = GetElectricalSystemByShema(transSelect, doc, "CYNENIA_EF_т_КР (нежилье)");
                        break;
                    case TaskDialogResult.Cancel:
                        return Result.Cancelled;
                }
            }
            #endregion

            #region Choice
            // The choice is kept for the loop: only CommandLink2 turns on the schematic write for
            // each box.
            TaskDialogResult result = TaskDialogResult.Cancel;
            TaskDialog descr = new TaskDialog(Caption)
            {
                MainInstruction = "Запись результата",
                CommonButtons = TaskDialogCommonButtons.Cancel
            };
            descr.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Записать только в коробки",
                $"Площадь будет записана только в коробки нежилья");
            descr.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Записать в коробки и на схему",
                $"Площадь будет записана в коробки нежилья и на схемы");
            result = descr.Show();
            if (result == TaskDialogResult.Cancel) { return Result.Cancelled; }
            #endregion

            #region Info
            //Собираем данные для обработки
            List<Element> fields = new FilteredElementCollector(doc)
                            .WhereElementIsNotElementType()
                            .OfCategory(BuiltInCategory.OST_GenericAnnotation)
                            .Where(e => e.Name.Equals("CYNENIA_2D автоматический выключатель_ВРУ") ||
                                    e.Name.Equals("CYNENIA_2D автоматический выключатель_Щит")).ToList();
            // The warning text depends on the view type: on a drafting view, an empty result means
            // no symbols led to boxes, and elsewhere it means no boxes are placed.
            string mainInfo = string.Empty;
            if (doc.ActiveView is ViewDrafting)
            {
                mainInfo = "На активном виде отсутствуют линии к щитам нежилых помещений";
            }
            else
            {
                mainInfo = $"Разместите семейство CYNENIA_EF_т_КР (нежилье)";
            }
            #endregion

            #region EditValues
            //Проверяем количество данных
            if (freeElements.Count == 0)
            {
                // With no boxes found, the command warns and returns Cancelled, even though the
                // output choice was already asked.
                TaskDialog taskDialog = new TaskDialog(Caption)
                {
                    MainInstruction = "Запись площади",
                    MainContent = mainInfo,
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning
                };
                taskDialog.Show();
                return Result.Cancelled;
            }

            //Редактируем данные для записи
            int count = 0;

            // Gets one line per box whose area was written, built from its panel name and the area
            // change.
            List<string> InfoLine = new List<string>();
            // Room area is read in Revit's internal square feet, so dividing by this factor gives
            // square metres. For example, 107.639 ft² / 10.7639 = 10 m².
            double squareFeetPerSquareMeter = 10.7639104167097;
            // Sorting by panel name makes the report lines group by panel. Boxes on no circuit
            // were left out above; FirstOrDefault returning null here would throw out of Execute.
            freeElements.Sort((x, y) => MainService.GetElectricalSystemsFromFamilyInstances(x as FamilyInstance, ElectricalEquipmentCircuitType.Normal).FirstOrDefault().PanelName.CompareTo(MainService.GetElectricalSystemsFromFamilyInstances(y as FamilyInstance, ElectricalEquipmentCircuitType.Normal).FirstOrDefault().PanelName));
            // Every link instance is searched for each box, and the first link whose document has
            // a room at the box point is used.
            List<RevitLinkInstance> links = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_RvtLinks).Cast<RevitLinkInstance>().ToList();
            // dups collects linked room ids that have already been matched. When a later box lands
            // in a room already in dups, that room's number goes into roomNum for the summary.
            bool checkDuplicate = false;
            List<string> roomNum = new List<string>();
            List<ElementId> dups = new List<ElementId>();
            // Each write runs in its own transaction, and Assimilate merges them all into one undo
            // entry.
            using (TransactionGroup tg = new TransactionGroup(doc, Caption))
            {
                tg.Start();
                foreach (Element fe in freeElements)
                {
                    // If any step for a box throws, that box is skipped without a message and is
                    // not counted.
                    try
                    {
                        #region Variables
                        string panel = MainService.GetElectricalSystemsFromFamilyInstances(fe as FamilyInstance, ElectricalEquipmentCircuitType.Normal).FirstOrDefault().PanelName;
                        // The calculation point is in host model coordinates, so it has to be
                        // moved into each link's coordinates before the room lookup.
                        XYZ xYZ = (fe as FamilyInstance).GetSpatialElementCalculationPoint();
                        Room rm = null;

                        #endregion

                        #region MinusSection

                        foreach (RevitLinkInstance rli in links)
                        {
                            try
                            {
                                Document ldoc = rli.GetLinkDocument();
                                if (ldoc == null)
                                    continue;

                                // The total transform maps link coordinates to host coordinates,
                                // so its inverse maps the box point into the link. For example,
                                // with a link shifted 10 ft along X, host point (15,0,0) becomes
                                // (5,0,0).
                                Transform T = rli.GetTotalTransform();
                                XYZ newxyz = T.Inverse.OfPoint(xYZ);
                                rm = ldoc.GetRoomAtPoint(newxyz);

                                if (rm != null)
                                {
                                    // A box in a room that is already in dups is still processed,
                                    // and it gets the same area written as the first box.
                                    if (!dups.Contains(rm.Id)) dups.Add(rm.Id);
                                    else
                                    {
                                        roomNum.Add(rm.Number);
                                        checkDuplicate = true;
                                    }
                                    break;
                                }

                            }
                            catch { }
                        }
                        // When no link has a room at the point, the box keeps its old value and
                        // adds no report line.
                        if (rm == null) continue;

                        //Заполнение площади
                        Parameter paramShare = fe.LookupParameter("Площадь помещения");
                        // Both values are in internal square feet, and an exact difference of zero
                        // is reported as unchanged.
                        double oldArea = paramShare.AsDouble();
                        double newArea = rm.get_Parameter(BuiltInParameter.ROOM_AREA).AsDouble();

                        if (newArea - oldArea == 0)
                        {
                            InfoLine.Add($"{panel} - Площадь не изменилась");
                        }
                        else
                        {
                            // For example, going from 100 ft² to 110 ft² reports 10 / 10.7639 ≈
                            // 0.929 m².
                            InfoLine.Add($"{panel} - Площадь изменилась на {Math.Round(((newArea - oldArea) / squareFeetPerSquareMeter), 3)}м²");
                        }
                        using (Transaction trans = new Transaction(doc, Caption))
                        {
                            trans.Start();
                            paramShare.Set(newArea);
                            trans.Commit();
                        }

                        #endregion

                        #region Shema
                        //Поиск на схеме и запись данных
                        if (result == TaskDialogResult.CommandLink2)
                        {
                            // Finds the electrical equipment whose panel name equals the box's
                            // panel name.
                            Element field = new FilteredElementCollector(doc)
                                .WhereElementIsNotElementType()
                                .OfCategory(BuiltInCategory.OST_ElectricalEquipment)
                                .Where(e => e.get_Parameter(BuiltInParameter.RBS_ELEC_PANEL_NAME_PARAM).AsString() != null && e.get_Parameter(BuiltInParameter.RBS_ELEC_PANEL_NAME_PARAM).AsString().Equals(panel)).FirstOrDefault();
                            // From the circuits MainService returns for that panel as Branch, it
                            // takes the first one whose PanelName is not the panel itself. That
                            // circuit's Name is the circuit number matched against the schematic
                            // symbols.
                            string electricalSystem = MainService.GetElectricalSystemsFromFamilyInstances(field as FamilyInstance, ElectricalEquipmentCircuitType.Branch).Where(els => els.PanelName != panel).FirstOrDefault().Name;
                            // The symbol is looked up in the model-wide symbol list collected
                            // before the loop, so its view does not matter.
                            Element field1 = fields.Where(w => w.LookupParameter("Номер цепи").AsString().Equals(electricalSystem)).FirstOrDefault();


                            Parameter wtParam = field1.LookupParameter("Наименование электроприёмника");
                            Parameter descrSh = field1.LookupParameter("Пояснение расчёта квартир");
                            // The receiver name combines the panel name with the room number from
                            // the linked room.
                            string wtValue = $"{panel} (Щит распределительный пом.{rm.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString()})";
                            double ppr = fe.LookupParameter("Удельная мощность").AsDouble();
                            // The design load is the area in m² times the specific power, rounded
                            // to 0.1. For example, 1076.39 ft² gives 100 m², and with 0.05 that is
                            // 5 kW.
                            double pp = Math.Round((newArea * ppr) / squareFeetPerSquareMeter, 1);

                            string calcStr = $"Pp = {Math.Round((newArea / squareFeetPerSquareMeter), 2)}м² х {ppr} кВт/м² = {pp}кВт";

                            using (Transaction trans = new Transaction(doc, Caption))
                            {
                                trans.Start();
                                wtParam.Set(wtValue);
                                descrSh.Set(calcStr);
                                trans.Commit();
                            }
                        }
                        #endregion

                        // Counts boxes that got through every step, including the schematic write
                        // when it was chosen.
                        count++;
                    }
                    catch { }
                }
                tg.Assimilate();
            }
            string dupInfo = string.Empty;

            // Lists the room numbers reported for later boxes that landed in an already matched
            // room.
            if(checkDuplicate)
            {
                dupInfo = $"\nВ следующих помещениях расположено два семейства {"CYNENIA_EF_т_КР (нежилье)"}: {string.Join("; ", roomNum)}\n";
            }
            //Выдача результата
            InfoLine = MainService.GetSortUniqList(InfoLine);
            // The summary shows the count, the report lines and any rooms holding more than one
            // box.
            TaskDialog resTask = new TaskDialog(Caption)
            {
                MainInstruction = "Запись площади",
                MainContent = $"Площадь записана в {count} элементов\n{string.Join("\n", InfoLine)}{dupInfo}",
                MainIcon = TaskDialogIcon.TaskDialogIconInformation
            };
            resTask.Show();

            return Result.Succeeded;
            #endregion
        }
        /// <summary>
        /// For each symbol, reads its circuit number, finds the circuit with that name, and takes
        /// the first electrical equipment element on it as the panel. It then scans the panel's
        /// circuits of the SpaceCircuit type and adds the first element named family. A symbol
        /// whose steps throw adds nothing, and the same box can be added twice if two symbols lead
        /// to it.
        /// </summary>
        public List<Element> GetElectricalSystemByShema(List<Element> list, Document doc, string family)
        {
            List<Element> freeElements = new List<Element>();
            //Из схемы полуем номер цепи ТГР
            //Берем все цепи и выбираем по номеру
            //Берем все элементы цепи и выбираем ТГР по семейству
            foreach (Element ele in list)
            {
                try
                {
                    string number = (ele).LookupParameter("Номер цепи").AsString();
                    ElectricalSystem els = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_ElectricalCircuit).Cast<ElectricalSystem>().Where(es => es.Name.Equals(number)).FirstOrDefault();
                    var elements = els.Elements;
                    Element fatherField = null;
                    foreach (Element ele1 in elements)
                    {
                        // Elements on the circuit that are not electrical equipment are passed
                        // over; if none remain, fatherField stays null.
                        if (ele1.Category.Id.IntegerValue != (int)BuiltInCategory.OST_ElectricalEquipment) continue;
                        fatherField = ele1;
                        break;
                    }
                    List<ElectricalSystem> childElectriacSystems = MainService.GetElectricalSystemsFromFamilyInstances(fatherField as FamilyInstance, ElectricalEquipmentCircuitType.SpaceCircuit);

                    foreach (ElectricalSystem electricalSystem in childElectriacSystems)
                    {
                        bool check = false;
                        var elementsChild = electricalSystem.Elements;
                        foreach (Element ele2 in elementsChild)
                        {
                            if (ele2.Name.Equals(family))
                            {
                                check = true;
                                freeElements.Add(ele2);
                                break;
                            }
                        }
                        // Stops at the first circuit holding a matching element, so each symbol
                        // yields at most one box.
                        if (check) break;
                    }
                }
                catch { }
            }
            return freeElements;
        }
    }
}
