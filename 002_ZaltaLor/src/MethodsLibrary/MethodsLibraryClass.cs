/*
 * Gathers helpers for a Revit electrical add-in: it runs an embedded IronPython inspection script,
 * reads and writes string lists in extensible storage, picks Russian plural word forms, balances
 * currents across three phases, and audits panel instances against expected types. RunInspector
 * hands the Revit documents, family-name lists from GlobalsClass and parameter names to the script
 * and returns the text the script leaves in exitstr. The storage writer creates its schema on
 * first use, and the reader relies on that schema already being registered. The other public
 * methods each open and commit their own transactions, so callers must not hold an open
 * transaction. Most failures are rethrown with a fixed error-code prefix or reported in a dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Element = Autodesk.Revit.DB.Element;
using StorageType = Autodesk.Revit.DB.StorageType;
using Entity = Autodesk.Revit.DB.ExtensibleStorage.Entity;
using Point = Autodesk.Revit.DB.Point;
using Schema = Autodesk.Revit.DB.ExtensibleStorage.Schema;
using Selection = Autodesk.Revit.UI.Selection.Selection;
using GLOBALS;
using Document = Autodesk.Revit.DB.Document;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;

namespace MethodsLibrary
{
    /// <summary>
    /// Holds only static helpers and nested types, except SetPath, which is an instance method and
    /// the only member that reads the Constants path names.
    /// </summary>
    public class MethodsLibraryClass
    {
        #region

        /// <summary>
        /// Carries the three project-information values that SetPath reads; each one is an empty
        /// string when the parameter is missing from the element.
        /// </summary>
        public class ProjInfo
        {
            public string PathTable { get; set; }
            public string RequirementsBIM { get; set; }
            public string PathDB { get; set; }
        }

        /// <summary>
        /// Returns whatever string the embedded script stores in the scope variable exitstr after
        /// it runs against the given document and UI document.
        /// </summary>
        public static string RunInspector(Document doc, UIDocument ui_doc)
        {
            // Создаём движок
            ScriptEngine _engine = Python.CreateEngine();

            // Создаём область видимости
            ScriptScope _scope = _engine.CreateScope();

            // Добавляем объекты для передачи
            _scope.SetVariable("doc", doc);
            // Each SetVariable call creates a global in the script's scope, so the script can only
            // refer to these exact names.
            _scope.SetVariable("uiDoc", ui_doc);
            // The family-name lists are passed as the same objects GlobalsClass holds, so the
            // script sees their current contents when it runs.
            _scope.SetVariable("using_avtomats", GlobalsClass.Family_names_avt);
            _scope.SetVariable("using_calculated_tables", GlobalsClass.Family_names_calculated_tables);
            _scope.SetVariable("using_note_table", GlobalsClass.Family_names_Note_table_reduce_coeff);
            _scope.SetVariable("using_any_avtomats", GlobalsClass.Family_names_using_any_avtomats);
            _scope.SetVariable("using_reserve_avtomats", GlobalsClass.Family_names_reserve_avt);
            _scope.SetVariable("using_cables", GlobalsClass.Family_names_auxiliary_cable);
            _scope.SetVariable("using_control_boards_GA", GlobalsClass.Family_names_Control_board);
            _scope.SetVariable("using_NKU_GA", GlobalsClass.Family_names_NKU);
            _scope.SetVariable("using_phase_table", GlobalsClass.Family_names_phase_tables);
            // The Param_ variables give the script the parameter names it looks up on elements, so
            // renaming a parameter in the families means changing the string here, not the script.
            _scope.SetVariable("Param_Py", "Py");
            _scope.SetVariable("Param_Kc", "Kc");
            _scope.SetVariable("Param_Pp", "Pp");
            _scope.SetVariable("Param_Cosf", "Cosf");
            _scope.SetVariable("Param_Ip", "Ip");
            _scope.SetVariable("Param_Sp", "Sp");
            _scope.SetVariable("Param_Upit", "Напряжение");
            _scope.SetVariable("Param_Cable_length", "Длина проводника");
            _scope.SetVariable("Param_Accessory", "Принадлежность щиту");
            _scope.SetVariable("Param_Circuit_number", "Номер цепи");
            _scope.SetVariable("Param_Cable_section", "Сечение проводника");
            _scope.SetVariable("Param_Circuit_breaker_nominal", "Уставка аппарата");
            _scope.SetVariable("Param_Voltage_drop", "Потери");
            _scope.SetVariable("Param_Moment", "Момент");
            _scope.SetVariable("Param_Wire_brand", "Марка проводника");
            _scope.SetVariable("Param_PE_section", "Сечение проводника PE");
            _scope.SetVariable("Param_3phase_CB", "3-фазный аппарат");
            _scope.SetVariable("Param_Flat_type_1", "Кол-во квартир 1 типа");
            _scope.SetVariable("Param_Flat_type_2", "Кол-во квартир 2 типа");
            _scope.SetVariable("Param_Flat_type_3", "Кол-во квартир 3 типа");
            _scope.SetVariable("Param_PpPv_Flat_type_1", "Рр или Рвыд одной квартиры 1 типа (кВт)");
            _scope.SetVariable("Param_PpPv_Flat_type_2", "Рр или Рвыд одной квартиры 2 типа (кВт)");
            _scope.SetVariable("Param_PpPv_Flat_type_3", "Рр или Рвыд одной квартиры 3 типа (кВт)");
            _scope.SetVariable("Param_Laying_Method", "Способ прокладки");
            _scope.SetVariable("Param_Internal_pipe_diameter", "Условный проход");
            _scope.SetVariable("Param_Wires_quantity", "Количество жил");
            _scope.SetVariable("Param_Module_quantity", "Кол-во модулей");
            _scope.SetVariable("Param_Pole_quantity", "Кол-во полюсов");

            // These names belong to visibility and check parameters, not calculated values, but
            // they reach the script in the same way.
            _scope.SetVariable("Param_Visibility_Knife_switch", "Рубильник");
            _scope.SetVariable("Param_Visibility_Circuit_breaker", "Автоматический выключатель");
            _scope.SetVariable("Param_Visibility_RCCB", "Дифф.автомат");
            _scope.SetVariable("Param_Visibility_RCD", "УЗО");
            _scope.SetVariable("Param_Current_breaker_overestimated", "Номинал защиты больше Ip");
            _scope.SetVariable("Param_Cab_section_overestimated", "Сечение больше необходимого");
            _scope.SetVariable("Param_Electric_receiver_Name", "Наименование электроприёмника");
            _scope.SetVariable("Param_Rays_quantity", "Количество лучей");
            _scope.SetVariable("Param_Conductor_quantity", "Количество проводников");
            _scope.SetVariable("Param_PE_Conductor_quantity", "Количество проводников PE");
            _scope.SetVariable("Param_Load_Class", "Классификация нагрузок");
            _scope.SetVariable("Param_Short_Circuit_3ph", "Ток КЗ 3ф (кА)");
            _scope.SetVariable("Param_Short_Circuit_1ph", "Ток КЗ 1ф (кА)");
            _scope.SetVariable("Param_Consumers_count", "Число электроприёмников");
            _scope.SetVariable("Param_SchSize_Height", "Высота (мм)");
            _scope.SetVariable("Param_SchSize_Width", "Ширина (мм)");
            _scope.SetVariable("Param_SchSize_Depth", "Глубина (мм)");
            _scope.SetVariable("Param_ADSK_product_code", "ADSK_Код изделия");
            _scope.SetVariable("Param_SpecifyByName", "Выписывать по наименованию");
            _scope.SetVariable("Param_TypeLeakage_current", "Тип тока утечки");
            _scope.SetVariable("Param_IdQFsCalc", "Id расчётных аппаратов");

            //Выполняем скрипт (в текущей области видимости)
            string loadName = Assembly.GetExecutingAssembly().GetName().Name
                              + ".Resources.PrivibexInspector.py";
            // The resource name is the assembly name followed by the folder and file name, so
            // renaming the assembly or moving the .py file changes the name that must be found.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(loadName);
            // When the resource is missing, the script is skipped and the method goes straight to
            // reading exitstr from a scope the script never filled.
            if (stream != null)
            {
                StreamReader file = new StreamReader(stream);
                string pythonCode = file.ReadToEnd();
                // The script runs synchronously in the prepared scope, so any changes it makes to
                // the document happen before this call returns.
                _engine.Execute(pythonCode, _scope);
            }

            //Получаем результаты из скрипта
            dynamic exitstr = _scope.GetVariable("exitstr");
            // exitstr is dynamic, so it is converted to string only when it is returned.
            return exitstr;
        }

        /// <summary>
        /// Записываем значения во ExtensibleStorage
        /// </summary>
        public static void SetElementExtensibleStorageList(Document doc, Element element, string schemaGuid, string schemaName, string schemaFieldName, List<string> dataList)
        {
            // Writes the whole list as the element's single entity for this schema inside its own
            // transaction; callers must not already hold an open transaction on the document.
            try
            {
                var schema = Schema.Lookup(new Guid(schemaGuid));
                if (schema == null)
                {
                    // The schema is built only when Revit has no schema registered under this
                    // GUID, with public read access and one array-of-string field.
                    var schemaBuilder = new SchemaBuilder(new Guid(schemaGuid));
                    schemaBuilder.SetReadAccessLevel(AccessLevel.Public);

                    schemaBuilder.SetSchemaName(schemaName);
                    schemaBuilder.AddArrayField(schemaFieldName, typeof(string));
                    schema = schemaBuilder.Finish();
                }
                // When the schema already exists, its field names come from whoever registered it
                // first, so schemaName and schemaFieldName given here must match that
                // registration.
                var field = schema.GetField(schemaFieldName);
                var entity = new Entity(schema);
                // The entity stores a list of strings; an empty dataList stores an empty array
                // rather than removing the entity.
                entity.Set<IList<string>>(field, dataList);
                using (var trans = new Transaction(doc))
                {
                    trans.Start("Создаем хранилище");
                    element.SetEntity(entity);
                    trans.Commit();
                }
            }
            catch
            {
                // Any failure, whether a bad GUID, a field lookup or the transaction, ends here:
                // the message is copied to the clipboard, shown, and a new exception is thrown
                // that does not carry the original error.
                string str2Clip = "Ошибка в создании хранилища. Сообщите автору";
                Clipboard.SetText(str2Clip);
                MessageBox.Show(str2Clip, GlobalsClass.fileName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                throw new Exception(str2Clip);
            }
        }

        /// <summary>
        /// Считываем значения из расширяемого хранилища ExtensibleStorage
        /// </summary>
        public static List<string> GetElementExtensibleStorageList(Element element, string schemaGuid, string schemaFieldName)
        {
            // The list starts empty, so any failure below returns an empty list instead of
            // throwing.
            var strList = new List<string>();
            try
            {
                // Lookup returns null when the schema has never been registered in this Revit
                // session, so the next calls fail and control goes to the catch.
                var schema = Schema.Lookup(new Guid(schemaGuid));
                var entity = element.GetEntity(schema);
                var field = schema.GetField(schemaFieldName);
                // ToList copies the stored values, so changing the returned list does not touch
                // the entity.
                strList = entity.Get<IList<string>>(field).ToList();
            }
            catch
            {
                // Every read failure is blamed on missing settings, and the user is told to press
                // the Settings button on the add-in's ribbon tab, which presumably writes the
                // storage first.
                string str2Clip = "Необходимо перейти на вкладку '" + GlobalsClass.Program_name + "' и нажать кнопку 'Настройки'";
                Clipboard.SetText(str2Clip);
                MessageBox.Show(str2Clip, GlobalsClass.fileName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return strList;
        }

        /// <summary>
        /// Picks the Russian noun form for a count from the three forms given: for example 1 and 21
        /// give one, 3 and 24 give two, and 0, 7, 11 and 25 give five.
        /// </summary>
        public static string GetEndWord(int integer, string one, string two, string five)
        {
            // Takes the last decimal digit of the number by turning it into text; for 23 this is
            // 3.
            int oneSymbol = Convert.ToInt32(integer.ToString().ToCharArray().Last().ToString());
            // The five form covers 0, the whole range 5 to 20, and numbers from 20 up that end in
            // 0 or in 5 to 9; for example 11 falls in the 5 to 20 range even though its last digit
            // is 1.
            if (integer >= 5 && integer <= 20 || integer == 0 || (integer >= 20 && oneSymbol >= 5 && oneSymbol <= 9) || (integer >= 20 && oneSymbol == 0))
            {
                return five;
            }
            // Reached only by numbers outside the five cases, so 2 to 4 and numbers such as 22 or
            // 34 that end in 2 to 4 return two.
            if (integer >= 2 && integer <= 4 || (oneSymbol >= 2 && oneSymbol <= 4))
            {
                return two;
            }
            // What is left is 1 or a number ending in 1, such as 21 or 31; any other input returns
            // the error-code text in place of a word.
            return integer == 1 || oneSymbol == 1 ? one : " Код ошибки: sdft8595-4240-4ac5-9c79-c953dfd571aa";
        }

        /// <summary>
        /// Returns the document path taken from the first non-type element visible in the active
        /// view, after checking that it matches doc.PathName.
        /// </summary>
        public static string GetFilePathCurrentView(UIDocument uiDoc, Document doc)
        {
            try
            {
                var viewId = uiDoc.ActiveView.Id;
                // Collecting from the active view limits the search to elements visible in that
                // view; a view with no such elements makes First throw.
                var els = new FilteredElementCollector(doc, viewId)
                    .WhereElementIsNotElementType()
                    .ToElements();
                string CurrentPath = els.First().Document.PathName.ToString();
                // A different path means the active view belongs to another document than doc,
                // which raises the explanatory exception.
                if (doc.PathName != CurrentPath) throw new Exception("Пояснение: определены разные пути к файлу");
                return CurrentPath;
            }
            catch (Exception ex)
            {
                // Every failure, including the path mismatch, is rethrown with a newline, the
                // error code, and the original message on its own line.
                throw new Exception(Environment.NewLine + "Код ошибки: B814A80C-A8F3-4FC5-9944-D73D87D58BCB" +
                                    Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Получение имени параметра по известному идентификатору
        /// </summary>
        /// <returns>Имя параметра</returns>
        /// <param name="element">Элемент</param>
        /// <param name="builtInParameter">Искомый id параметра</param>

        public static string GetNameParameter(Element element, BuiltInParameter builtInParameter)
        {
            // The null-conditional operator gives null when the element lacks the built-in
            // parameter, and that null becomes the explanatory exception.
            string name = element.get_Parameter(builtInParameter)?.Definition.Name;
            if (name == null) throw new Exception("Пояснение: не найден искомый параметр");
            return name;
        }

        /// <summary>
        /// Получение строки из параметра, которая не содержит выбор из списка
        /// </summary>
        /// <param name="element">Элемент</param>
        /// <param name="builtInParameter">Название параметра</param>
        /// <returns>Строка из параметра элемента</returns>
        public static string GetStringFromParameter(Element element, BuiltInParameter builtInParameter)
        {
            // Text parameters are returned as stored; other storage types go through
            // AsValueString, which gives the display form with units, as in the type name for
            // ELEM_TYPE_PARAM.
            var parameter = element.get_Parameter(builtInParameter);
            if (parameter == null) throw new Exception("Пояснение: не найден искомый параметр");
            return parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
        }

        /// <summary>
        /// Spreads currents over three phases greedily and returns the three phase lists plus the
        /// unbalance in percent of the lightest phase.
        /// </summary>
        public static Tuple<List<double>, List<double>, List<double>, double> GetPhase(List<double> currents)
        {
            var phaseA = new List<double>();
            var phaseB = new List<double>();
            var phaseC = new List<double>();
            var sum = new List<double>();
            // Sorting largest first lets each current go to whichever phase has the smallest total
            // so far, which keeps the totals close.
            foreach (double el in currents.OrderByDescending(q => q).ToList())
            {
                sum.Add(phaseA.Sum());
                sum.Add(phaseB.Sum());
                sum.Add(phaseC.Sum());
                // IndexOf returns the first minimum, so ties go to A before B and B before C; with
                // currents 10, 8, 6, 4 the order is A, B, C, then C again.
                int min = sum.IndexOf(sum.Min());
                if (min == 0) phaseA.Add(el);
                else if (min == 1) phaseB.Add(el);
                else phaseC.Add(el);
                // Dropping the three totals just used leaves the list empty for the next current,
                // so sum holds only the current round.
                sum = sum.Skip(3).ToList();
            }

            sum.Add(phaseA.Sum());
            sum.Add(phaseB.Sum());
            sum.Add(phaseC.Sum());
            // In that example the totals are 10, 8 and 10, giving (10 - 8) * 100 / 8 = 25; with
            // fewer than three currents some phase total is 0, and the double division yields
            // infinity or NaN.
            double unbalanceCapacity = ((sum.Max() - sum.Min()) * 100 / sum.Min());
            Tuple<List<double>, List<double>, List<double>, double> tuple =
                Tuple.Create(phaseA, phaseB, phaseC, unbalanceCapacity);

            return tuple;
        }

        /// <summary>
        /// Аудит НКУ из спецификации (в разработке)
        /// </summary>
        /// <param name="commandData">ExternalCommandData commandData</param>
        /// <param name="namePanels">Панели из шаблонов расчёта</param>
        /// <param name="typeNKUs">Типы НКУ</param>
		public static void AuditNKU(ExternalCommandData commandData, List<string> namePanels, List<string> typeNKUs)
        {
            // namePanels and typeNKUs are read as parallel lists by the same index, so typeNKUs
            // must have at least as many entries as namePanels.
            try
            {
                var uiApplication = commandData.Application;
                var application = uiApplication.Application;
                var uiDocument = uiApplication.ActiveUIDocument;
                var doc = uiDocument.Document;
                var sel = uiDocument.Selection;

                ICollection<ElementId> elementIds = new List<ElementId>();
                string panelType = string.Empty;
                string result = string.Empty;
                string result2Sum = string.Empty;
                string info = string.Empty;
                string result2 = string.Empty;
                var pickElems = new List<Element>();
                var panelsSpec = new List<Element>();
                var resultsResultElems = new Dictionary<string, ICollection<ElementId>>();

                TaskDialog tdlgInfo = new TaskDialog(GlobalsClass.fileName);

                // All electrical equipment instances in the document are loaded once, and matched
                // panels are removed from this list as the loop goes on.
                panelsSpec = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_ElectricalEquipment)
                    .WhereElementIsNotElementType().ToList();

                int count = 0;
                foreach (var name in namePanels)
                {
                    // count advances once for each panel name, which keeps typeNKUs[count] paired
                    // with the current name.
                    panelType = typeNKUs[count];
                    count++;
                    foreach (Element panel in panelsSpec)
                    {
                        if (panel.Name == name)
                        { //избавляемся от дубликатов и вывод инфы о дубликатах 
                            // Every instance whose name matches is collected, and from the second
                            // one on a duplicate message is added once with the placeholder
                            // mySchema in place of the count.
                            pickElems.Add(panel);
                            elementIds.Add(panel.Id);
                            if (elementIds.Count > 1)
                            {
                                info =
                                    $"\nПанель '{name}' на плане в количестве mySchema шт. ";
                                if (!result2.Contains(info))
                                {
                                    result2 += info;
                                }
                            }
                        } //электрический аудитор. Заполнение отчета и подсвечивание на 3Д виде 
                        // A matching instance whose type text differs from the expected type adds
                        // a mismatch message naming both types, and its id is added if it is not
                        // already there.
                        if (panel.Name == name &&
                            panelType != GetStringFromParameter(panel, BuiltInParameter.ELEM_TYPE_PARAM))
                        {
                            if (!elementIds.Contains(panel.Id))
                            {
                                elementIds.Add(panel.Id);
                            }

                            info =
                                $"\nПанель {name} тип на схеме {panelType} не соответствует типу на плане {GetStringFromParameter(panel, BuiltInParameter.ELEM_TYPE_PARAM)}.";
                            if (!result2.Contains(info))
                            {
                                result2 += info;
                            }
                        }
                    }

                    // Only names that produced a message make an entry; for example three
                    // instances of one panel turn mySchema into 3, and the final trailing period
                    // is trimmed.
                    if (elementIds.Count >= 1 && result2 != string.Empty)//для дубликатов
                    {
                        result2 = result2.TrimStart('\n')
                            .Replace("mySchema", elementIds.Count().ToString())
                            .TrimEnd('.'); //Вывод ошибки дубликата 
                        // The full message text is the dictionary key, and the ids of the involved
                        // instances are its value.
                        resultsResultElems.Add(result2, elementIds.ToList());
                        //основной словарь с выводом: Вывод ошибок "Панель не соответствует" и ID этой панели; удаление панелей, у которых нет дубликатов

                        foreach (Element panelItem in pickElems)
                        {
                            // Removing the matched panels keeps a later name in namePanels from
                            // matching these instances again.
                            panelsSpec.Remove(panelItem);
                        }
                    }

                    // These three are reset for every name, so messages and ids never carry over
                    // from one panel name to the next.
                    result2 = string.Empty;
                    elementIds.Clear();
                    pickElems.Clear();
                }

                if (resultsResultElems.Count >= 1)
                {
                    string nameView = GlobalsClass.fileName + " аудит НКУ";
                    // An existing view with the fixed name is reused, so the 3D view is created
                    // only the first time an audit finds a problem.
                    var views = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_Views).WhereElementIsNotElementType()
                        .Where(q => q.Name == nameView);
                    View3D view = null;
                    if (views.Count() == 0)
                    {
                        var categories = new List<ElementId>()
                        {
                            new ElementId(BuiltInCategory.OST_ElectricalEquipment)
                        };
                        // The category id is collected for every element that passes the filter,
                        // so the list can repeat the same id; isolation needs only the category.
                        var ids = new FilteredElementCollector(doc)
                            .WherePasses(new ElementMulticategoryFilter(categories))
                            .Select(x => x.Category.Id).ToList();
                        //создаем 3Д вид
                        var viewFamilyType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType))
                            .OfType<ViewFamilyType>()
                            .Where(v => v.ViewFamily == ViewFamily.ThreeDimensional).First();
                        // The new isometric view isolates electrical equipment, and converting the
                        // temporary isolation makes it part of the saved view.
                        using (Transaction trans = new Transaction(doc))
                        {
                            trans.Start("Создание 3D вида");
                            view = View3D.CreateIsometric(doc, viewFamilyType.Id);
                            view.Name = nameView;
                            view.IsolateCategoriesTemporary(ids);
                            view.ConvertTemporaryHideIsolateToPermanent();
                            trans.Commit();
                        }
                    }
                    else
                    {
                        view = views.First() as View3D;
                    }

                    // The view is made active before the detail level is changed in a separate
                    // transaction.
                    uiDocument.ActiveView = view; //отображаем 3Д вид
                    using (Transaction trans = new Transaction(doc))
                    {
                        trans.Start("Изменение детализации");
                        view.DetailLevel = ViewDetailLevel.Fine;
                        trans.Commit();
                    }

                    // Turning on the electrical disconnect warnings is an application-wide
                    // setting, and the document is regenerated so the warning graphics show.
                    if (application.ShowGraphicalWarningElectricalDisconnects == false)
                    {
                        using (Transaction trans = new Transaction(doc))
                        {
                            trans.Start("Показать отсоединения");
                            application.ShowGraphicalWarningElectricalDisconnects = true;
                            doc.Regenerate();
                            trans.Commit();
                        }
                    }

                    // Only the first recorded problem is shown and selected; the dialog and the
                    // zoom show one panel name per run.
                    tdlgInfo.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
                    tdlgInfo.MainContent = resultsResultElems.First().Key;
                    tdlgInfo.Show();
                    commandData.Application.ActiveUIDocument.ShowElements(resultsResultElems.First().Value);
                    sel.SetElementIds(resultsResultElems.First().Value);
                }

                // An empty dictionary means no duplicates and no type mismatches, and an
                // information dialog says the check passed.
                if (resultsResultElems.Count == 0)
                {
                    tdlgInfo.MainIcon = TaskDialogIcon.TaskDialogIconInformation;
                    tdlgInfo.MainContent = "Проверка выполнена, ошибок нет";
                    tdlgInfo.Show();
                }
            }
            catch (Exception e)
            {
                // Any failure, including an index past the end of typeNKUs, is rethrown with this
                // error code in front of the original message.
                throw new Exception("Код ошибки: B50300AE-2CDD-497A-8FBE-3A2950CBB558" + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Линейная интерполяция
        /// </summary>
        public static void Interpolation()
        {
            // Looks up the y value for x in paired x and y tables by linear interpolation between
            // the two nearest x values, using only xUr and yUr.
            try
            {
                // Уменьшающий
                double x0 = 0.0; // начальный x
                double x1 = 0.0; // конечный x
                double x = 30; // промежуточная точка между x0 и x1
                double y0 = 0.0; // начальный y
                double y1 = 0.0; // конечный y
                double y = 0.0;

                // Each x list pairs by index with a y list of the same length; the y values fall
                // as x rises, which is what the reducing formula below assumes.
                List<double> xUr = new List<double>()
                {
                    1, 5, 6, 9, 12, 15, 18, 24, 40, 60, 100, 200, 400, 600, 1000, 9999
                };
                List<double> yUr = new List<double>()
                {
                    10, 10, 5.1, 3.8, 3.2, 2.8, 2.6, 2.2, 1.95, 1.7, 1.5, 1.36, 1.27, 1.23, 1.19, 1.19
                };
                List<double> xUst = new List<double>()
                {
                    1, 14, 20, 30, 40, 50, 60, 70, 9999
                };
                List<double> yUst = new List<double>()
                {
                    0.8, 0.8, 0.65, 0.6, 0.55, 0.5, 0.48, 0.45, 0.45
                };
                List<double> yUrNoLow = new List<double>()
                {
                    1, 1, 0.51, 0.38, 0.32, 0.29, 0.26, 0.24, 0.2, 0.18, 0.16, 0.14, 0.13, 0.11, 0.11, 0.11
                };
                List<double> xCablesMethod = new List<double>()
                {
                    1, 2, 3, 4, 5, 6, 10, 20, 25, 99
                };
                List<double> yCablesMethodNoZaschita = new List<double>()
                {
                    1, 0.8, 0.8, 0.7, 0.7, 0.65, 0.5, 0.4, 0.35, 0.35
                };
                List<double> yCablesMethodZaschita = new List<double>()
                {
                    1, 0.9, 0.9, 0.8, 0.8, 0.75, 0.6, 0.5, 0.4, 0.4
                };

                x = 30;
                List<double> xList = xUr;
                List<double> yList = yUr;
                // Paired lists of different length cannot be indexed together, so a size mismatch
                // is an error.
                if (xList.Count != yList.Count)
                    throw new Exception("Пояснение: список 'А' не равен списку 'Б'");

                // An x that is exactly in the table takes its y directly, with both ends of the
                // interval set to the same point.
                if (xList.Contains(x))
                {
                    x0 = x;
                    x1 = x;
                    double xy = yList[xList.IndexOf(x)];
                    y0 = xy;
                    y1 = xy;
                }
                else
                {
                    // Otherwise the interval is the nearest table x below and above; for x = 30
                    // this gives 24 and 40, with y values 2.2 and 1.95.
                    x0 = xList.Where(w => w < x).Last();
                    x1 = xList.Where(w => w > x).First();
                    y0 = yList[xList.IndexOf(x0)];
                    y1 = yList[xList.IndexOf(x1)];
                }

                // For that interval y = 2.2 - 0.25 * 6 / 16 = 2.10625; an x below the first or
                // above the last table value leaves no interval, and Last or First throws.
                if (x1 > x0) y = y0 - (y0 - y1) * (x - x0) / (x1 - x0);
                else y = y0 + (y1 - y0) * (x0 - x) / (x0 - x1);
            }
            catch (Exception ex)
            {
                // The Linq exception for an out-of-range x is wrapped here with this error code.
                throw new Exception(Environment.NewLine + "Код ошибки: 3FF18FCD-730B-4C61-B6DD-2218F2250AEC" +
                                    Environment.NewLine + ex.Message);
            }
        }

        #endregion

        #region Задание 1

        /// <summary>
        /// Reads three named parameters from the project information element and writes the fixed
        /// spreadsheet path into the table-path parameter when it differs and the file exists.
        /// </summary>
        private void SetPath(Document doc)
        {
            var infoProj = new List<Parameter>();
            var strInfo = new List<string>();
            var notParam = new List<string>()
            {
                Constants.PathTable, Constants.RequirementsBIM, Constants.PathDB
            };
            string messageTB = string.Empty;
            string messageBim = string.Empty;
            string messageDB = string.Empty;
            string pathCoder = "\\\\fileserver.example\\lib\\02_Revit\\03_Шаблоны проектов\\2019\\05_ЭС и СС\\Спецификация\\2.0\\Спецификация.xlsm";

            // A project has one project information element, so index 0 below is that element.
            var projInfoElem = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_ProjectInformation)
                .WhereElementIsNotElementType().ToElements().ToList();

            infoProj = projInfoElem[0].Parameters.OfType<Parameter>().ToList();
            strInfo = infoProj.Select(e => e.Definition.Name).ToList();

            // A missing parameter is read as an empty string, so a first run always differs from
            // the fixed path and causes a write.
            List<ProjInfo> checkParams = projInfoElem
                .Select(e => new ProjInfo()
                {
                    PathTable = e.LookupParameter(Constants.PathTable) == null
                        ? string.Empty : e.LookupParameter(Constants.PathTable).AsString(),
                    RequirementsBIM = e.LookupParameter(Constants.RequirementsBIM) == null
                        ? string.Empty : e.LookupParameter(Constants.RequirementsBIM).AsString(),
                    PathDB = e.LookupParameter(Constants.PathDB) == null
                        ? string.Empty : e.LookupParameter(Constants.PathDB).AsString()
                }).ToList();

            // File.Exists also returns false when the network share cannot be reached, which gives
            // the same error dialog.
            if (!File.Exists(pathCoder))
            {
                TaskDialog.Show("Ошибка", "Путь кодера задан не верно!");
            }
            else
            {
                // Writing only when the value differs avoids opening a transaction, and an undo
                // entry, when nothing changes.
                if (pathCoder != checkParams[0].PathTable)
                {
                    using (Transaction trans = new Transaction(doc))
                    {
                        trans.Start("Запись в параметр 'Путь к таблице'");
                        projInfoElem[0].LookupParameter(Constants.PathTable).Set(pathCoder);
                        trans.Commit();
                    }
                }
            }
        }
        #endregion

        #region Задание 2

        /// <summary>
        /// Places a text note with the given text at pickPoint in the active view, using the
        /// document's default text note type.
        /// </summary>
        public static void CreateText(UIDocument uidoc, Document doc, string textPole, XYZ pickPoint)
        {
            using (Transaction trans = new Transaction(doc))
            {

                // lineLength is the width passed to TextNote.Create, which sets where the text
                // wraps.
                double lineLength = 0.25;
                TextNoteOptions opts = new TextNoteOptions();
                // Left and bottom alignment make pickPoint the note's lower-left corner.
                opts.HorizontalAlignment = HorizontalTextAlignment.Left;
                opts.VerticalAlignment = VerticalTextAlignment.Bottom;
                opts.TypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);

                trans.Start("Создание текста");
                TextNote textNote = TextNote.Create(doc, uidoc.ActiveView.Id, pickPoint, lineLength, textPole, opts);
                trans.Commit();
            }
        }
        #endregion

        #region Задание 3

        /// <summary>
        /// Asks the user to pick one element and, when it is a detail line, replaces its geometry
        /// with a fixed line; any other element is left unchanged.
        /// </summary>
        public static void MoveElement(UIDocument uidoc, Document doc)
        {
            Selection cursel = uidoc.Selection;
            // PickObject waits for a click, and cancelling the pick raises Revit's cancel
            // exception, which this method does not catch.
            Reference selRef = cursel.PickObject(ObjectType.Element);
            Element selElem = uidoc.Document.GetElement(selRef);
            DetailLine detLine = selElem as DetailLine;
            if (detLine == null) return;
            LocationCurve lCurve = detLine.Location as LocationCurve;
            // The coordinates are Revit internal units (feet) in the view's model coordinates, so
            // the line is redrawn in the same place whatever is picked.
            XYZ p1 = new XYZ(500, 20, 0);
            XYZ p2 = new XYZ(100, 100, 0);

            Line newCurve = Line.CreateBound(p1, p2);

            using (Transaction trans = new Transaction(doc))
            {
                trans.Start("move");
                // Setting Curve on the location replaces the whole line, so both end points move
                // together, within one transaction.
                lCurve.Curve = newCurve;
                trans.Commit();
            }
        }
        #endregion

        #region Задание 4

        /// <summary>
        /// Writes the start point of each straight wall in the active view into the wall's comments
        /// parameter and reports the success and failure counts.
        /// </summary>
        public static void CopyXYZToSharedParameter(UIDocument uidoc, Document doc)
        {
            string paramName = "Комментарии";
            string value = string.Empty;
            var elems = new FilteredElementCollector(doc, uidoc.ActiveView.Id)
                .OfCategory(BuiltInCategory.OST_Walls)
                .WhereElementIsNotElementType().ToElements().ToList();

            int countYes = 0;
            int countNo = 0;

            using (Transaction trans = new Transaction(doc))
            {
                // One transaction covers all elements, so a failure on one wall does not roll back
                // the others.
                trans.Start("XYZ в общий параметр для " + elems.Count.ToString() + " элементов");
                foreach (var elem in elems)
                {
                    if (elem is Group)
                    {
                        continue;
                    }
                    else
                    {

                        try
                        {
                            /*создаем переменную value со значением, которое мы хотим получить из наших элементов 
							(в данном случае получаем координаты начала линии)*/
                            value = ((elem.Location as LocationCurve).Curve as Line).Origin.ToString();
                            //записываем это значение в параметр "Комментарии" любых элементов 
                            //(в данном случае стены, в параметр "Комментарии" которых можно записывать любые значения)
                            elem.LookupParameter(paramName).Set(value); //наш параметр записывается в элементы
                            // Only walls whose location is a straight line are counted here; a
                            // curved wall gives a null Line, the access throws, and it is counted
                            // in countNo.
                            countYes++;
                        }
                        catch
                        {
                            countNo++;
                        }
                    }
                }

                trans.Commit();
            }

            // value holds the last point computed, so the report shows only one wall's
            // coordinates, or an empty string when no point was read.
            TaskDialog.Show("Отчет", "Успешно обработано: " + countYes + ", ошибок: " + countNo
                                             + "\nКоординаты " + value);
        }
        #endregion

        #region Задание 5

        /// <summary>
        /// Writes each element's integer id as text into its Марка parameter for all non-type
        /// elements in the active view, then reports the counts.
        /// </summary>
        public static void CopyIdToSharedParameter(UIDocument uidoc, Document doc)
        {
            string paramName = "Марка";
            var elems = new FilteredElementCollector(doc, uidoc.ActiveView.Id)
                .WhereElementIsNotElementType().ToElements().ToList();
            int countYes = 0;
            int countNo = 0;
            using (Transaction trans = new Transaction(doc))
            {
                trans.Start("ID в общий параметр для " + elems.Count.ToString() + " элементов");
                foreach (var elem in elems)
                {
                    if (elem is Group)
                    {
                        continue;
                    }
                    else
                    {
                        try
                        {
                            // IntegerValue turns the ElementId into a number, for example an
                            // element with id 312456 gets the text 312456.
                            string value = elem.Id.IntegerValue.ToString();
                            elem.LookupParameter(paramName).Set(value);
                            // Elements without this parameter make LookupParameter return null,
                            // and the exception from Set is counted in countNo instead of stopping
                            // the loop.
                            countYes++;
                        }
                        catch
                        {
                            countNo++;
                        }
                    }
                }

                trans.Commit();
            }

            TaskDialog.Show("Отчет", "Успешно обработано: " + countYes + ", ошибок: " + countNo);
        }
        #endregion

        #region неиспользуемое

        /// <summary>
        /// Keeps parameter, zone and transaction names as string constants; among the shown
        /// methods, only SetPath reads PathTable, RequirementsBIM and PathDB.
        /// </summary>
        public static class Constants
        {
            //Указанные ниже константы являются ключевыми именованиями 
            //именованиями параметров, имен зон, символов в том числе
            public const string LevelName = "Уровень"; //базовое значение параметра Level в архитектурных элементах
            public const string BsBlock = "BS_Блок"; // параметр к которому должны быть привязаны ТЭП для проектирования
            public const string RomZoneName = "ROM_Зона"; //наименование параметра, в который будем считывать имя зоны
            public const string RomSubZoneName = "ROM_Подзона"; //наименование параметра, в который будем записывать имя подзоны
            public const string RomCalculatedSubZoneID = "ROM_Расчетная_подзона_ID";
            public const string RomSubZoneIndex = "ROM_Подзона_Index";
            
			public const string Mop = "ВНЕКВАРТИРНАЯ ЗОНА"; //имя зоны в котором жилого назначения нет
            public const string TransactionName = "Полутон ДДУ"; //имя транзакции
            public const string ValueSuffix = "Полутон"; //добавление, которое мы делаем относительно существующего имени
            /// <summary>
            /// SetPath both reads and writes this parameter, so it must exist on the project
            /// information element under exactly this name.
            /// </summary>
            public const string PathTable = "Путь к таблице";
            public const string RequirementsBIM = "BI_Требования BIM";
            public const string PathDB = "Путь к БД";
        }

        #endregion
    }
}
