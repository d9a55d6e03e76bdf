/*
 * One row for a mirrored instance: it keeps the family name and element id for display, and its
 * command selects that element in Revit and brings it into view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BIMTools.ExtCommands.BTS_Mirrored.ViewModels;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace BIMTools.ExtCommands.BTS_Mirrored.Models
{
    public class FamilyInst
    { 
        /// <summary>
        /// Taken from the active UI document when the row is built.
        /// </summary>
        private readonly UIDocument _uiDoc;
        
        public FamilyInst(UIApplication uiApp)
        {
            _uiDoc = uiApp.ActiveUIDocument;
        }

        public string Name { get; set; }
        public int Id { get; set; }

        public ICommand ShowElementCommand
        {
            get
            {
                // A new command is built on each get. It acts on the FamilyInst passed as the
                // command parameter, not on this row, and does nothing for any other parameter.
                return new RelayCommand<object>(o =>
                {
                    var modelItem = o as FamilyInst;
                    if (modelItem != null)
                    {
                        var selectedElementId = new ElementId(modelItem.Id);
                        // Replaces the current selection with this one element; ShowElements then
                        // brings it into view.
                        _uiDoc.Selection.SetElementIds(new List<ElementId> {selectedElementId});
                        _uiDoc.ShowElements(selectedElementId);
                    }
                }, false);
            }
        }
    }
}
