/*
 * A Revit failure preprocessor that deletes every warning-severity failure message, leaves errors
 * in place and tells Revit to continue. CreateReport installs it on its transaction so that
 * placing the report raises no warning dialogs.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.ViewModels
{
    public class WarningSwallower : Autodesk.Revit.DB.IFailuresPreprocessor
    {
        public Autodesk.Revit.DB.FailureProcessingResult PreprocessFailures(Autodesk.Revit.DB.FailuresAccessor failuresAccessor)
        {
            IList<Autodesk.Revit.DB.FailureMessageAccessor> failList = failuresAccessor.GetFailureMessages();

            foreach (var f in failList)
            {
                if (f.GetSeverity() == FailureSeverity.Warning)
                {
                    failuresAccessor.DeleteWarning(f);
                }
            }
            return FailureProcessingResult.Continue;
        }
    }
}
