/*
 * Splits the circuit numbers stored in one multi-line parameter of cable trays, conduits and their
 * fittings into three target parameters: EO, EM and Other. Execute gathers the elements from the
 * current selection, from a picked set, or from the whole model. It reads the main and the three
 * target values into static lists, then opens a dialog seeded with the current split. SortLight
 * and SortName classify the numbers Execute collected, and Move shifts entries between lists.
 * WriteSplitCircuitNumbers writes the final split back to the elements Execute stored. The static
 * fields carry this state between calls, so Execute must run before the other methods.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZENVOBEX.ExtCommands.ZENVOBEX_KnkSplit;
using ZENVOBEX.ExtCommands.ZENVOBEX_KnkSplit.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_KnkSplit
{
    /// <summary>
    /// With manual transaction mode Execute opens no transaction itself, and only
    /// WriteSplitCircuitNumbers changes the model, inside its own Transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
        public const string Caption = "Разделить номера цепей в лотках и коробах";
        /// <summary>
        /// Set by Execute and read by SortLight and SortName, which take no document parameter and
        /// query circuits through this field.
        /// </summary>
        public static Document _doc;

        /// <summary>
        /// Display lists of existing EO, EM and Other values, each entry as "number - load name" or
        /// the bare number, handed to the dialog as LeftDict, MidlleDict and RightDict.
        /// </summary>
        public static List<string> _leftDict = new List<string>();
        public static List<string> _midlleDict = new List<string>();
        public static List<string> _rightDict = new List<string>();

        /// <summary>
        /// Raw circuit numbers per target parameter, used while reading to skip numbers already
        /// seen on an earlier element.
        /// </summary>
        public static List<string> _leftList = new List<string>();
        public static List<string> _midlleList = new List<string>();
        public static List<string> _rightList = new List<string>();

        /// <summary>
        /// The elements chosen by the last Execute run, which WriteSplitCircuitNumbers iterates.
        /// </summary>
        public static List<ElementWrapper> _listElements = new List<ElementWrapper>();
        /// <summary>
        /// Every distinct number from the main parameter across the chosen elements, the input that
        /// SortLight and SortName classify.
        /// </summary>
        public static List<string> _listAll = new List<string>();
        /// <summary>
        /// Display strings for the numbers in _listAll whose circuit exists, built in the same
        /// format as the other display lists.
        /// </summary>
        public static List<string> _AllDict = new List<string>();
        /// <summary>
        /// Collects the elements, checks that the target parameters exist, reads all four parameter
        /// values into the static lists, and then shows the dialog modally. It returns Cancelled on
        /// every early exit: a cancelled dialog, a cancelled pick, no usable elements, or missing
        /// parameters.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData.Application;
            var uidoc = commandData.Application.ActiveUIDocument;
            var doc = uidoc.Document;
            var sel = uidoc.Selection;
            _doc = doc;

            // This call runs before any selection check, so it happens even when the command later
            // returns Cancelled.
            Miratia.Common.MetricService.SendMetrics(Caption, "ZENVOBEX_KnkSplit", uiapp.Application.VersionNumber);

            var listElement = new List<ElementWrapper>();

            // Shared-parameter GUIDs; guidKnkNumberCircuit is the main parameter, and an element
            // with an empty value there is dropped in every selection path.
            var guidKnkNumberCircuit = new Guid("16c8a923-bc3a-46ef-86c0-c703dd3ae7f8");
            var guidKnkNumberCircuitEo = new Guid("1b3a47d6-3e2d-460f-a933-54b1fff76504");
            var guidKnkNumberCircuitEm = new Guid("a6fe4428-9d58-4205-bdea-8b4c147636a1");
            var guidKnkNumberCircuitOther = new Guid("ce919693-692e-4c4f-813d-efef4ccf0eb7");
            TaskDialogResult taskDialogResult = new TaskDialogResult();

            //Перебор выбранных элементов
            if (sel.GetElementIds().Any())
            {
                // Preselected elements that are not trays, conduits or their fittings are skipped
                // silently, like those with an empty main value; the user learns of this only if
                // nothing at all remains.
                foreach (var el in sel.GetElementIds())
                {
                    //Проверка выбраных элементов на принадлежность классам CableTray и Conduit
                    Element e = doc.GetElement(el);

                    // Segments are tested by class, but fittings by category id, because fittings
                    // have no dedicated class here.
                    if (e is CableTray ||
                        e is Conduit ||
                        e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_CableTrayFitting ||
                        e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_ConduitFitting)
                    {
                        if (!string.IsNullOrEmpty(e.get_Parameter(guidKnkNumberCircuit).AsString()))
                        {
                            listElement.Add(new ElementWrapper(e));
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // Only this check tells the user why nothing happens when the preselection held no
                // usable element.
                if (listElement.Count == 0)
                {
                    TaskDialog td = new TaskDialog(Caption)
                    {
                        MainInstruction = "Предупреждение!",
                        MainContent = "Выбранные элементы не являются кабельными лотками, коробами или параметр CYNENIA_КНК_Номер цепи не заполнен",
                        MainIcon = TaskDialogIcon.TaskDialogIconWarning
                    };
                    td.Show();
                    return Result.Cancelled;
                }
            }
            //Если выбор пуст то предоставить выбор всех элементов
            else
            {
                // With nothing preselected, the user picks between the whole model, picking
                // elements, or Cancel.
                TaskDialog mainDialog = new TaskDialog(Caption)
                {
                    CommonButtons = TaskDialogCommonButtons.Cancel
                };
                mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Обработать все элементы", "Номера цепей будут разделены на электроосвещение и электрооборудование во всех лотках и коробах");
                mainDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Выбрать элементы", "Номера цепей будут разделены на электроосвещение и электрооборудование в выбранных лотках и коробах");
                taskDialogResult = mainDialog.Show();

                switch (taskDialogResult)
                {
                    case TaskDialogResult.Cancel:
                        return Result.Cancelled;

                    // Four collectors, one per category, each keeping instances with a non-empty
                    // main value; the results are concatenated as trays, conduits, tray fittings,
                    // then conduit fittings.
                    case TaskDialogResult.CommandLink1:
                        {
                            //Все элементы в модели со значениями в параметрах
                            var list = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_CableTray).Where(c => !string.IsNullOrEmpty(c.get_Parameter(guidKnkNumberCircuit).AsString())).Select(e => new ElementWrapper(e)).ToList();

                            //Все элементы в модели со значениями в параметрах
                            var list2 = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_Conduit).Where(c => !string.IsNullOrEmpty(c.get_Parameter(guidKnkNumberCircuit).AsString())).Select(e => new ElementWrapper(e)).ToList();

                            //Все элементы в модели со значениями в параметрах
                            var list3 = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_CableTrayFitting).Where(c => !string.IsNullOrEmpty(c.get_Parameter(guidKnkNumberCircuit).AsString())).Select(e => new ElementWrapper(e)).ToList();

                            //Все элементы в модели со значениями в параметрах
                            var list4 = new FilteredElementCollector(doc).WhereElementIsNotElementType().OfCategory(BuiltInCategory.OST_ConduitFitting).Where(c => !string.IsNullOrEmpty(c.get_Parameter(guidKnkNumberCircuit).AsString())).Select(e => new ElementWrapper(e)).ToList();

                            listElement.AddRange(list);
                            listElement.AddRange(list2);
                            listElement.AddRange(list3);
                            listElement.AddRange(list4);
                        }

                        break;


                    case TaskDialogResult.CommandLink2:
                        //Где выбирать выбранные элементы
                        List<Reference> selList = new List<Reference>();
                        // PickObjects throws when the user aborts picking, and the catch turns
                        // that into Cancelled instead of an error.
                        try
                        {
                            //Выбор выбранных элементов, заполнение и окно продолжения
                            selList = sel.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, new FilterFI()).ToList();
                            //Cоздание списка элементов но без пустых параметров
                        }
                        catch
                        {
                            return Result.Cancelled;
                        }

                        var listElements = new List<Element>();

                        // Picked elements whose main value is empty are dropped before wrapping.
                        foreach (var el in selList)
                        {
                            //Выбранные пользователем элементы
                            Element elem = doc.GetElement(el);
                            if (string.IsNullOrEmpty(elem.get_Parameter(guidKnkNumberCircuit).AsString()))
                            { continue; }
                            listElements.Add(elem);
                        }

                        listElement = listElements.Select(e => new ElementWrapper(e)).ToList();
                        break;
                }

                // Shared by both dialog paths, because each can end with an empty list.
                if (listElement.Count == 0)
                {
                    TaskDialog td = new TaskDialog(Caption)
                    {
                        MainInstruction = "Предупреждение!",
                        MainContent = "Выбранные элементы не являются кабельными лотками, коробами или параметр CYNENIA_КНК_Номер цепи не заполнен",
                        MainIcon = TaskDialogIcon.TaskDialogIconWarning
                    };
                    td.Show();
                    return Result.Cancelled;
                }
            }

            // The static field keeps the chosen elements so WriteSplitCircuitNumbers can write to them after
            // the dialog closes.
            _listElements = listElement;

            // Only the first element is checked for the three target parameters before the loops
            // below read them on every element.
            var element = listElement[0];

            var param = element.ParameterKnk;

            var param2 = element.ParameterKnkEO;
            var param3 = element.ParameterKnkEM;
            var param4 = element.ParameterKnkOther;

            // A null parameter means the shared parameter is not present on the element, so the
            // user is told which three to add.
            if (param2 == null || param3 == null || param4 == null)
            {
                TaskDialog td = new TaskDialog(Caption)
                {
                    MainInstruction = "Предупреждение!",
                    MainContent = "Добавьте параметры:\n\nCYNENIA_КНК_Номер цепи ЭО,\nCYNENIA_КНК_Номер цепи ЭМ,\nCYNENIA_КНК_Номер цепи ЭС",
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning
                };
                td.Show();
                return Result.Cancelled;
            }

            var listSetting = new List<string>();

            // The static lists outlive a single run of the command, so they are emptied here to
            // keep values from an earlier run out of the dialog.
            _leftDict.Clear();
            _midlleDict.Clear();
            _rightDict.Clear();

            _listAll.Clear();
            _leftList.Clear();
            _midlleList.Clear();
            _rightList.Clear();

            // For each element and each of the four parameters, the value is split on '\n', and
            // each new number is looked up among electrical circuits by Name. For example, a main
            // value "1.1\n1.2" yields the numbers 1.1 and 1.2. If circuit 1.1 has load name
            // "Panel", the display entry is "1.1 - Panel".
            foreach (var el in listElement)
            {
                if (!string.IsNullOrEmpty(el.ParameterKnk.AsString()))
                {
                    listSetting = el.ParameterKnk.AsString().Split('\n').ToList();

                    foreach (var p in listSetting)
                    {
                        // The raw list is checked rather than the display list, because a number
                        // shared by several elements should be queried and listed once.
                        if (_listAll.Contains(p))
                        {
                            continue;
                        }

                        // Each lookup collects every circuit in the model and compares names, so
                        // the cost grows with distinct numbers times circuits.
                        var ElSystem = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                        .OfType<ElectricalSystem>()
                        .Where(i => i.Name.Equals(p))
                        .FirstOrDefault();

                        // A number without a matching circuit is still recorded in _listAll below,
                        // but it gets no display entry.
                        if (ElSystem != null)
                        {
                            if (string.IsNullOrEmpty(ElSystem.LoadName))
                            {
                                _AllDict.Add(p);
                            }
                            else
                            {
                                _AllDict.Add(p + " - " + ElSystem.LoadName);
                            }
                        }

                        _listAll.Add(p);
                    }
                }

                // The same processing for the EO value, filling the left lists.
                if (!string.IsNullOrEmpty(el.ParameterKnkEO.AsString()))
                {
                    listSetting = el.ParameterKnkEO.AsString().Split('\n').ToList();

                    foreach (var p in listSetting)
                    {
                        if (_leftList.Contains(p))
                        {
                            continue;
                        }

                        var ElSystem = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                        .OfType<ElectricalSystem>()
                        .Where(i => i.Name.Equals(p))
                        .FirstOrDefault();

                        if (ElSystem != null)
                        {
                            if (string.IsNullOrEmpty(ElSystem.LoadName))
                            {
                                _leftDict.Add(p);
                            }
                            else
                            {
                                _leftDict.Add(p + " - " + ElSystem.LoadName);
                            }
                        }

                        _leftList.Add(p);
                    }
                }

                
                // The same processing for the EM value, filling the middle lists.
                if (!string.IsNullOrEmpty(el.ParameterKnkEM.AsString()))
                {
                    listSetting = el.ParameterKnkEM.AsString().Split('\n').ToList();

                    foreach (var p in listSetting)
                    {
                        if (_midlleList.Contains(p))
                        {
                            continue;
                        }

                        var ElSystem = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                        .OfType<ElectricalSystem>()
                        .Where(i => i.Name.Equals(p))
                        .FirstOrDefault();

                        if (ElSystem != null)
                        {
                            if (string.IsNullOrEmpty(ElSystem.LoadName))
                            {
                                _midlleDict.Add(p);
                            }
                            else
                            {
                                _midlleDict.Add(p + " - " + ElSystem.LoadName);
                            }
                        }

                        _midlleList.Add(p);
                    }
                }

                
                // The same processing for the Other value, filling the right lists.
                if (!string.IsNullOrEmpty(el.ParameterKnkOther.AsString()))
                {
                    listSetting = el.ParameterKnkOther.AsString().Split('\n').ToList();

                    foreach (var p in listSetting)
                    {
                        if (_rightList.Contains(p))
                        {
                            continue;
                        }

                        var ElSystem = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                        .OfType<ElectricalSystem>()
                        .Where(i => i.Name.Equals(p))
                        .FirstOrDefault();

                        if(ElSystem != null)
                        {
                            if (string.IsNullOrEmpty( ElSystem.LoadName))
                            {
                                _rightDict.Add(p);
                            }
                            else
                            {
                                _rightDict.Add(p+" - "+ElSystem.LoadName);
                            }

                            
                        }

                        _rightList.Add(p);
                    }
                }


            }

            // Each static field is replaced by the list GetSortUniqList returns, so later readers
            // see those results rather than the lists filled above.
            _rightList = Miratia.Common.MainService.GetSortUniqList(_rightList);
            _midlleList = Miratia.Common.MainService.GetSortUniqList(_midlleList);
            _leftList = Miratia.Common.MainService.GetSortUniqList(_leftList);

            _leftDict = Miratia.Common.MainService.GetSortUniqList(_leftDict);
            _midlleDict = Miratia.Common.MainService.GetSortUniqList(_midlleDict);
            _rightDict = Miratia.Common.MainService.GetSortUniqList(_rightDict);

            // The dialog receives the command data and the three display lists, so its columns
            // start from the split already stored on the elements.
            Models.Data data = new Models.Data()
            {
                CommandData = commandData,
                RightDict = _rightDict,
                MidlleDict = _midlleDict,
                LeftDict = _leftDict,
            };

            // UserControl here resolves to the type in this command's own namespace, which takes
            // precedence over System.Windows.Controls.UserControl imported by the using directive.
            UserControl form = new UserControl(data);
            // ShowDialog blocks until the dialog closes, and Succeeded is returned whatever
            // happened inside it.
            form.ShowDialog();


            return Result.Succeeded;
        }

        /// <summary>
        /// Moves the selected entries from one list to another. For example, source [a, b, c],
        /// target [x] and selected [b] give [a, c] and [x, b] before the final GetSortUniqList
        /// call. Remove drops only the first equal entry, and a selected entry absent from the
        /// source is still added to the target.
        /// </summary>
        public static Result Move(
            List<string> selectedItems,
            List<string> sourceItems,
            List<string> targetItems,
            out List<string> newSourceItems,
            out List<string> newTargetItems)
        {
            newSourceItems = new List<string>();
            newTargetItems = new List<string>();

            // The out values refer to the caller's own lists at this point, so the Remove and Add
            // calls below change sourceItems and targetItems themselves.
            newSourceItems = sourceItems;
            newTargetItems = targetItems;

            foreach (var sel in selectedItems)
            {
                newSourceItems.Remove(sel);
                newTargetItems.Add(sel);
            }

            newSourceItems = Miratia.Common.MainService.GetSortUniqList(newSourceItems);
            newTargetItems = Miratia.Common.MainService.GetSortUniqList(newTargetItems);

            return Result.Succeeded;
        }

        /// <summary>
        /// Splits _listAll into EO and EM by circuit content: a circuit with at least one lighting
        /// fixture goes to EO, and any other circuit goes to EM. It depends on _listAll and _doc
        /// from Execute. Numbers without a matching circuit appear in neither list, and nothing is
        /// sent to Other.
        /// </summary>
        public static Result SortLight(out List<string> listNumberCircuitEO, out List<string> listNumberCircuitEM)
        {
            listNumberCircuitEO = new List<string>();
            listNumberCircuitEM = new List<string>();


            foreach (var item in _listAll)
            {
                var ElSystem = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                .Where(i => i.Name.Equals(item))
                .Cast<ElectricalSystem>()
                .FirstOrDefault();

                if (ElSystem == null)
                {
                    continue;
                }

                var flagEo = false;
                //Список всех элементов экз. системы
                var elset = ElSystem.Elements;

                //Проверка на светильники
                foreach (Element element in elset)
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_LightingFixtures)
                    {
                        flagEo = true;
                        break;
                    }
                }

                var str = string.Empty;

                // Same display format as in Execute, so WriteSplitCircuitNumbers can match these
                // entries by number.
                if (string.IsNullOrEmpty(ElSystem.LoadName))
                {
                    str = item.ToString();
                }
                else
                {
                    str = item + " - " + ElSystem.LoadName;
                }




                if (flagEo)
                {
                    listNumberCircuitEO.Add(str);
                }
                else
                {
                    listNumberCircuitEM.Add(str);
                }   
            }

            var r = Result.Succeeded;
            return r;
        }

        /// <summary>
        /// Splits _listAll into EO and EM by load name instead of connected elements: a load name
        /// containing any listed substring, compared in lower case, sends the circuit to EO. For
        /// example, load name "Освещение 1" lowers to "освещение 1", which contains "освещ", so it
        /// goes to EO. As in SortLight, numbers without a circuit are skipped.
        /// </summary>
        public static Result SortName(out List<string> listNumberCircuitEO, out List<string> listNumberCircuitEM)
        {
            listNumberCircuitEO = new List<string>();
            listNumberCircuitEM = new List<string>();

            var stringList = new List<string>()
            {
                "освещ",
                "свет",
                "указател"
            };


            foreach (var item in _listAll)
            {
                var ElSystem = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                .Where(i => i.Name.Equals(item))
                .Cast<ElectricalSystem>()
                .FirstOrDefault();

                if (ElSystem == null)
                {
                    continue;
                }

                bool flagEo = false;
                //Список всех элементов экз. системы
                var elset = ElSystem.Elements;

                //Проверка на светильники
                foreach (var name in stringList)
                {
                    // The first matching substring is enough, and a load name that matches none
                    // leaves the circuit in EM.
                    if (ElSystem.LoadName.ToLower().Contains(name))
                    {
                        flagEo = true;
                        break;
                    }
                }
                var str = string.Empty;

                // The display string has the same format as in Execute, "number - load name" or
                // the bare number, so WriteSplitCircuitNumbers can match it back.
                if (string.IsNullOrEmpty(ElSystem.LoadName))
                {
                    str = item.ToString();
                }
                else
                {
                    str = item + " - " + ElSystem.LoadName;
                }

                if (flagEo)
                {
                    listNumberCircuitEO.Add(str);
                }
                else
                {
                    listNumberCircuitEM.Add(str);
                }
            }

            var r = Result.Succeeded;
            return r;
        }

        /// <summary>
        /// Writes the split for every element in _listElements inside one transaction. Each number
        /// in an element's main value goes to the first list it matches, checked in the order EO,
        /// EM, Other. A number found in none of the lists is written nowhere. It relies on
        /// _listElements from Execute, so the elements come from the document Execute ran on.
        /// </summary>
        public static Result WriteSplitCircuitNumbers(Document doc, List<string> listNumberCircuitEO, List<string> listNumberCircuitEM, List<string> listNumberCircuitOther)
        {
            var guidKnkNumberCircuit = new Guid("16c8a923-bc3a-46ef-86c0-c703dd3ae7f8");
            var guidKnkNumberCircuitEo = new Guid("1b3a47d6-3e2d-460f-a933-54b1fff76504");
            var guidKnkNumberCircuitEm = new Guid("a6fe4428-9d58-4205-bdea-8b4c147636a1");
            var guidKnkNumberCircuitOther = new Guid("ce919693-692e-4c4f-813d-efef4ccf0eb7");

            // Counts the elements written, for the closing message.
            int i = 0;


            using (Transaction tx = new Transaction(doc, Caption))
            {
                tx.Start();

                foreach (var item in _listElements)
                {
                    List<string> listEO = new List<string>();
                    List<string> listEM = new List<string>();
                    List<string> listOther = new List<string>();


                    var param = item.ParameterKnk;
                    var param2 = item.ParameterKnkEO;
                    var param3 = item.ParameterKnkEM;
                    var param4 = item.ParameterKnkOther;

                    // The main value is non-empty here, because every selection path dropped
                    // elements whose main value was empty.
                    var listSetting = param.AsString().Split('\n').ToList();

                    foreach (var p in listSetting)
                    {
                        // The separator " - " is the same one used when building display strings
                        // as number plus load name. So "Гр.1" matches the entry "Гр.1 - Щит"
                        // through StartsWith, and matches the bare entry "Гр.1" through Equals.
                        // Without the separator, "Гр.1" would also match "Гр.10 - ...".
                        var number = $"{p} - ";

                        //Если обозначение состава входит в список обозначений ЭО то ...
                        //Если обозначение состава входит в список обозначений ЭМ то ...
                        if (listNumberCircuitEO.Any(item => item.StartsWith(number) || item.Equals(p)))
                        {
                            listEO.Add(p);
                        }
                        else if (listNumberCircuitEM.Any(item => item.StartsWith(number) || item.Equals(p)))
                        {
                            listEM.Add(p);
                        }
                        else if (listNumberCircuitOther.Any(item => item.StartsWith(number) || item.Equals(p)))
                        {
                            listOther.Add(p);
                        }
                    }


                    // Each Set replaces the whole previous value, and an empty list writes an
                    // empty string. The '\n' joiner matches the split in Execute, so a later run
                    // reads the values back as the same numbers. For example, listEO [1.1, 1.3] is
                    // written as "1.1\n1.3".
                    param2.Set(string.Join("\n", listEO));
                    param3.Set(string.Join("\n", listEM));
                    param4.Set(string.Join("\n", listOther));
                    i++;

                    listEO.Clear();
                    listEM.Clear();
                    listOther.Clear();
                }

                // Regeneration runs once after all elements are written, before the commit.
                doc.Regenerate();
                tx.Commit();
            }

            // The message is shown after the transaction commits, and it reports the count from
            // the loop.
            TaskDialog td = new TaskDialog(Caption)
            {
                MainInstruction = "Разделить номера цепей",
                MainContent = $"Номера цепей разделены в кабеленесущих системах.\nКоличество обработанных элементов {i} шт.",
                MainIcon = TaskDialogIcon.TaskDialogIconInformation
            };
            td.Show();

            var r = Result.Succeeded;
            return r;
        }
    }
}
