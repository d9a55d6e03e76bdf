/*
 * Runs the short-circuit current calculation as an embedded IronPython script, after recording a
 * usage metric. The scope receives doc and uidoc, then several storage descriptor groups, each
 * made of an identifier string, a schema name and field names. The groups are short-circuit
 * settings with ten fields, a main store with three, the same fifteen CR fields as
 * SelectivityClass, and two cable manufacturer-selection stores. Family name lists from
 * GlobalsClass, parameter names and an icon from an embedded resource follow. Errors map to
 * Cancelled or Failed as in SelectivityClass, including the same ExtensibleStorage message for a
 * Revit ArgumentException.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GLOBALS;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;
using System;
using System.IO;
using System.Reflection;
using Exception = System.Exception;

namespace ShortCircuit
{
    [Transaction(TransactionMode.Manual)]
    public class ShortCircuitClass : IExternalCommand
    {
        /// <summary>
        /// Execute does not edit the model itself. Everything the script needs is put into its
        /// scope before engine.Execute, so every SetVariable call must come before that call.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData.Application;
            // With no open document, uidoc and doc are null and the script receives None for both.
            var uidoc = uiapp?.ActiveUIDocument;
            var doc = uidoc?.Document;

            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Токи КЗ", "ShortCircuit", uiapp.Application.VersionNumber);

                var engine = Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);

                // Дополнительные переменные
                scope.SetVariable("Guidstr_ShortCircuit_Settings", "feed43d6-2017-4488-a83f-8fde400df18e");
                // The settings group pairs its identifier and schema name with fields 1 to 10.
                // Fields 2 to 7 name transformer resistances, and fields 8 to 10 name breaker
                // rating and resistances.
                scope.SetVariable("SchemaName_for_ShortCircuit_Settings", "ShortCircuit_Settings_Storage");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_1", "Transformer_Power_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_2", "Resistance_r1t_Transformer_forward_reverse_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_3", "Resistance_x1t_Transformer_forward_reverse_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_4", "Resistance_z1t_Transformer_forward_reverse_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_5", "Resistance_r1_1t_Transformer_1phSC_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_6", "Resistance_x1_1t_Transformer_1phSC_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_7", "Resistance_z1_1t_Transformer_1phSC_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_8", "QF_Rated_current");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_9", "QF_Resistance_rkv");
                scope.SetVariable("FieldName_for_ShortCircuit_Settings_10", "QF_Resistance_xkv");

                // A second, separate group for the main data, with three fields for chain
                // sections, differential settings and breaker counts.
                scope.SetVariable("Guidstr_ShortCircuit_Main", "413cb225-2262-46a9-a9b5-61a2579540eb");
                scope.SetVariable("SchemaName_for_ShortCircuit_Main", "ShortCircuit_Main_Storage");
                scope.SetVariable("FieldName_for_ShortCircuit_Main_1", "ChainSectionsInfo_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Main_2", "DifSettings_Info_DB");
                scope.SetVariable("FieldName_for_ShortCircuit_Main_3", "QFsCount_Info_DB");

                // Identical to the CR block in SelectivityClass, so both scripts see the same CR
                // identifier, schema name and fifteen field names.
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
                scope.SetVariable("FieldName_for_CR_10", "Currents_for_1phase_multiwire_copper_cables_DB");
                scope.SetVariable("FieldName_for_CR_11", "Currents_for_1phase_multiwire_aluminium_cables_DB");
                scope.SetVariable("FieldName_for_CR_12", "Voltage_CR");
                scope.SetVariable("FieldName_for_CR_13", "Resistance_Active_Specific_for_copper_cables_DB");
                scope.SetVariable("FieldName_for_CR_14", "Resistance_Active_Specific_for_aluminium_cables_DB");
                scope.SetVariable("FieldName_for_CR_15", "Resistance_Inductive_Specific_for_all_cables_DB");

                // Only four GlobalsClass lists are passed here. calculated_tables_family_names and
                // phase_table_family_names, which SelectivityClass sets, are absent from this
                // scope.
                scope.SetVariable("avt_family_names", GlobalsClass.Family_names_avt);
                scope.SetVariable("using_auxiliary_cables", GlobalsClass.Family_names_auxiliary_cable);

                scope.SetVariable("using_any_avtomats", GlobalsClass.Family_names_using_any_avtomats);

                scope.SetVariable("using_reserve_avtomats", GlobalsClass.Family_names_reserve_avt);

                // Besides the names shared with SelectivityClass, this script gets cable length,
                // circuit number, and the two result parameters for three-phase and single-phase
                // short-circuit current in kA.
                scope.SetVariable("Param_Upit", "Напряжение");
                scope.SetVariable("Param_Cable_length", "Длина проводника");
                scope.SetVariable("Param_Cable_section", "Сечение проводника");
                scope.SetVariable("Param_Circuit_breaker_nominal", "Уставка аппарата");
                scope.SetVariable("Param_Wire_brand", "Марка проводника");
                scope.SetVariable("Param_Rays_quantity", "Количество лучей");
                scope.SetVariable("Param_Breaking_capacity", "Отключающая способность (кА)");
                scope.SetVariable("Param_Circuit_number", "Номер цепи");
                scope.SetVariable("Param_Short_Circuit_3ph", "Ток КЗ 3ф (кА)");
                scope.SetVariable("Param_Short_Circuit_1ph", "Ток КЗ 1ф (кА)");


                // Each manufacturer-selection group is one identifier, one schema name and a
                // single field name, unlike the numbered field series above.
                scope.SetVariable("Guidstr_ManufNames_ManufacturerSelectCable", "fc725aed-20ed-4d44-984c-522c476e3abc");
                scope.SetVariable("SchemaName_for_ManufNames_ManufacturerSelectCable",
                    "ManufNames_ManufacturerSelect_StorageCable");
                scope.SetVariable("FieldName_for_ManufNames_ManufacturerSelectCable",
                    "ManufNames_ManufacturerSelect_listCable");
                scope.SetVariable("Guidstr_Cable_ListDB_ManufacturerSelect",
                    "895e7aef-18fd-4e6c-b8f2-73af53f04aba");
                scope.SetVariable("SchemaName_for_Cable_ListDB_ManufacturerSelect",
                    "Cable_ListDB_ManufacturerSelect_Storage");
                scope.SetVariable("FieldName_for_Cable_ListDB_ManufacturerSelect",
                    "Cable_ListDB_ManufacturerSelect_list");

                var myAssembly = Assembly.GetExecutingAssembly();
                var myStream = myAssembly.GetManifestResourceStream(myAssembly.GetName().Name +
                                                                     ".Resources.PrivibexLogo.ico");
                // The icon stream is wrapped without a null check, unlike the script stream below.
                var iconmy = new System.Drawing.Icon(myStream);
                scope.SetVariable("iconmy", iconmy);

                string fileName = myAssembly.GetName().Name + ".Resources.ShortCircuit.py";
                Stream stream = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(fileName);
                // If the script resource is missing, the command returns Succeeded with no
                // calculation done.
                if (stream != null)
                {
                    string source = new StreamReader(stream).ReadToEnd();
                    engine.Execute(source, scope);
                }

                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                // This catch sits before the general catch because C# requires the narrower
                // exception type first. The message text is the same as in SelectivityClass.
                message = "Ошибка соединения с ExtensibleStorage. Вероятно у вас одновременно открыто несколько моделей. Необходимо перезапустить Revit и продолжить работу в одной открытой модели.\n"+e.Message;
                return Result.Failed;
            }
            catch (Exception e)
            {
                // Script errors, IronPython exceptions included, arrive here, and their text goes
                // back to Revit as the failure message.
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
