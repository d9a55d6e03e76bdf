/*
 * A Revit external command that is also a WPF window, and it copies circuit-connected electrical
 * family instances onto chosen levels. Execute gathers the elements to copy, either from the
 * current selection or by picking with FilterFI, and fills the list box with level names sorted by
 * elevation. It then shows the window modally. Click_Copy reads the ticked level names and passes
 * them, with the document and element ids that Execute stored in _doc and _list, to CopyElement,
 * so Execute must run first. CopyElement, in one transaction, copies each element in place once
 * per level, sets the copy's schedule level and adds the copy's electrical connector to the
 * source's circuit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_CopyElement
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public partial class Command : Window, IExternalCommand
    {
        /// <summary>
        /// Set by Execute so that the button handler, which gets only WPF event arguments, can
        /// reach the Revit document.
        /// </summary>
        private Document _doc;
        private const string Caption = "Копировать элементы";
        /// <summary>
        /// Level names that Click_Copy appends from the list box selection.
        /// </summary>
        List<string> selectedLevels = new List<string>();
        /// <summary>
        /// Ids of source elements. The preselection branch adds an id only when a first electrical
        /// system was found, and the picking branch relies on FilterFI for the same condition.
        /// </summary>
        private List<ElementId> _list = new List<ElementId>();

        public Command()
        {
            InitializeComponent();
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            Autodesk.Revit.UI.Selection.Selection select = uiDoc.Selection;

            _doc = doc;

            //уровни в проекте
            List<Level> levels_all = (from l in new FilteredElementCollector(doc).WhereElementIsNotElementType().OfClass(typeof(Level)).Cast<Level>()
                                      select l).ToList();
            // Sorting by elevation makes the list box show levels from lowest to highest; only the
            // names go on to the window.
            levels_all.Sort((x, y) => x.Elevation.CompareTo(y.Elevation));

            List<string> levels_list = new List<string>();
            foreach (Level l in levels_all)
            {
                levels_list.Add(l.Name);

            }
            List<string> ElNoSystem = new List<string>();

            //предварительное выделение элементов
            if (select.GetElementIds().Count != 0)
            {

                // An element that is not a FamilyInstance, or has no MEP model, throws here and
                // the empty catch drops it, so it lands in neither _list nor ElNoSystem.
                foreach (ElementId id in select.GetElementIds())
                {
                    try
                    {
                        // Only the first electrical system is checked; CopyElement later takes the
                        // same first system for each element.
                        ElectricalSystem system = ((doc.GetElement(id) as FamilyInstance).MEPModel.GetElectricalSystems()).FirstOrDefault();


                        if (system != null)
                        {
                            _list.Add(id);
                        }
                        else
                        {

                            // Integer ids are kept only to list them in the warning below.
                            ElNoSystem.Add(id.IntegerValue.ToString());
                        }
                    }
                    catch { }
                }
            }
            else
            {
                try
                {
                    // PickObjects throws when the user cancels picking, and the catch turns that
                    // into a Cancelled result.
                    _list = select.PickObjects(ObjectType.Element, new FilterFI(), "Выберите элементы для копирования").Select(r => r.ElementId).ToList();
                }
                catch
                {
                                        return Result.Cancelled;
                }
            }
            // The list can be empty even with a preselection, for example when every selected
            // element lacked a circuit or was not a family instance.
            if (_list.Count == 0)
            {
                TaskDialog taskDialog = new TaskDialog(Caption)
                {
                    MainInstruction = "Предупреждение!",
                    MainContent = "Элементы для копирования не выбраны",
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                };
                taskDialog.Show();
                return Result.Cancelled;
            }
            else
            {
                // Elements without a circuit only produce a warning; the remaining ones are still
                // offered for copying.
                if (ElNoSystem.Count > 0)
                {
                    TaskDialog taskDialog = new TaskDialog(Caption)
                    {
                        MainInstruction = "Предупреждение!",
                        MainContent = "Следующие элементы не будут скопированы,\nт.к. они не подключены в электрическую цепь:\n" + String.Join(";", ElNoSystem),
                        MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                    };
                    taskDialog.Show();
                }
                // The items are plain level-name strings, and Click_Copy reads the selected ones
                // back with ToString.
                listBox.ItemsSource = levels_list;

                // ShowDialog blocks until the window closes, and Succeeded is returned whether the
                // user copied or cancelled.
                ShowDialog();
                return Result.Succeeded;
            }


        }


        /// <summary>
        /// копирование
        /// </summary>
        public Autodesk.Revit.UI.Result CopyElement(Document doc, List<string> selectedLevels, List<ElementId> list )
        {
            Autodesk.Revit.DB.CopyPasteOptions cpo = new CopyPasteOptions();


            // Levels are matched by name only, so every level whose name is in selectedLevels is
            // used.
            IList<Level> levels_selected = (from l in new FilteredElementCollector(doc).WhereElementIsNotElementType().OfClass(typeof(Level))
                                            where selectedLevels.Contains(l.Name)
                                            select l).ToList().Cast<Level>().ToList();





            // Each circuit is listed once, so the elements can be handled per circuit and every
            // copy can be added back to its source's circuit.
            List<ElementId> Elsystems = new List<ElementId>();

            foreach (ElementId id in list)
            {
                ElementId sysID = null;
                {
                    sysID = ((doc.GetElement(id) as FamilyInstance).MEPModel.GetElectricalSystems()).FirstOrDefault().Id;
                    if (!Elsystems.Contains(sysID)) { Elsystems.Add(sysID); }
                }
            }


            // All copies and circuit additions share this single transaction and are committed
            // together.
            using (Transaction transaction = new Transaction(doc, "Копировать элементы с добавление в электрическую цепь"))
            {
                transaction.Start();
                foreach (ElementId systemId in Elsystems)
                {
                    //список элементов цепи

                    List<ElementId> el_list_systems = new List<ElementId>();                    

                    ElectricalSystem electricalSys = doc.GetElement(systemId) as ElectricalSystem;

                    ElementSet el_s = electricalSys.Elements;
                    // Only members of the circuit that are also in the chosen list are copied;
                    // other elements on the same circuit are left alone.
                    foreach (Element el in el_s)
                    {
                        if (list.Contains(el.Id))
                        {
                            el_list_systems.Add(el.Id);
                        }
                    }
                    foreach (ElementId id in el_list_systems)
                    {
                        // The source's schedule level is read once, so it can be compared with
                        // each target level below.
                        Parameter host_parameter = doc.GetElement(id).get_Parameter(BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM);
                        Transform t = (doc.GetElement(id) as FamilyInstance).GetTransform();
                        XYZ point = (doc.GetElement(id).Location as LocationPoint).Point; //точка вставки проекта 
                        foreach (Level level_select in levels_selected)
                        {

                            double lev = level_select.get_Parameter(BuiltInParameter.LEVEL_ELEV).AsDouble();

                            // A copy is not made on the level the source is already on. For
                            // example, a source on level A with levels A and B chosen gives one
                            // copy, on B.
                            if (host_parameter.AsElementId().Equals(level_select.Id)) continue;

                            // A zero translation puts the copy at the source's position; only its
                            // schedule level parameter is changed afterwards.
                            ICollection<ElementId> element_new = Autodesk.Revit.DB.ElementTransformUtils.CopyElement(doc, id, new XYZ(0, 0, 0));
                            var element_copy = doc.GetElement(element_new.FirstOrDefault());
                            Parameter element_host = element_copy.get_Parameter(BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM);

                            element_host.Set(level_select.Id);
                            ConnectorSet connectorSet = new ConnectorSet();

                            //копирование подключение
                            ConnectorSet cs = new ConnectorSet();
                            // From each new element only the first electrical-domain connector is
                            // taken, because of the break.
                            foreach (ElementId els_new in element_new)
                            {
                                cs = (doc.GetElement(els_new) as FamilyInstance).MEPModel.ConnectorManager.Connectors;

                                foreach (Connector connector in cs)
                                {
                                    if (connector.Domain == Autodesk.Revit.DB.Domain.DomainElectrical)
                                    {
                                        connectorSet.Insert(connector);
                                        break;
                                    }
                                }
                            }
                            // Adding the connectors joins the copies to the same electrical system
                            // as the source element.
                            electricalSys.Add(connectorSet);
                        }
                    }
                }
                transaction.Commit();
            }
            TaskDialog taskDialog = new TaskDialog(Caption)
            {
                MainContent = "Элементы скопированы и добавлены в цепи",
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
            };
            taskDialog.Show();
            selectedLevels = null;
            return Result.Succeeded;


        }


        /// <summary>
        /// кнопка копировать. Выбор уровней и передача их в метод копирования 
        /// </summary>
        private void Click_Copy(object sender, RoutedEventArgs e)
        {
            // The window is closed first; the rest of the handler still runs and carries out the
            // copy.
            this.Close();

            if (listBox.SelectedItems.Count != 0)
            {
                foreach (object item in listBox.SelectedItems)
                {
                    string selectedItem = item.ToString();
                    selectedLevels.Add(selectedItem);
                }
                // The document and element ids come from the fields that Execute filled before it
                // opened the window.
                CopyElement(_doc, selectedLevels, _list);

            }
            else
            {
                // With no level chosen the window is already closed, so nothing is copied and the
                // command ends after this warning.
                TaskDialog taskDialog = new TaskDialog(Caption)
                {
                    MainInstruction = "Предупреждение!",
                    MainContent = "Уровни для копирования не выбраны",
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                };
                taskDialog.Show();

            }

        }

        /// <summary>
        /// закрытие формы через кнопку отмена
        /// </summary>
        private void Click_Cancel(object sender, RoutedEventArgs e)
        {
            // Closing without copying lets ShowDialog in Execute return.
            this.Close();

        }
        private void List(object sender, RoutedEventArgs e)
        {

        }

    }
}
