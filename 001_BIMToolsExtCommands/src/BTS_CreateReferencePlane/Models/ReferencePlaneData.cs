/*
 * Wraps a Revit element as a selectable list row, copying its name and integer id at construction
 * so the row can be bound and later resolved back to an ElementId.
 */
using Autodesk.Revit.DB;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace BIMTools.ExtCommands.BTS_CreateReferencePlane.Models
{
    public class ReferencePlaneData : ViewModelBase
    {
        private bool isSelected;

        /// <summary>
        /// Name and Id are snapshots taken here; renaming the element afterwards does not update
        /// this row.
        /// </summary>
        public ReferencePlaneData(Element referencePlane)
        {
            Name = referencePlane.Name;
            Id = referencePlane.Id.IntegerValue;
            ReferencePlane = referencePlane;
        }

        public string Name { get; set; }

        public int Id { get; set; }

        public Element ReferencePlane { get; set; }

        /// <summary>
        /// The change notification is what DeleteReferencePlaneViewModel listens for to recompute
        /// IsActive.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
