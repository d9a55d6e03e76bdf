/*
 * Lets the user pick an element inside a linked model and shows, in a dialog, that element's id as
 * it is in the linked document. A usage metric carrying the Revit version number is sent before
 * the pick. Any exception, including a cancelled pick, returns Failed before the dialog is opened.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_ShowLinkElementId
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    internal class Command : IExternalCommand
    {
        private const string Caption = "Показать ID элемента в связи";
        public Result Execute(
          ExternalCommandData commandData,
          ref string message,
          ElementSet elements)
        {
            // Id is assigned only inside the try; the catch returns, so the form can only be
            // reached once Id holds a value.
            string Id;
            try
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uiDoc = commandData.Application.ActiveUIDocument;
                Document doc = uiDoc.Document;
                Autodesk.Revit.UI.Selection.Selection sel = uiDoc.Selection;
                Miratia.Common.MetricService.SendMetrics(Caption, "ZENVOBEX_ShowLinkElementId", uiapp.Application.VersionNumber);
                // A LinkedElement pick yields a reference whose LinkedElementId is the id in the
                // linked document, not the id of the link instance in the host.
                Reference linkElementRef = commandData.Application.ActiveUIDocument.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.LinkedElement, "Выберите элемент в связи");
                Id = linkElementRef.LinkedElementId.ToString();
            }
            catch (Exception)
            {
                return Result.Failed;
            }
            Form_ShowLinkElemID form_ShowLinkElemID = new Form_ShowLinkElemID()
            {
                elemID = Id
            };
            // The dialog is modal, so Succeeded is returned only after the user closes it.
            form_ShowLinkElemID.ShowDialog();
            return Result.Succeeded;
        }

    }
}
