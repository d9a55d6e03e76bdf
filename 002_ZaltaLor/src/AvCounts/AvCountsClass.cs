/*
 * Runs an embedded IronPython script inside Revit after handing it the active document, lists of
 * family names, many parameter and storage names, and an icon. Execute creates one engine and one
 * ScriptScope and fills the scope in a fixed sequence. It then reads the Avcounts.py resource and
 * executes it in that scope, so every variable has to be set before the engine's Execute call.
 * Outcomes map onto Revit results: normal completion returns Succeeded, a Revit cancellation
 * returns Cancelled, and any other exception returns Failed with a text for the user.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Exceptions;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;
using ZaltaLor.Library;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using MethodsLibrary;


namespace AvCounts
{
    /// <summary>
    /// Manual mode means Revit opens no transaction around this command, so any model edits made
    /// while it runs have to start and commit their own Transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class AvCountsClass : IExternalCommand
    {
        /// <summary>
        /// Entry point Revit calls when the command is started. The three locals are read before
        /// the try so the general catch can still pass doc and uidoc on; with no open document,
        /// uidoc and doc are null and the script receives null for both.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //Получение ссылки на объект приложения Revit
            UIApplication uiapp = commandData.Application;
            //Получение активного документа Revit
            UIDocument uidoc = uiapp?.ActiveUIDocument;
            //Получение ссылки на объект "документ Revit" чтобы иметь возможность считывать данные из модели.
            Document doc = uidoc?.Document;

            // Metrics, scope setup, resource loading and the script run all sit inside this try,
            // so the catch clauses below can turn any exception from them into a Result instead of
            // letting it escape to Revit.
            try
            {
                //Отправка метрик
                ZaltaLor.Library.MetricService.SendMetrics("Расчёт схем", "AvCounts", uiapp.Application.VersionNumber);

                //подготовка к запуску скрипта
                ScriptEngine engine = Python.CreateEngine();
                // Engine and scope are created anew on every call, so nothing set here carries
                // over from one run of the command to the next.
                ScriptScope scope = engine.CreateScope();
                //сохранение переменных в модуле видимости скриптов
                scope.SetVariable("doc", doc);
                // The same uidoc and doc read above are handed over unchanged; the script works on
                // whatever document was active when the command started.
                scope.SetVariable("uidoc", uidoc);

                // списки имён
                scope.SetVariable("avt_family_names", GLOBALS.GlobalsClass.Family_names_avt);
                // The script-side names do not always match the GlobalsClass member names
                // (Family_names_reserve_avt becomes using_reserve_avtomats below), so the
                // left-hand string is the one to search for in the script.
                scope.SetVariable("calculated_tables_family_names", GLOBALS.GlobalsClass.Family_names_calculated_tables);
                scope.SetVariable("Note_table_family_name", GLOBALS.GlobalsClass.Family_names_Note_table_reduce_coeff);
                scope.SetVariable("using_any_avtomats", GLOBALS.GlobalsClass.Family_names_using_any_avtomats);
                scope.SetVariable("using_reserve_avtomats", GLOBALS.GlobalsClass.Family_names_reserve_avt);
                scope.SetVariable("using_auxiliary_cables", GLOBALS.GlobalsClass.Family_names_auxiliary_cable);
                // Unlike the lists above, this list carries parameter names taken from
                // GlobalsClass rather than family names.
                scope.SetVariable("fam_param_names", GLOBALS.GlobalsClass.Param_Schedule_params_names);

                // 1.1 имена параметров автомата
                scope.SetVariable("Param_Py", "Py");
                // Each call binds a script variable name (left) to a literal parameter name
                // (right); the right-hand text is passed exactly as written, including letter
                // case.
                scope.SetVariable("Param_Kc", "Kc");
                scope.SetVariable("Param_Pp", "Pp");
                scope.SetVariable("Param_Cosf", "Cosf");
                scope.SetVariable("Param_Ip", "Ip");
                scope.SetVariable("Param_Sp", "Sp");
                // From here the values are Russian display names rather than short codes; nothing
                // in this method checks them against the model, so a spelling difference goes
                // unnoticed here.
                scope.SetVariable("Param_Upit", "Напряжение");
                scope.SetVariable("Param_Cable_length", "Длина проводника");
                scope.SetVariable("Param_Accessory", "Принадлежность щиту");
                scope.SetVariable("Param_Circuit_number", "Номер цепи");
                scope.SetVariable("Param_Cable_section", "Сечение проводника");
                scope.SetVariable("Param_Circuit_breaker_nominal", "Уставка аппарата");
                scope.SetVariable("Param_Voltage_drop", "Потери");
                scope.SetVariable("Param_Moment", "Момент");
                scope.SetVariable("Param_Wire_brand", "Марка проводника");
                scope.SetVariable("Param_PE_section", "Сечение проводника PE");
                scope.SetVariable("Param_3phase_CB", "3-фазный аппарат");
                // The numeric suffixes 1 to 6 pair each count name here with the wattage name
                // carrying the same number a few lines below.
                scope.SetVariable("Param_Flat_type_1", "Кол-во квартир 1 типа");
                scope.SetVariable("Param_Flat_type_2", "Кол-во квартир 2 типа");
                scope.SetVariable("Param_Flat_type_3", "Кол-во квартир 3 типа");
                scope.SetVariable("Param_Flat_type_4", "Кол-во квартир 4 типа");
                scope.SetVariable("Param_Flat_type_5", "Кол-во квартир 5 типа");
                scope.SetVariable("Param_Flat_type_6", "Кол-во квартир 6 типа");
                // The wattage names include the unit in the text itself, so the unit label is part
                // of the string passed on.
                scope.SetVariable("Param_PpPv_Flat_type_1", "Рр или Рвыд одной квартиры 1 типа (кВт)");
                scope.SetVariable("Param_PpPv_Flat_type_2", "Рр или Рвыд одной квартиры 2 типа (кВт)");
                scope.SetVariable("Param_PpPv_Flat_type_3", "Рр или Рвыд одной квартиры 3 типа (кВт)");
                scope.SetVariable("Param_PpPv_Flat_type_4", "Рр или Рвыд одной квартиры 4 типа (кВт)");
                scope.SetVariable("Param_PpPv_Flat_type_5", "Рр или Рвыд одной квартиры 5 типа (кВт)");
                scope.SetVariable("Param_PpPv_Flat_type_6", "Рр или Рвыд одной квартиры 6 типа (кВт)");
                scope.SetVariable("Param_Laying_Method", "Способ прокладки");
                scope.SetVariable("Param_Internal_pipe_diameter", "Условный проход");
                scope.SetVariable("Param_Wires_quantity", "Количество жил");
                scope.SetVariable("Param_Module_quantity", "Кол-во модулей");
                scope.SetVariable("Param_Pole_quantity", "Кол-во полюсов");
                // These four values share the Param_Visibility_ prefix on the script side and name
                // four kinds of device as plain strings.
                scope.SetVariable("Param_Visibility_Knife_switch", "Рубильник");
                scope.SetVariable("Param_Visibility_Circuit_breaker", "Автоматический выключатель");
                scope.SetVariable("Param_Visibility_RCCB", "Дифф.автомат");
                scope.SetVariable("Param_Visibility_RCD", "УЗО");
                // This and the next value are passed as plain names just like the others; their
                // text reads as flags comparing a result with a required value.
                scope.SetVariable("Param_Current_breaker_overestimated", "Номинал защиты больше Ip");
                scope.SetVariable("Param_Cab_section_overestimated", "Сечение больше необходимого");
                scope.SetVariable("Param_Electric_receiver_Name", "Наименование электроприёмника");
                scope.SetVariable("Param_Rays_quantity", "Количество лучей");
                scope.SetVariable("Param_Conductor_quantity", "Количество проводников");
                scope.SetVariable("Param_PE_Conductor_quantity", "Количество проводников PE");
                scope.SetVariable("Param_Load_Class", "Классификация нагрузок");
                scope.SetVariable("Param_Explanation", "Пояснение");
                scope.SetVariable("Param_Breaking_capacity", "Отключающая способность (кА)");
                scope.SetVariable("Param_CB_type", "Тип аппарата");
                scope.SetVariable("Param_CB_characteristic", "Характеристика аппарата");
                scope.SetVariable("Param_Leakage_current", "Ток утечки УЗО");
                // The remaining names are passed in the same way; the order of SetVariable calls
                // has no effect, since each one only adds a name to the scope.
                scope.SetVariable("Param_Consumers_count", "Число электроприёмников");
                scope.SetVariable("Param_SchSize_Height", "Высота (мм)");
                scope.SetVariable("Param_SchSize_Width", "Ширина (мм)");
                scope.SetVariable("Param_SchSize_Depth", "Глубина (мм)");
                scope.SetVariable("Param_ADSK_product_code", "ADSK_Код изделия");
                scope.SetVariable("Param_SpecifyByName", "Выписывать по наименованию");
                scope.SetVariable("Param_TypeLeakage_current", "Тип тока утечки");
                scope.SetVariable("Param_Short_Circuit_3ph", "Ток КЗ 3ф (кА)");
                scope.SetVariable("Param_Short_Circuit_1ph", "Ток КЗ 1ф (кА)");
                // Last of the parameter-name block; the storage settings that follow use Guid
                // strings, schema names and field names instead.
                scope.SetVariable("Param_IdQFsCalc", "Id расчётных аппаратов");




                // 1.4
                //настройки. Param_Names_Storage
                scope.SetVariable("Guidstr_Param_Names_Storage", "44bf8d44-4a4a-4fde-ada8-cd7d802648c4");
                // Schema name and field name are separate variables, so both have to be kept in
                // step when either is renamed.
                scope.SetVariable("SchemaName_for_Param_Names_Storage", "Param_Names_Storage");
                scope.SetVariable("FieldName_for_Param_Names_Storage", "Param_Names_Storage_list");

                // 1.5
                //настройки. Privibex_settings
                scope.SetVariable("Guidstr", "c94ca2e5-771e-407d-9c09-f62feb4448b6");
                // The Privibex_settings block passes no schema name variable, unlike the other
                // storage blocks.
                scope.SetVariable("FieldName_for_Privibex_settings", "Privibex_settings_list");
                // These values are keys for single settings inside the Privibex_settings field
                // rather than separate field names.
                scope.SetVariable("Cable_section_calculation_method_for_Privibex_settings", "Cable_section_calculation_method");
                scope.SetVariable("Volt_Dropage_key_for_Privibex_settings", "Volt_Dropage_key");
                scope.SetVariable("DeltaU_boundary_value_for_Privibex_settings", "deltaU_boundary_value");
                scope.SetVariable("Round_value_for_Privibex_settings", "Round_value_ts");
                scope.SetVariable("Require_tables_select_for_Privibex_settings", "Require_tables_select_ts");
                scope.SetVariable("Select_Cable_by_DeltaU_for_Privibex_settings", "Select_Cable_by_DeltaU_ts");
                // The _ts suffix on several keys is part of the key text itself and is passed
                // through unchanged.
                scope.SetVariable("flat_calculation_way_for_Privibex_settings", "flat_calculation_way_ts");

                // хранилище для Distributed_Volt_Dropage_Privibex_settings
                scope.SetVariable("Distributed_Volt_Dropage_koefficient_for_Privibex_settings", "Distributed_Volt_Dropage_koefficient");
                // This Guid differs from the Privibex_settings Guid above, so the two blocks are
                // separate storages.
                scope.SetVariable("Guidstr_Distributed_volt_dropage_Privibex_settings", "64261417-f3b0-4156-9db2-5c2fd1fd2059");
                scope.SetVariable("SchemaName_for_Distributed_volt_dropage_Privibex_settings", "Distributed_volt_dropage_Privibex_settings_Storage");
                scope.SetVariable("FieldName_for_Distributed_volt_dropage_Privibex_settings", "Distributed_volt_dropage_Privibex_settings_list");

                // 1.6
                //настройки. Calculation_Tables
                scope.SetVariable("Guidstr_CR", "c96a640d-7cf1-47dd-bd1d-1a938122227f");
                scope.SetVariable("SchemaName_for_CR", "Privibex_CR_Storage");
                scope.SetVariable("FieldName_for_CR_1", "Sections_of_cables_CR");
                scope.SetVariable("FieldName_for_CR_2", "Currents_for_multiwire_copper_cables_CR");
                scope.SetVariable("FieldName_for_CR_3", "Currents_for_multiwire_aluminium_cables_CR");
                scope.SetVariable("FieldName_for_CR_4", "Currents_for_singlewire_copper_cables_CR");
                scope.SetVariable("FieldName_for_CR_5", "Currents_for_singlewire_aluminium_cables_CR");
                scope.SetVariable("FieldName_for_CR_6", "Current_breaker_nominal_CR");
                scope.SetVariable("FieldName_for_CR_7", "Cables_trays_reduction_factor_CR");
                scope.SetVariable("FieldName_for_CR_8", "Circuit_breakers_reduction_factor_CR");
                scope.SetVariable("FieldName_for_CR_9", "Volt_dropage_coeffitients_CR");
                // The values for CR_10 and CR_11 end in _DB rather than _CR and are passed as
                // written.
                scope.SetVariable("FieldName_for_CR_10", "Currents_for_1phase_multiwire_copper_cables_DB");
                scope.SetVariable("FieldName_for_CR_11", "Currents_for_1phase_multiwire_aluminium_cables_DB");
                scope.SetVariable("FieldName_for_CR_12", "Voltage_CR");

                //настройки. Koefficients
                scope.SetVariable("Guidstr_Kc_Storage", "3de55145-e17d-4f10-be27-daf375c317af");
                scope.SetVariable("SchemaName_for_Kc", "Koefficients_Storage");
                scope.SetVariable("FieldName_for_Kc_1", "Kkr_flats_koefficient");
                scope.SetVariable("FieldName_for_Kc_2", "Flat_count_SP");
                scope.SetVariable("FieldName_for_Kc_3", "Flat_unit_wattage_SP");
                scope.SetVariable("FieldName_for_Kc_4", "Py_high_comfort");
                scope.SetVariable("FieldName_for_Kc_5", "Ks_high_comfort");
                scope.SetVariable("FieldName_for_Kc_6", "Flat_count_high_comfort");
                scope.SetVariable("FieldName_for_Kc_7", "Ko_high_comfort");
                scope.SetVariable("FieldName_for_Kc_8", "Kcpwrres");
                //лифты
                scope.SetVariable("FieldName_for_Kc_9", "Elevator_count_SP");
                scope.SetVariable("FieldName_for_Kc_10", "Ks_elevators_below12");
                scope.SetVariable("FieldName_for_Kc_11", "Ks_elevators_above12");

                // Kc_12 onward leaves the elevator group; the last two values are named as reserve
                // slots.
                scope.SetVariable("FieldName_for_Kc_12", "Load_Class_elevators");
                scope.SetVariable("FieldName_for_Kc_13", "Load_Class_falts");
                scope.SetVariable("FieldName_for_Kc_14", "Ks_Reserve_1");
                scope.SetVariable("FieldName_for_Kc_15", "Ks_Reserve_2");

                //настройки. AV_ListDB_ManufacturerSelect
                scope.SetVariable("Guidstr_AV_ListDB_ManufacturerSelect", "b9081bd1-6c79-478d-8ac0-9af54da5b8a0");
                scope.SetVariable("SchemaName_for_AV_ListDB_ManufacturerSelect", "AV_ListDB_ManufacturerSelect_Storage");
                scope.SetVariable("FieldName_for_AV_ListDB_ManufacturerSelect", "AV_ListDB_ManufacturerSelect_list");

                // положить настройки выбора производителя в хранилище
                scope.SetVariable("Guidstr_ManufNames_ManufacturerSelect", "d17eba7e-01db-4c04-ad54-3a73437731d1");
                scope.SetVariable("SchemaName_for_ManufNames_ManufacturerSelect", "ManufNames_ManufacturerSelect_Storage");
                scope.SetVariable("FieldName_for_ManufNames_ManufacturerSelect", "ManufNames_ManufacturerSelect_list");

                //хранилище для схемы "Прочие расчётные коэффициенты"
                scope.SetVariable("Guidstr_UserKc", "3772f576-269f-4c05-8fa9-c5f9e5f65390");
                // The UserKc, UserP and UserFormula blocks use schema and field values that end in
                // _SchemaName and _FieldName, unlike the _Storage and _list pattern used above.
                scope.SetVariable("SchemaName_for_UserKc", "UserKc_SchemaName");
                scope.SetVariable("FieldName_for_UserKc", "UserKc_FieldName");

                //хранилище для схемы "Формулы расчёта электроприемников"
                scope.SetVariable("Guidstr_UserP", "c1a6b65b-822c-4091-8592-b8252b3bdbc4");
                scope.SetVariable("SchemaName_for_UserP", "UserP_SchemaName");
                scope.SetVariable("FieldName_for_UserP", "UserP_FieldName");

                //хранилище для схемы "Собственные формулы расчёта нагрузки электроприемников"
                scope.SetVariable("Guidstr_UserFormula", "d87d5871-ed16-4003-9a23-6c9fc3860600");
                scope.SetVariable("SchemaName_for_UserFormula", "UserFormula_SchemaName");
                scope.SetVariable("FieldName_for_UserFormula", "UserFormula_FieldName");

                // положить настройки производителей в хранилище
                scope.SetVariable("Guidstr_ManufacturerSettings", "8a3c4aad-74f6-46b2-b685-d17cd7c53a6b");
                scope.SetVariable("SchemaName_for_ManufacturerSettings", "ManufacturerSettings_SchemaName");
                scope.SetVariable("FieldName_for_ManufacturerSettings", "ManufacturerSettings_FieldName");

                //настройки. ManufNames_ManufacturerSelectCable
                scope.SetVariable("Guidstr_ManufNames_ManufacturerSelectCable", "fc725aed-20ed-4d44-984c-522c476e3abc");
                scope.SetVariable("SchemaName_for_ManufNames_ManufacturerSelectCable", "ManufNames_ManufacturerSelect_StorageCable");
                scope.SetVariable("FieldName_for_ManufNames_ManufacturerSelectCable", "ManufNames_ManufacturerSelect_listCable");

                //настройки. Cable_ListDB_ManufacturerSelect
                scope.SetVariable("Guidstr_Cable_ListDB_ManufacturerSelect", "895e7aef-18fd-4e6c-b8f2-73af53f04aba");
                scope.SetVariable("SchemaName_for_Cable_ListDB_ManufacturerSelect", "Cable_ListDB_ManufacturerSelect_Storage");
                scope.SetVariable("FieldName_for_Cable_ListDB_ManufacturerSelect", "Cable_ListDB_ManufacturerSelect_list");
                //==========================================================================

                //иконка элемента
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The resource name is the assembly name plus the folder path, for example an
                // assembly named AvCounts gives AvCounts.Resources.PrivibexLogo.ico. This stream
                // is not null-checked, so a missing icon resource ends in the general catch
                // instead of being skipped.
                Stream iconresourceicon = assembly.GetManifestResourceStream(name: Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                var iconmy = new Icon(iconresourceicon);
                // The Icon is set last among the variables, so it is ready in the scope before the
                // script runs.
                scope.SetVariable("iconmy", iconmy);
                //запуск скрипта
                string embeddedResourceName = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.Avcounts.py";
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name: embeddedResourceName);

                // When the script resource is not found, nothing runs and the method still returns
                // Succeeded.
                if (stream != null)
                {
                    // The whole script is read into one string first, and Execute runs it in the
                    // prepared scope and returns only after the script finishes.
                    string fileString = new StreamReader(stream).ReadToEnd();
                    engine.Execute(fileString, scope);
                };
                return Result.Succeeded;
            }

            //Закрытие по крестику или клавише ESC
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Cancelled tells Revit the run was aborted; message is left unchanged.
                return Result.Cancelled;
            }

            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                // A Revit ArgumentException gets a fixed Russian explanation about
                // ExtensibleStorage plus the original message. This catch and the one above must
                // stay before catch (Exception), which would otherwise take these exceptions.
                message = $"Ошибка соединения с ExtensibleStorage. Вероятно у вас одновременно открыто несколько моделей. Необходимо перезапустить Revit и продолжить работу в одной открытой модели.\n" + ex.Message;
                return Result.Failed;
            }

            catch (Exception ex)
            {
                //запуск инспектора
                string inspectorResult = MethodsLibraryClass.RunInspector(doc, uidoc);
                // The inspector text comes first, then a newline, then the exception message.
                // RunInspector receives doc and uidoc even when they are null, and anything it
                // throws leaves this method uncaught.
                message = inspectorResult + "\n" + ex.Message;
                return Result.Failed;
            }
        }
    }
}
