/*
 * Runs the embedded UpdateFamilies.py once with an empty file list. Depending on two values the
 * script leaves in its scope, it may then ask the user for .rfa family files and run the same
 * script a second time with those paths. Both runs get the same document, GA_key, storage GUID,
 * schema and field names, and icon; only filelist differs. The second run uses a new engine and
 * scope, so nothing the first run left behind carries over. Failures other than cancellation
 * return Failed, with RunInspector's text placed before the exception message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Operations;
using Microsoft.Scripting.Hosting;
using GLOBALS;
using MethodsLibrary;
using ZaltaLor.Library;

namespace UpdateFamilies

{
    [TransactionAttribute(TransactionMode.Manual)]
    public class UpdateFamiliesClass : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp?.ActiveUIDocument;
            Document doc = uidoc?.Document;
            
            try
            {
                MetricService.SendMetrics("Обновить семейства по параметрам", "UpdateFamilies", uiapp.Application.VersionNumber);
                ScriptEngine m_PyEng = Python.CreateEngine();
                ScriptScope m_scope = m_PyEng.CreateScope();
                m_scope.SetVariable("doc", doc);
                m_scope.SetVariable("uidoc", uidoc);
                m_scope.SetVariable("GA_key", GlobalsClass.All_Family_names_Sheme_prefix);
                m_scope.SetVariable("Guidstr_UpdateFamilies", "642e4329-3733-48d3-b122-5dda14b82c2a");
                m_scope.SetVariable("SchemaName_UpdateFamilies", "UpdateFamilies_Storage");
                m_scope.SetVariable("FieldName_UpdateFamilies", "UpdateFamilies_storagelist");
                // The first run always sees an empty list; file paths reach the script only on the
                // second run.
                List<string> filelist = new List<string>();
                m_scope.SetVariable("filelist", filelist);
                //Картинка для вывода в HtmlDialog
                Assembly _assembly = Assembly.GetExecutingAssembly();
                Stream str = _assembly.GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                Icon m_Icon = new Icon(str);
                m_scope.SetVariable("iconmy", m_Icon);
                string resource_addr1 = Assembly.GetExecutingAssembly().GetName().Name + ".Resources.UpdateFamilies.py";
                Stream str_py_text1 = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource_addr1);
                if (str_py_text1 != null)
                {
                    string IPy_Code1 = new StreamReader(str_py_text1).ReadToEnd();
                    m_PyEng.Execute(IPy_Code1, m_scope);
                }
                // GetVariable throws when the scope has no such name. That includes the case where
                // the script resource was missing and nothing ran, so the command then returns
                // Failed instead of Succeeded.
                dynamic grey_marker = m_scope.GetVariable("grey_marker");
                dynamic eventMethodpushed = m_scope.GetVariable("Button_SaveParamsValues_pushed");

                // Both values are dynamic and compared with ==, and & evaluates both sides. Only
                // grey_marker 2 together with Button_SaveParamsValues_pushed 1 starts the second
                // pass; a pair such as 2 and 0 goes straight to Succeeded.
                if ((grey_marker == 2) & (eventMethodpushed == 1))
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Multiselect = true;
                    openFileDialog.Filter = "Файлы семейств|*.rfa";
                    // If the dialog is cancelled, this list stays empty and the second run still
                    // takes place, with an empty filelist.
                    List<string> filelist2 = new List<string>();
                    //Если диалог будет закрыт нажатием на кнопку "ОК", то будет выполнен следующий код
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        //В цикле перебираются все файлы, полученные из диалога
                        foreach (string filename in openFileDialog.FileNames)
                        {
                            //В список записываются все выделенные для загрузки файлы
                            filelist2.Add(filename);
                        }
                    }
                    // Reassigning the engine and scope discards the first run's globals, so every
                    // variable the script needs is set again below.
                    m_PyEng = Python.CreateEngine();
                    m_scope = m_PyEng.CreateScope();
                    m_scope.SetVariable("doc", doc);
                    m_scope.SetVariable("uidoc", uidoc);
                    m_scope.SetVariable("GA_key", GlobalsClass.All_Family_names_Sheme_prefix);
                    m_scope.SetVariable("Guidstr_UpdateFamilies", "642e4329-3733-48d3-b122-5dda14b82c2a");
                    m_scope.SetVariable("SchemaName_UpdateFamilies", "UpdateFamilies_Storage");
                    m_scope.SetVariable("FieldName_UpdateFamilies", "UpdateFamilies_storagelist");
                    m_scope.SetVariable("filelist", filelist2);
                    //Картинка для вывода в HtmlDialog
                    Assembly _assembly2 = Assembly.GetExecutingAssembly();
                    Stream str2 = _assembly2.GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".Resources.PrivibexLogo.ico");
                    Icon m_Icon2 = new Icon(str2);
                    m_scope.SetVariable("iconmy", m_Icon2);
                    string resource_addr2 = 
                                       Assembly.GetExecutingAssembly().GetName().Name + ".Resources.UpdateFamilies.py";
                    Stream str_py_text2 = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource_addr2);
                    if (str_py_text2 != null)
                    {
                        string IPy_Code2 = new StreamReader(str_py_text2).ReadToEnd();
                        m_PyEng.Execute(IPy_Code2, m_scope);
                    }

                }
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception exc)
            {
                // RunInspector is called inside the catch block, so an exception it throws escapes
                // Execute.
                string insp = MethodsLibraryClass.RunInspector(doc, uidoc);
                message = insp + "\n" + exc.Message;
                return Result.Failed;
            }
        }
    }
}
