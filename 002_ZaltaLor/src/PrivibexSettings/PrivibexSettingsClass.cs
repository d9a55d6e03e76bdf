/*
 * Runs the embedded IronPython script PrivibexSettings.py as a Revit external command, handing it
 * the active document and a large set of fixed strings through one script scope. Most of the
 * strings come in groups of a GUID, a schema name and one or more field names for several stores,
 * followed by the Revit parameter names the script looks up. A few lists and the program name come
 * from GlobalsClass, and an icon is added for the script's dialog. One usage event is reported
 * first, then the script runs to completion inside Execute, and the three catch blocks turn its
 * outcome into the command Result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using GLOBALS;
using MethodsLibrary;
using ZaltaLor.Library;

namespace PrivibexSettings
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so any change the
    /// script makes to the model has to happen inside a transaction the script starts itself.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    public class PrivibexSettingsClass : IExternalCommand
    {
        /// <summary>
        /// Passes the storage keys, field names and shared parameter names to PrivibexSettings.py and
        /// runs it once.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            // The null-conditional operators let uidoc and doc be null when no document is active;
            // the script then receives None for both.
            UIDocument uidoc = uiapp?.ActiveUIDocument;
            Document doc = uidoc?.Document;
            try
            {
                // The usage event is sent before anything else, and SendMetrics catches all of its
                // own exceptions, so reporting can neither stop the command nor make it fail.
                MetricService.SendMetrics("Настройки", "PrivibexSettings", uiapp.Application.VersionNumber);
                // A fresh engine and scope are built on every run, so no Python globals survive
                // from one use of the command to the next.
                ScriptEngine m_PyEng = Python.CreateEngine();
                ScriptScope m_scope = m_PyEng.CreateScope();
                // The scope is the script's global namespace, so every variable has to be set
                // before Execute below, and each first argument is the exact identifier the script
                // sees.
                m_scope.SetVariable("doc", doc);
                m_scope.SetVariable("uidoc", uidoc);
                // First storage group: a GUID string, a schema name and a field name, followed by
                // setting keys. All of them are plain literals, so editing one hands the script a
                // different key for the same setting.
                m_scope.SetVariable("Guidstr", "c94ca2e5-771e-407d-9c09-f62feb4448b6");
                m_scope.SetVariable("SchemaName_for_Privibex_settings", "Privibex_settings_Storage");
                m_scope.SetVariable("FieldName_for_Privibex_settings", "Privibex_settings_list");
                // These values are names of individual settings, not the settings' values; nothing
                // in this method supplies a value for them.
                m_scope.SetVariable("Cable_section_calculation_method_for_Privibex_settings", "Cable_section_calculation_method");
                m_scope.SetVariable("Volt_Dropage_key_for_Privibex_settings", "Volt_Dropage_key");
                m_scope.SetVariable("Cable_stock_for_Privibex_settings", "Cable_stock_for_circuitry");
                m_scope.SetVariable("Electrical_Circuit_PathMode_method_for_Privibex_settings", "Electrical_Circuit_PathMode_method");
                m_scope.SetVariable("DeltaU_boundary_value_for_Privibex_settings", "deltaU_boundary_value");
                m_scope.SetVariable("Round_value_for_Privibex_settings", "Round_value_ts");
                m_scope.SetVariable("Require_tables_select_for_Privibex_settings", "Require_tables_select_ts");
                m_scope.SetVariable("Require_PHtables_select_for_Privibex_settings", "Require_PHtables_select_ts");
                m_scope.SetVariable("Select_Cable_by_DeltaU_for_Privibex_settings", "Select_Cable_by_DeltaU_ts");
                m_scope.SetVariable("flat_calculation_way_for_Privibex_settings", "flat_calculation_way_ts");
                m_scope.SetVariable("Distributed_Volt_Dropage_koefficient_for_Privibex_settings", "Distributed_Volt_Dropage_koefficient");
                m_scope.SetVariable("PhaseNaming_for_Privibex_settings","Phase_Naming");
                // The distributed voltage drop store follows the same GUID, schema name and field
                // name pattern, with its own GUID.
                m_scope.SetVariable("Guidstr_Distributed_volt_dropage_Privibex_settings", "64261417-f3b0-4156-9db2-5c2fd1fd2059");
                m_scope.SetVariable("SchemaName_for_Distributed_volt_dropage_Privibex_settings", "Distributed_volt_dropage_Privibex_settings_Storage");
                m_scope.SetVariable("FieldName_for_Distributed_volt_dropage_Privibex_settings", "Distributed_volt_dropage_Privibex_settings_list");
                // The CR group shares one GUID and one schema name across fifteen field-name
                // variables numbered FieldName_for_CR_1 to FieldName_for_CR_15. A further field
                // would need a new numbered variable here.
                m_scope.SetVariable("Guidstr_CR", "c96a640d-7cf1-47dd-bd1d-1a938122227f");
                m_scope.SetVariable("SchemaName_for_CR", "Privibex_CR_Storage");
                m_scope.SetVariable("FieldName_for_CR_1", "Sections_of_cables_CR");
                m_scope.SetVariable("FieldName_for_CR_2", "Currents_for_multiwire_copper_cables_CR");
                m_scope.SetVariable("FieldName_for_CR_3", "Currents_for_multiwire_aluminium_cables_CR");
                m_scope.SetVariable("FieldName_for_CR_4", "Currents_for_singlewire_copper_cables_CR");
                m_scope.SetVariable("FieldName_for_CR_5", "Currents_for_singlewire_aluminium_cables_CR");
                m_scope.SetVariable("FieldName_for_CR_6", "Current_breaker_nominal_CR");
                m_scope.SetVariable("FieldName_for_CR_7", "Cables_trays_reduction_factor_CR");
                m_scope.SetVariable("FieldName_for_CR_8", "Circuit_breakers_reduction_factor_CR");
                m_scope.SetVariable("FieldName_for_CR_9", "Volt_dropage_coeffitients_CR");
                // Fields 10, 11, 13, 14 and 15 end in _DB instead of _CR, but they are still
                // passed as members of the CR group; only the variable name decides where the
                // script receives them.
                m_scope.SetVariable("FieldName_for_CR_10", "Currents_for_1phase_multiwire_copper_cables_DB");
                m_scope.SetVariable("FieldName_for_CR_11", "Currents_for_1phase_multiwire_aluminium_cables_DB");
                m_scope.SetVariable("FieldName_for_CR_12", "Voltage_CR");
                m_scope.SetVariable("FieldName_for_CR_13", "Resistance_Active_Specific_for_copper_cables_DB");
                m_scope.SetVariable("FieldName_for_CR_14", "Resistance_Active_Specific_for_aluminium_cables_DB");
                m_scope.SetVariable("FieldName_for_CR_15", "Resistance_Inductive_Specific_for_all_cables_DB");
                // The parameter-name and illumination stores below each carry a single field name.
                m_scope.SetVariable("Guidstr_Param_Names_Storage", "44bf8d44-4a4a-4fde-ada8-cd7d802648c4");
                m_scope.SetVariable("SchemaName_for_Param_Names_Storage", "Param_Names_Storage");
                m_scope.SetVariable("FieldName_for_Param_Names_Storage", "Param_Names_Storage_list");
                m_scope.SetVariable("Guidstr_Illumination_Values_Storage", "36f085d8-43ee-4230-acec-099431f45dad");
                m_scope.SetVariable("SchemaName_for_Illumination_Values_Storage", "Illumination_Values_Storage");
                m_scope.SetVariable("FieldName_for_Illumination_Values_Storage", "Illumination_Values_Storage_list");                
                // The Kc group repeats the CR layout: one GUID and one schema name, with fifteen
                // numbered field-name variables from FieldName_for_Kc_1 to FieldName_for_Kc_15.
                m_scope.SetVariable("Guidstr_Kc_Storage", "3de55145-e17d-4f10-be27-daf375c317af");
                m_scope.SetVariable("SchemaName_for_Kc", "Koefficients_Storage");
                m_scope.SetVariable("FieldName_for_Kc_1", "Kkr_flats_koefficient");
                m_scope.SetVariable("FieldName_for_Kc_2", "Flat_count_SP");
                m_scope.SetVariable("FieldName_for_Kc_3", "Flat_unit_wattage_SP");
                m_scope.SetVariable("FieldName_for_Kc_4", "Py_high_comfort");
                m_scope.SetVariable("FieldName_for_Kc_5", "Ks_high_comfort");
                m_scope.SetVariable("FieldName_for_Kc_6", "Flat_count_high_comfort");
                m_scope.SetVariable("FieldName_for_Kc_7", "Ko_high_comfort");
                m_scope.SetVariable("FieldName_for_Kc_8", "Kcpwrres");
                m_scope.SetVariable("FieldName_for_Kc_9", "Elevator_count_SP");
                m_scope.SetVariable("FieldName_for_Kc_10", "Ks_elevators_below12");
                m_scope.SetVariable("FieldName_for_Kc_11", "Ks_elevators_above12");
                m_scope.SetVariable("FieldName_for_Kc_12", "Load_Class_elevators");
                m_scope.SetVariable("FieldName_for_Kc_13", "Load_Class_falts");
                m_scope.SetVariable("FieldName_for_Kc_14", "Ks_Reserve_1");
                m_scope.SetVariable("FieldName_for_Kc_15", "Ks_Reserve_2");
                // The six stores from UserKc to AdvancedSettings each carry exactly one field.
                // Their schema and field names are built as a prefix plus _SchemaName or
                // _FieldName.
                m_scope.SetVariable("Guidstr_UserKc", "3772f576-269f-4c05-8fa9-c5f9e5f65390");
                m_scope.SetVariable("SchemaName_for_UserKc", "UserKc_SchemaName");
                m_scope.SetVariable("FieldName_for_UserKc", "UserKc_FieldName");
                m_scope.SetVariable("Guidstr_UserP", "c1a6b65b-822c-4091-8592-b8252b3bdbc4");
                m_scope.SetVariable("SchemaName_for_UserP", "UserP_SchemaName");
                m_scope.SetVariable("FieldName_for_UserP", "UserP_FieldName");
                m_scope.SetVariable("Guidstr_UserFormula", "d87d5871-ed16-4003-9a23-6c9fc3860600");
                m_scope.SetVariable("SchemaName_for_UserFormula", "UserFormula_SchemaName");
                m_scope.SetVariable("FieldName_for_UserFormula", "UserFormula_FieldName");
                m_scope.SetVariable("Guidstr_VolumeCapacityNKU", "be501520-4a57-4ad3-a4df-6f11afe6e007");
                m_scope.SetVariable("SchemaName_for_VolumeCapacityNKU", "VolumeCapacityNKU_SchemaName");
                m_scope.SetVariable("FieldName_for_VolumeCapacityNKU", "VolumeCapacityNKU_FieldName");
                m_scope.SetVariable("Guidstr_ManufacturerSettings", "8a3c4aad-74f6-46b2-b685-d17cd7c53a6b");
                m_scope.SetVariable("SchemaName_for_ManufacturerSettings", "ManufacturerSettings_SchemaName");
                m_scope.SetVariable("FieldName_for_ManufacturerSettings", "ManufacturerSettings_FieldName");
                m_scope.SetVariable("Guidstr_AdvancedSettings", "ce52623d-2141-4760-b078-785406cb51ee");
                m_scope.SetVariable("SchemaName_for_AdvancedSettings", "AdvancedSettings_SchemaName");
                m_scope.SetVariable("FieldName_for_AdvancedSettings", "AdvancedSettings_FieldName");
                // Unlike the literals around it, this value, like fam_param_names and
                // Program_name, is whatever GlobalsClass holds at run time, so its content is
                // decided outside this method.
                m_scope.SetVariable("avt_family_names", GlobalsClass.Family_names_avt);
                // The values from here on are parameter names matched literally, including
                // Cyrillic text and the CYNENIA_/ADSK_ prefixes, so a spelling change breaks the
                // match.
                m_scope.SetVariable("Param_Circuit_number", "Номер цепи");
                m_scope.SetVariable("Param_Electric_receiver_Name", "Наименование электроприёмника");
                m_scope.SetVariable("fam_param_names", GlobalsClass.Param_Schedule_params_names);
                m_scope.SetVariable("Param_Load_Name", "CYNENIA_Имя нагрузки");
                m_scope.SetVariable("Param_Rated_Illuminance", "CYNENIA_Нормируемая освещённость");
                m_scope.SetVariable("Param_Feeding_Chain", "CYNENIA_Номер питающей цепи");
                m_scope.SetVariable("Param_Outgoing_Chain", "CYNENIA_Номер отходящей цепи");
                m_scope.SetVariable("Param_ES_Rated_Power", "ADSK_Номинальная мощность");
                m_scope.SetVariable("Param_ES_Cosinus", "ADSK_Коэффициент мощности");
                m_scope.SetVariable("Param_ES_Phase_Count", "ADSK_Количество фаз");
                m_scope.SetVariable("Param_ES_Voltage", "ADSK_Напряжение");
                m_scope.SetVariable("Param_CYNENIA_Area", "CYNENIA_Площадь");
                m_scope.SetVariable("Param_CYNENIA_MarkFromLevel", "CYNENIA_Отметка от уровня_СП");
                m_scope.SetVariable("Param_CYNENIA_MarkFromZero", "CYNENIA_Отметка от нуля_СП");
                m_scope.SetVariable("Param_CYNENIA_BatchGroupName", "CYNENIA_Имя сборки (группы)");
                m_scope.SetVariable("Param_CYNENIA_SpaceName", "CYNENIA_Имя пространства");
                m_scope.SetVariable("Param_CYNENIA_LevelName", "CYNENIA_Имя уровня");
                m_scope.SetVariable("Param_ADSK_product_code", "ADSK_Код изделия");
                m_scope.SetVariable("Param_CYNENIA_LuminareInfo", "CYNENIA_Сведения о светильниках");
                m_scope.SetVariable("Param_CYNENIA_WireMark", "CYNENIA_Марка проводника");
                m_scope.SetVariable("Param_CYNENIA_WireLength", "CYNENIA_Длина проводника");
                m_scope.SetVariable("Param_CYNENIA_WireCountAndSection", "CYNENIA_Количество жил и сечение проводника");
                // This variable has a CYNENIA prefix in its name but receives an ADSK_ string. The
                // script only sees the string, so the variable's own prefix has no effect on the
                // lookup.
                m_scope.SetVariable("Param_CYNENIA_Quantity", "ADSK_Количество");
                m_scope.SetVariable("Param_CYNENIA_MarkFromFloor", "CYNENIA_Отметка от чистого пола_СП");
                // The КНК names include units in parentheses, such as (л/м) and (%). Those
                // characters are part of the parameter name and must be kept for the match to
                // work.
                m_scope.SetVariable("Param_CYNENIA_CableTrayGroupNumber", "CYNENIA_КНК_Номер цепи");
                m_scope.SetVariable("Param_CYNENIA_CableTrayVolumeOfCombustibleMass", "CYNENIA_КНК_Объём горючей массы (л/м)");
                m_scope.SetVariable("Param_CYNENIA_CableTrayTrayOccupancy", "CYNENIA_КНК_Заполняемость лотка (%)");
                m_scope.SetVariable("Param_CYNENIA_SpaceNumber", "CYNENIA_Номер пространства");
                m_scope.SetVariable("Param_CYNENIA_WeightTrackSection", "CYNENIA_КНК_Масса участка (кг/м)");
                m_scope.SetVariable("Param_ADSK_grouping", "ADSK_Группирование");
                m_scope.SetVariable("Param_CYNENIA_Param_Laying_Method", "CYNENIA_Способ прокладки");
                m_scope.SetVariable("Param_CYNENIA_IdLinkedFile", "CYNENIA_Id связанного файла Revit");
                m_scope.SetVariable("Param_CYNENIA_IdOriginalElement", "CYNENIA_Id исходного элемента");
                m_scope.SetVariable("Param_CYNENIA_CopyReport", "CYNENIA_Отчёт о копировании");
                m_scope.SetVariable("Param_CYNENIA_BroadcastTask", "CYNENIA_Транслировать в качестве задания");
                m_scope.SetVariable("Param_CYNENIA_LinkedFileName", "CYNENIA_Имя связанного файла Revit");
                m_scope.SetVariable("Param_ADSK_Position", "ADSK_Позиция");
                m_scope.SetVariable("Param_ADSK_MassText", "ADSK_Масса_Текст");
                m_scope.SetVariable("Param_ADSK_Note", "ADSK_Примечание");
                m_scope.SetVariable("Param_CYNENIA_QuantityText", "CYNENIA_Количество_Текст");
                m_scope.SetVariable("Param_ADSK_Kit", "ADSK_Комплект");
                m_scope.SetVariable("Program_name", GlobalsClass.Program_name);
                //Картинка для вывода в HtmlDialog
                Assembly _assembly = Assembly.GetExecutingAssembly();
                // The resource name is the assembly's name plus .Resources.PrivibexLogo.ico, so it
                // matches only while the embedded file's manifest name starts with the assembly
                // name. If it does not match, the stream is null, the Icon constructor throws, and
                // the last catch returns Failed before the script starts.
                Stream str = _assembly.GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                Icon m_Icon = new Icon(str);
                m_scope.SetVariable("iconmy", m_Icon);

                // The script resource follows the same naming rule as the icon: the assembly name,
                // then .Resources., then the file name.
                string resource_addr = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexSettings.py";
                Stream str_py_text = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource_addr);
                // A missing script resource is not treated as an error: nothing runs, and the
                // command still returns Succeeded with no message.
                if (str_py_text != null)
                {
                    // StreamReader decodes as UTF-8 by default, which keeps any Cyrillic text
                    // inside the script intact when the embedded file is stored as UTF-8.
                    string IPy_Code = new StreamReader(str_py_text).ReadToEnd();
                    //Запускаем скрипт на IronPython
                    m_PyEng.Execute(IPy_Code, m_scope);
                }
                // Succeeded is returned whatever the script did, as long as it raised nothing.
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Revit's OperationCanceledException, for example from a cancelled pick, maps to
                // Cancelled and leaves message unchanged.
                return Result.Cancelled;
            }
            catch(Autodesk.Revit.Exceptions.ArgumentException exc)
            {
                // Only Revit's own ArgumentException reaches this block, not
                // System.ArgumentException. The Russian text points to an extensible storage
                // conflict with several models open and asks for a restart with a single model,
                // then the original text is appended. Revit shows message to the user because
                // Failed is returned.
                message = "Ошибка соединения с ExtensibleStorage. Вероятно у вас одновременно открыто несколько моделей. " +
                    "Необходимо перезапустить Revit и продолжить работу в одной открытой модели.\n" + exc.Message;
                return Result.Failed;
            }
            catch(Exception exc)
            {
                // Every other exception, including Python errors and resource failures, returns
                // Failed with just the exception's own text.
                message = exc.Message;
                return Result.Failed;
            }

        }
    }
}
