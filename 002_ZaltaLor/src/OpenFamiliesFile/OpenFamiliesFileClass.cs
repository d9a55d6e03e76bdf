/*
 * Opens a Revit model expected to sit next to the add-in DLL and makes it the active document.
 * Execute builds the path with GetExeDirectory and passes it to Revit. A user cancel returns
 * Cancelled, and any other exception returns Failed with the exception text.
 */
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;

namespace OpenFamiliesFile
{
    [Transaction(TransactionMode.Manual)]
    public class OpenFamiliesFileClass : IExternalCommand
    {
        /// <summary>
        /// Turns the assembly's CodeBase URI into a plain folder path. A space in a folder name
        /// arrives as %20 in the URI and is unescaped back to a space before the file name is
        /// stripped off.
        /// </summary>
        private string GetExeDirectory()
        {
            // полный путь сборки длл
            string directoryName = Assembly.GetExecutingAssembly().CodeBase;
            // exemple
            // file:///C:/ProgramData/Autodesk/Revit/Addins/2023/ZaltaLor/ZaltaLor.dll

            UriBuilder uri = new UriBuilder(directoryName);
            // exemple
            // file:///C:/ProgramData/Autodesk/Revit/Addins/2023/ZaltaLor/ZaltaLor.dll

            string path = Uri.UnescapeDataString(uri.Path);
            // exemple
            // /C:/ProgramData/Autodesk/Revit/Addins/2023/ZaltaLor/ZaltaLor.dll

            path = Path.GetDirectoryName(path);
            return path;
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var uiapp = commandData.Application;

            try
            {
                var PathToFamilies = Path.Combine(GetExeDirectory(), "ZaltaLor_Families.rvt");

                // Any failure to open the file, such as a missing file, ends in the general catch
                // below.
                uiapp.OpenAndActivateDocument(PathToFamilies);
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception e)
            {
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
