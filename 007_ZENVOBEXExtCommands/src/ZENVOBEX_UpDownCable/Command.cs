/*
 * Builds one text note that lists the Comments values of selected family instances whose type name
 * contains "опуск-подъём". It uses the current selection, or asks the user to pick elements
 * through FilterFI when nothing is preselected. Null and empty comments get a placeholder. The
 * list is passed through GetSortUniqList and appended under a fixed header. The note is centred
 * and placed at a point the user picks, in the view that was active when the command started, with
 * its height derived from the default text note type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_UpDownCable
{
    [TransactionAttribute(TransactionMode.Manual)]
    class Command : IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(
            ExternalCommandData commandData,
            ref string message,
            Autodesk.Revit.DB.ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            Selection sel = commandData.Application.ActiveUIDocument.Selection;
            var activeId = doc.ActiveView.Id;

            List<ElementId> selectedElementIds = sel.GetElementIds().ToList();

            List<string> list = new List<string>();
            string listholder = "Поток \n с 0 этажа \n на 0 этаж\n";

            // Picking is offered only when nothing was preselected; any preselection, even of
            // unrelated elements, is used as it stands.
            if (selectedElementIds.Count == 0)
            {
                try
                {
                    IList<Reference> sels = sel.PickObjects(
                    ObjectType.Element,
                    new FilterFI(), "Выберите семейства для маркировки стояков");

                    foreach (Reference r in sels)
                    {
                        selectedElementIds.Add(r.ElementId);
                    }
                }
                catch (Exception)
                {
                    // Pressing Esc during PickObjects throws, so cancelling the pick ends the
                    // command before any change is made.
                    return Result.Cancelled;
                }
            }

            // Reached when the pick finishes with no elements chosen, since PickObjects can return
            // an empty list.
            if (selectedElementIds.Count == 0)
                return Result.Cancelled;

            // Picked elements passed FilterFI, which checks a different substring, so any whose
            // type name lacks "опуск-подъём" are dropped here; requiring the Comments parameter
            // lets the loop below read it without a null check on the parameter itself.
            List<FamilyInstance> collector = new FilteredElementCollector(doc, selectedElementIds)
                .OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>()
                .Where(s => s.Symbol.Name.Contains("опуск-подъём") && s.get_Parameter(BuiltInParameter.ILLUSTRATIVE_ELEMENT_COMMENTS) != null)
                .ToList();

            ElementId textTypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);

            TextNoteOptions options = new TextNoteOptions(textTypeId);
            options.HorizontalAlignment = HorizontalTextAlignment.Center;
            
            double textHeight = 3.0 / 39.8; // почему-то если расчитывать исхоя из высоты над уровнем пола это значение будет не правильным, так что его подбираем сами на глаз

            if (doc.GetElement(textTypeId) is TextNoteType textType)
            {
                // Scales 3/39.8 by the ratio of the type's TEXT_SIZE to the constant: a size equal
                // to the constant gives 3/39.8, and twice that size gives 6/39.8.
                textHeight = 3.0 * (textType.get_Parameter(BuiltInParameter.TEXT_SIZE).AsDouble() / 0.00820209973753281) / 39.8;
            }
            
            foreach (FamilyInstance s in collector)
            {
                // A null value and an empty string both become "<без имени>", so every matched
                // instance adds exactly one entry.
                if (s.get_Parameter(BuiltInParameter.ILLUSTRATIVE_ELEMENT_COMMENTS).AsString() != null)
                {
                    if (!s.get_Parameter(BuiltInParameter.ILLUSTRATIVE_ELEMENT_COMMENTS).AsString().Equals(""))
                    {
                        list.Add((s.get_Parameter(BuiltInParameter.ILLUSTRATIVE_ELEMENT_COMMENTS)).AsString());
                    }
                    else
                    {
                        list.Add("<без имени>");
                    }
                }
                else
                {
                    list.Add("<без имени>");
                }
            }
            // Whatever GetSortUniqList returns replaces the list and sets the order of the lines
            // in the note.
            list = Miratia.Common.MainService.GetSortUniqList(list);

            foreach (var item in list)
            {
                // Each entry goes on its own line after the header and ends with a semicolon.
                listholder += item + ";\n";
            }

            using (Transaction t = new Transaction(doc))
            {
                t.Start("dds");

                // The point is picked while the transaction is open, after all names have been
                // gathered.
                XYZ pt = sel.PickPoint("Выберите точку");

                // Uses the view id captured at the start of the command, not whichever view is
                // active at this moment.
                TextNote newTextNote = TextNote.Create(
                doc,
                activeId,
                pt,
                textHeight,
                listholder,
                options);


                t.Commit();
            }

            return Result.Succeeded;
        }
        /// <summary>
        /// Restricts PickObjects to family instances whose type name contains "_Вспомогательный
        /// элемент"; any other element cannot be picked.
        /// </summary>
        class FilterFI : ISelectionFilter
        {
            public bool AllowElement(Element elem)
            {
                if (elem is FamilyInstance && (elem as FamilyInstance).Symbol.Name.Contains("_Вспомогательный элемент"))
                {
                    return true;
                }
                else return false;

            }
            public bool AllowReference(Reference reference, XYZ position)
            {
                return false;
            }
        }


    }
}
