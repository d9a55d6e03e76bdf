/*
 * Runs the embedded DataBase.py IronPython script with doc, uidoc and the Revit Application object
 * in its scope. Unlike the other commands, it sends no metrics and loads no icon, and its only
 * failure path reports the bare exception message without running the inspector.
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
using System.IO;
using System.Reflection;


namespace DataBase
{
    [Transaction(TransactionMode.Manual)]
    public class DataBaseClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //Получение ссылки на объект приложения Revit
            UIApplication uiapp = commandData.Application;
            //Получение активного документа Revit
            UIDocument uidoc = uiapp?.ActiveUIDocument;
            //Получение ссылки на объект "документ Revit" чтобы иметь возможность считывать данные из модели.
            Document doc = uidoc?.Document;
            // This read happens before the try, so a null uiapp would throw here, outside the
            // catch clauses.
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;

            try
            {
                //подготовка к запуску скрипта
                ScriptEngine engine = Python.CreateEngine();
                ScriptScope scope = engine.CreateScope();
                //сохранение переменных в модуле видимости скриптов
                scope.SetVariable("doc", doc);
                scope.SetVariable("uidoc", uidoc);
                // This is the only command here that hands the Application object to its script.
                scope.SetVariable("app", app);
                //запуск скрипта
                string embeddedResourceName = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.DataBase.py";
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name: embeddedResourceName);

                // A missing resource skips the script but still returns Succeeded.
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
                // Only the exception text reaches the user; the inspector is not run on this path.
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
}
