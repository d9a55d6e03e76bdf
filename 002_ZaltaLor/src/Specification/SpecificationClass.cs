/*
 * Produces the specification through an embedded IronPython script. Execute sends a usage metric
 * and fills a new scope with the document objects and the family and schedule name lists from
 * GLOBALS.GlobalsClass. It also adds a long set of parameter names as literal strings, identifier
 * triples for several Extensible Storage records and an icon, then runs the script. Exceptions are
 * sorted in catch order: cancellation gives Cancelled, a Revit ArgumentException gives Failed with
 * a fixed note about Extensible Storage, and anything else gives Failed with RunInspector's report
 * ahead of the message.
 */
namespace Specification
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Manual mode leaves transaction handling to the script, because Revit opens none around the
    /// command.
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SpecificationClass : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication uiapp = commandData.Application;
            Autodesk.Revit.UI.UIDocument uidoc = uiapp?.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc?.Document;
            try
            {
                ZaltaLor.Library.MetricService.SendMetrics("Спецификация", "Specification", uiapp.Application.VersionNumber);
                // A new engine is created on every run, so no Python globals carry over from one
                // command call to the next.
                var engine = IronPython.Hosting.Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                // The script reads these lists under the left-hand names. This command passes
                // using_only_avtomats and the Model control-board list, which ShowElementsForSpec
                // does not. It also names the column list Column_names rather than
                // Schedule_Param_Column_names.
                scope.SetVariable("using_avtomats", GLOBALS.GlobalsClass.Family_names_using_avtomats);
                scope.SetVariable("using_any_avtomats", GLOBALS.GlobalsClass.Family_names_using_any_avtomats);
                scope.SetVariable("using_only_avtomats", GLOBALS.GlobalsClass.Family_names_using_only_avtomats);
                scope.SetVariable("Schedule_name", GLOBALS.GlobalsClass.Schedule_names_General_specification);
                scope.SetVariable("Schm_elements_prefix", GLOBALS.GlobalsClass.Family_names_Sheme_prefix);
                scope.SetVariable("fam_param_names", GLOBALS.GlobalsClass.Param_Schedule_params_names);
                scope.SetVariable("using_control_boards_GA", GLOBALS.GlobalsClass.Family_names_Control_board);
                scope.SetVariable("using_Control_board_family_names_Model", GLOBALS.GlobalsClass.Model_Family_names_Control_board);
                scope.SetVariable("Column_names", GLOBALS.GlobalsClass.Schedule_Param_Column_names);
                // Each Param_ value is a literal parameter name, and the script receives exactly
                // this text. Param_Cable_length, Param_Accessory, Param_PanelName, Param_3phase_CB
                // and Param_Circuit_breaker_nominal hold the same strings in SyncScheme, so
                // editing only one file leaves the two scripts with different names.
                scope.SetVariable("Param_Cable_length", "Длина проводника");
                scope.SetVariable("Param_Accessory", "Принадлежность щиту");
                scope.SetVariable("Param_Cable_section", "Сечение проводника");
                scope.SetVariable("Param_Circuit_breaker_nominal", "Уставка аппарата");
                scope.SetVariable("Param_Wire_brand", "Марка проводника");
                scope.SetVariable("Param_PE_section", "Сечение проводника PE");
                scope.SetVariable("Param_PanelName", "Имя панели");
                scope.SetVariable("Param_CB_characteristic", "Характеристика аппарата");
                scope.SetVariable("Param_CB_type", "Тип аппарата");
                scope.SetVariable("Param_Breaking_capacity", "Отключающая способность (кА)");
                scope.SetVariable("Param_3phase_CB", "3-фазный аппарат");
                scope.SetVariable("Param_Wires_quantity", "Количество жил");
                scope.SetVariable("Param_Pole_quantity", "Кол-во полюсов");
                scope.SetVariable("Param_Leakage_current", "Ток утечки УЗО");
                scope.SetVariable("Param_Visibility_Knife_switch", "Рубильник");
                scope.SetVariable("Param_Visibility_RCCB", "Дифф.автомат");
                scope.SetVariable("Param_Visibility_RCD", "УЗО");
                // The position of using_NKU_GA among the parameter names does not matter; it only
                // has to be set before Execute.
                scope.SetVariable("using_NKU_GA", GLOBALS.GlobalsClass.Family_names_NKU);
                scope.SetVariable("Param_Rays_quantity", "Количество лучей");
                scope.SetVariable("Param_Conductor_quantity", "Количество проводников");
                scope.SetVariable("Param_PE_Conductor_quantity", "Количество проводников PE");
                scope.SetVariable("Param_Module_quantity", "Кол-во модулей");
                scope.SetVariable("Param_SchSize_Height", "Высота (мм)");
                scope.SetVariable("Param_SchSize_Width", "Ширина (мм)");
                scope.SetVariable("Param_SchSize_Depth", "Глубина (мм)");
                scope.SetVariable("Param_ADSK_product_code", "ADSK_Код изделия");
                scope.SetVariable("Param_SpecifyByName", "Выписывать по наименованию");
                scope.SetVariable("Param_TypeLeakage_current", "Тип тока утечки");
                // Each stored record is described by three entries that share a suffix: Guidstr_
                // holds a GUID as text, SchemaName_for_ a schema name and FieldName_for_ a field
                // name. All three reach the script as strings. The Param_Names_Storage triple
                // carries the same three values in SyncScheme.
                scope.SetVariable("Guidstr_Param_Names_Storage", "44bf8d44-4a4a-4fde-ada8-cd7d802648c4");
                scope.SetVariable("SchemaName_for_Param_Names_Storage", "Param_Names_Storage");
                scope.SetVariable("FieldName_for_Param_Names_Storage", "Param_Names_Storage_list");
                scope.SetVariable("Guidstr_AV_ListDB_ManufacturerSelect", "b9081bd1-6c79-478d-8ac0-9af54da5b8a0");
                scope.SetVariable("SchemaName_for_AV_ListDB_ManufacturerSelect", "AV_ListDB_ManufacturerSelect_Storage");
                scope.SetVariable("FieldName_for_AV_ListDB_ManufacturerSelect", "AV_ListDB_ManufacturerSelect_list");
                scope.SetVariable("Guidstr_ManufNames_ManufacturerSelect", "d17eba7e-01db-4c04-ad54-3a73437731d1");
                scope.SetVariable("SchemaName_for_ManufNames_ManufacturerSelect", "ManufNames_ManufacturerSelect_Storage");
                scope.SetVariable("FieldName_for_ManufNames_ManufacturerSelect", "ManufNames_ManufacturerSelect_list");
                scope.SetVariable("Guidstr_ManufacturerSettings", "8a3c4aad-74f6-46b2-b685-d17cd7c53a6b");
                scope.SetVariable("SchemaName_for_ManufacturerSettings", "ManufacturerSettings_SchemaName");
                scope.SetVariable("FieldName_for_ManufacturerSettings", "ManufacturerSettings_FieldName");
                scope.SetVariable("Guidstr_ManufNames_ManufacturerSelectCable", "fc725aed-20ed-4d44-984c-522c476e3abc");
                // The Cable-suffixed names are kept distinct from the unsuffixed
                // ManufacturerSelect ones, so each triple stays a separate entry in the scope.
                scope.SetVariable("SchemaName_for_ManufNames_ManufacturerSelectCable", "ManufNames_ManufacturerSelect_StorageCable");
                scope.SetVariable("FieldName_for_ManufNames_ManufacturerSelectCable", "ManufNames_ManufacturerSelect_listCable");
                scope.SetVariable("Guidstr_Cable_ListDB_ManufacturerSelect", "895e7aef-18fd-4e6c-b8f2-73af53f04aba");
                scope.SetVariable("SchemaName_for_Cable_ListDB_ManufacturerSelect", "Cable_ListDB_ManufacturerSelect_Storage");
                scope.SetVariable("FieldName_for_Cable_ListDB_ManufacturerSelect", "Cable_ListDB_ManufacturerSelect_list");
                scope.SetVariable("Guidstr_AdvancedSettings", "ce52623d-2141-4760-b078-785406cb51ee");
                scope.SetVariable("SchemaName_for_AdvancedSettings", "AdvancedSettings_SchemaName");
                scope.SetVariable("FieldName_for_AdvancedSettings", "AdvancedSettings_FieldName");
                System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The icon resource name is built from the assembly name, like the script's name.
                // A failure while loading it happens inside try and ends the command as Failed.
                System.IO.Stream myStream = myAssembly.GetManifestResourceStream(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                System.Drawing.Icon icon = new System.Drawing.Icon(myStream);
                scope.SetVariable("iconmy", icon);
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // For an assembly named Specification, the key is
                // Specification.Resources.Specification.py. The match is case-sensitive, and a
                // null stream skips the script while the command still returns Succeeded.
                string scriptResourceName = assembly.GetName().Name + ".Resources.Specification.py";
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
                // The Russian text says the connection to Extensible Storage failed, most likely
                // because several models are open, and asks the user to restart Revit and work in
                // one model. The exception text follows on a new line.
                message = "Ошибка соединения с ExtensibleStorage. Вероятно у вас одновременно открыто несколько моделей. Необходимо перезапустить Revit и продолжить работу в одной открытой модели." + "\n" + ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
            catch (Exception ex)
            {
                // RunInspector gets the same doc and uidoc that the script used. Its returned text
                // comes first in the message, followed by a newline and the exception message.
                string Text = MethodsLibrary.MethodsLibraryClass.RunInspector(doc, uidoc);
                message = Text + "\n" + ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
