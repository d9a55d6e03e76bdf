/*
 * Runs the embedded Boxdraw.py IronPython script in Revit after putting the document, GlobalsClass
 * family-name lists, a few parameter names, a name prefix and an icon into one script scope.
 * Control follows the same path as the other commands: metrics first, then building the scope,
 * then loading and running the script. Cancellation maps to Cancelled, and any other exception
 * maps to Failed with the inspector's text.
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

namespace BoxDraw
{
    /// <summary>
    /// Manual mode leaves all transaction handling to the code run by the command.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class BoxDrawClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //Получение ссылки на объект приложения Revit
            UIApplication uiapp = commandData.Application;
            //Получение активного документа Revit
            UIDocument uidoc = uiapp?.ActiveUIDocument;
            //Получение ссылки на объект "документ Revit" чтобы иметь возможность считывать данные из модели.
            Document doc = uidoc?.Document;

            // Everything that can throw is inside this try, so exceptions become a Result rather
            // than escaping to Revit.
            try
            {
                //Отправка метрик
                ZaltaLor.Library.MetricService.SendMetrics("Нарисовать схему щита", "BoxDraw", uiapp.Application.VersionNumber);

                //подготовка к запуску скрипта
                ScriptEngine engine = Python.CreateEngine();
                ScriptScope scope = engine.CreateScope();
                //сохранение переменных в модуле видимости скриптов
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                // These variable names are this script's own; the same GlobalsClass lists appear
                // under other names in the AvCounts command, for example Family_names_reserve_avt
                // here becomes reserve_avt_family_names.
                scope.SetVariable("avt_family_names", GLOBALS.GlobalsClass.Family_names_avt);
                scope.SetVariable("reserve_avt_family_names", GLOBALS.GlobalsClass.Family_names_reserve_avt);
                scope.SetVariable("calculated_tables_family_names", GLOBALS.GlobalsClass.Family_names_calculated_tables);
                scope.SetVariable("phase_table_family_names", GLOBALS.GlobalsClass.Family_names_phase_tables);
                scope.SetVariable("legend_table_family_names", GLOBALS.GlobalsClass.Family_names_legend_tables);
                scope.SetVariable("nku_family_names", GLOBALS.GlobalsClass.Family_names_NKU);
                scope.SetVariable("input_avt_family_names", GLOBALS.GlobalsClass.Family_names_using_any_avtomats);
                scope.SetVariable("Family_names_Note_table_reduce_coeff", GLOBALS.GlobalsClass.Family_names_Note_table_reduce_coeff);

                // Parameter names are passed as literal text, exactly as spelled, including letter
                // case.
                scope.SetVariable("Param_Circuit_number", "Номер цепи");
                scope.SetVariable("Param_Wire_brand", "Марка проводника");
                scope.SetVariable("Param_PanelName", "Имя панели");
                scope.SetVariable("Param_Kc", "Kc");
                scope.SetVariable("Param_GraphicalNotation", "УГО");

                // The prefix list comes from GlobalsClass rather than being written out here.
                scope.SetVariable("GraphicalNotation_names_Sheme_prefix", GLOBALS.GlobalsClass.GraphicalNotation_names_Sheme_prefix);

                //иконка элемента
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The icon stream is not null-checked, so a missing icon resource ends in the
                // general catch.
                Stream iconresourceicon = assembly.GetManifestResourceStream(name: Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                var iconmy = new Icon(iconresourceicon);
                scope.SetVariable("iconmy", iconmy);
                //запуск скрипта
                string embeddedResourceName = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.Boxdraw.py";
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name: embeddedResourceName);

                // A missing script resource means nothing runs, yet Succeeded is still returned.
                if (stream != null)
                {
                    string fileString = new StreamReader(stream).ReadToEnd();
                    engine.Execute(fileString, scope);
                };
                return Result.Succeeded;
            }

            //Закрытие по крестику или клавише ESC
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // The message is left unchanged on cancellation.
                return Result.Cancelled;
            }

            catch (Exception ex)
            {
                //запуск инспектора
                string inspectorResult = MethodsLibraryClass.RunInspector(doc, uidoc);
                // This file has no separate Revit ArgumentException branch, so that exception also
                // reaches the inspector.
                message = inspectorResult + "\n" + ex.Message;
                return Result.Failed;
            }
        }
    }
}
