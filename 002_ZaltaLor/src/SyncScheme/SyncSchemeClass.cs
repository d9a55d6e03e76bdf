/*
 * Prepares and runs the embedded SyncScheme IronPython script. Execute sends a usage metric and
 * puts several items into a new scope: the document objects, family name lists from
 * GLOBALS.GlobalsClass, literal parameter names, settings keys and an icon. It then executes
 * Syncscheme.py from the assembly's resources. Failures are sorted in catch order: Revit
 * cancellation gives Cancelled, a Revit ArgumentException gives Failed with a fixed note about
 * Extensible Storage and several open models, and any other exception gives Failed with
 * RunInspector's report prefixed.
 */
namespace SyncScheme
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SyncSchemeClass : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp?.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc?.Document;
            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Синхронизация схемы с планами", "SyncScheme", uiapp.Application.VersionNumber);
                var engine = IronPython.Hosting.Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                // These lists go under different names than in the other commands. For example,
                // Family_names_Control_board is Control_board_family_names here but
                // using_control_boards_GA in Specification.
                scope.SetVariable("avt_family_names", GLOBALS.GlobalsClass.Family_names_avt);
                scope.SetVariable("Control_board_family_names", GLOBALS.GlobalsClass.Family_names_Control_board);
                scope.SetVariable("Control_board_family_names_Model", GLOBALS.GlobalsClass.Model_Family_names_Control_board);
                scope.SetVariable("using_calculated_tables", GLOBALS.GlobalsClass.Family_names_calculated_tables);
                scope.SetVariable("fam_param_names", GLOBALS.GlobalsClass.Param_Schedule_params_names);
                // Py, Kc and Cosf are passed as literal parameter name strings. Several of the
                // Param_ values that follow repeat Specification's strings, so renaming such a
                // parameter means editing both files.
                scope.SetVariable("Param_Py", "Py");
                scope.SetVariable("Param_Kc", "Kc");
                scope.SetVariable("Param_Cable_length", "Длина проводника");
                scope.SetVariable("Param_Circuit_number", "Номер цепи");
                scope.SetVariable("Param_3phase_CB", "3-фазный аппарат");
                scope.SetVariable("Param_Accessory", "Принадлежность щиту");
                scope.SetVariable("Param_PanelName", "Имя панели");
                scope.SetVariable("Param_Circuit_breaker_nominal", "Уставка аппарата");
                scope.SetVariable("Param_Cosf", "Cosf");
                scope.SetVariable("Param_Electric_receiver_Name", "Наименование электроприёмника");
                scope.SetVariable("Param_Room_Name", "Наименование помещения");
                scope.SetVariable("Param_Consumers_count", "Число электроприёмников");
                // This Guidstr has no SchemaName_for_ partner, unlike the Param_Names_Storage
                // triple below. A field name and two settings keys are passed beside it as plain
                // strings.
                scope.SetVariable("Guidstr", "c94ca2e5-771e-407d-9c09-f62feb4448b6");
                scope.SetVariable("FieldName_for_Privibex_settings", "Privibex_settings_list");
                scope.SetVariable("Cable_stock_for_Privibex_settings", "Cable_stock_for_circuitry");
                scope.SetVariable("Electrical_Circuit_PathMode_method_for_Privibex_settings", "Electrical_Circuit_PathMode_method");
                scope.SetVariable("Param_Laying_Method", "Способ прокладки");
                // These are the same three values as in Specification, so both scripts receive
                // identical identifiers for this storage.
                scope.SetVariable("Guidstr_Param_Names_Storage", "44bf8d44-4a4a-4fde-ada8-cd7d802648c4");
                scope.SetVariable("SchemaName_for_Param_Names_Storage", "Param_Names_Storage");
                scope.SetVariable("FieldName_for_Param_Names_Storage", "Param_Names_Storage_list");
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream myStream = myAssembly.GetManifestResourceStream(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                System.Drawing.Icon icon = new System.Drawing.Icon(myStream);
                scope.SetVariable("iconmy", icon);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The resource name is Syncscheme.py with a lowercase s. The lookup is
                // case-sensitive, so the embedded file must have that exact casing, or the script
                // is skipped and Succeeded is returned.
                string scriptResourceName = assembly.GetName().Name + ".Resources.Syncscheme.py";
                var stream = assembly.GetManifestResourceStream(scriptResourceName);
                if (stream != null)
                {
                    string script = new System.IO.StreamReader(stream).ReadToEnd();
                    engine.Execute(script, scope);
                }
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                message = "Ошибка соединения с ExtensibleStorage. Вероятно у вас одновременно открыто несколько моделей. Необходимо перезапустить Revit и продолжить работу в одной открытой модели." + "\n" + ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
            catch (Exception ex)
            {
                // RunInspector's text comes first, then a newline and the exception message. Revit
                // shows this text because the result is Failed.
                string Text = MethodsLibrary.MethodsLibraryClass.RunInspector(doc, uidoc);
                message = Text + "\n" + ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
