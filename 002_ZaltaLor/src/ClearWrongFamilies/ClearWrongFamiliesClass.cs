/*
 * Runs the embedded ClearWrongFamilies.py IronPython script in Revit, giving it only the document,
 * the UI document and an icon. It sends metrics first, then builds a fresh scope, then reads and
 * executes the script. Cancellation returns Cancelled; any other exception returns Failed with the
 * inspector text followed by the exception message.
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


namespace ClearWrongFamilies
{
    [Transaction(TransactionMode.Manual)]
    public class ClearWrongFamiliesClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //Получение ссылки на объект приложения Revit
            UIApplication uiapp = commandData.Application;
            //Получение активного документа Revit
            UIDocument uidoc = uiapp?.ActiveUIDocument;
            //Получение ссылки на объект "документ Revit" чтобы иметь возможность считывать данные из модели.
            Document doc = uidoc?.Document;

            try
            {
                //Отправка метрик
                ZaltaLor.Library.MetricService.SendMetrics("Почистить семейства", "ClearWrongFamilies", uiapp.Application.VersionNumber);

                //подготовка к запуску скрипта
                ScriptEngine engine = Python.CreateEngine();
                // The scope holds only three variables here: doc, uidoc and iconmy.
                ScriptScope scope = engine.CreateScope();
                //сохранение переменных в модуле видимости скриптов
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                //иконка элемента
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The icon stream is used without a null check, so a missing resource ends in the
                // general catch.
                Stream iconresourceicon = assembly.GetManifestResourceStream(name: Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                var iconmy = new Icon(iconresourceicon);
                scope.SetVariable("iconmy", iconmy);
                //запуск скрипта
                string embeddedResourceName = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.ClearWrongFamilies.py";
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name: embeddedResourceName);

                // When the resource is absent, the script is skipped and the method still returns
                // Succeeded.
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
                return Result.Cancelled;
            }

            catch (Exception ex)
            {
                //запуск инспектора
                string inspectorResult = MethodsLibraryClass.RunInspector(doc, uidoc);
                // RunInspector receives doc and uidoc even when they are null, and anything it
                // throws is not caught here.
                message = inspectorResult + "\n" + ex.Message;
                return Result.Failed;
            }
        }
    }
}
