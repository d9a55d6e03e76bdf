/*
 * Runs the selectivity calculation as an embedded IronPython script, after recording a usage
 * metric. Before the script starts, the scope is filled with several things: doc and uidoc; one
 * identifier string with a schema name and fifteen storage field names; family name lists from
 * GlobalsClass; and the Russian parameter names for voltage, conductor section, breaker setting,
 * wire brand and phase currents. A Revit ArgumentException is reported as an ExtensibleStorage
 * connection problem with a restart hint. Any other exception returns Failed with its text.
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

namespace Selectivity
{
    [Transaction(TransactionMode.Manual)]
    public class SelectivityClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData.Application;
            var uidoc = uiapp?.ActiveUIDocument;
            var doc = uidoc?.Document;

            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Селективность", "Selectivity", uiapp.Application.VersionNumber);

                var engine = Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                // The CR block (identifier, schema name and fields 1 to 15) is repeated word for
                // word in ShortCircuitClass. A change here has to be copied there for both scripts
                // to keep receiving the same strings.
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
                scope.SetVariable("FieldName_for_CR_12","Voltage_CR");
                scope.SetVariable("FieldName_for_CR_13", "Resistance_Active_Specific_for_copper_cables_DB");
                scope.SetVariable("FieldName_for_CR_14", "Resistance_Active_Specific_for_aluminium_cables_DB");
                scope.SetVariable("FieldName_for_CR_15", "Resistance_Inductive_Specific_for_all_cables_DB");
                // The same GlobalsClass members are also handed to the Phase and ShortCircuit
                // scripts, so editing a list there affects every command that passes it.
                scope.SetVariable("avt_family_names", GlobalsClass.Family_names_avt);
                scope.SetVariable("calculated_tables_family_names", GlobalsClass.Family_names_calculated_tables);
                scope.SetVariable("using_any_avtomats", GlobalsClass.Family_names_using_any_avtomats);
                scope.SetVariable("using_reserve_avtomats", GlobalsClass.Family_names_reserve_avt);
                scope.SetVariable("using_auxiliary_cables", GlobalsClass.Family_names_auxiliary_cable);
                scope.SetVariable("phase_table_family_names", GlobalsClass.Family_names_phase_tables);
                // Param_ variables carry parameter names as exact strings, including the Russian
                // wording and any unit suffix in brackets.
                scope.SetVariable("Param_Ip", "Ip");
                scope.SetVariable("Param_Upit", "Напряжение");
                scope.SetVariable("Param_Cable_section", "Сечение проводника");
                scope.SetVariable("Param_Circuit_breaker_nominal", "Уставка аппарата");
                scope.SetVariable("Param_Wire_brand", "Марка проводника");
                scope.SetVariable("Param_3phase_CB", "3-фазный аппарат");
                scope.SetVariable("Param_Wires_quantity", "Количество жил");
                scope.SetVariable("Param_Rays_quantity", "Количество лучей");
                scope.SetVariable("Param_Conductor_quantity", "Количество проводников");
                scope.SetVariable("Param_Breaking_capacity", "Отключающая способность (кА)");
                scope.SetVariable("Param_Visibility_Knife_switch", "Рубильник");
                scope.SetVariable("Param_Visibility_RCD", "УЗО");
                scope.SetVariable("Param_PhaseAcurrent", "Ток фазы А");
                scope.SetVariable("Param_PhaseBcurrent", "Ток фазы В");
                scope.SetVariable("Param_PhaseCcurrent", "Ток фазы С");

                // The resource name is built from the assembly name, so renaming the assembly
                // changes which resource is looked up. An unmatched name skips the script and
                // still returns Succeeded.
                string fileName = Assembly.GetExecutingAssembly().GetName().Name +
                                  ".Resources.Selectivity.py";
                Stream stream = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(fileName);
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
                // The fixed Russian text tells the user that the ExtensibleStorage connection
                // failed, probably because several models are open, and asks for a restart with
                // one model. The exception text follows on a new line.
                message = "Ошибка соединения с ExtensibleStorage. Вероятно у вас одновременно открыто несколько моделей. Необходимо перезапустить Revit и продолжить работу в одной открытой модели.\n"+e.Message;
                return Result.Failed;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
