/*
 * View model for a window listing all reference planes in the document, sorted by natural name
 * order, for deletion. Each row's IsSelected change recomputes IsActive, which is true while at
 * least one row is selected. The command deletes the selected planes in one transaction, then
 * rebuilds the list and resubscribes row handlers.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BIMTools.ExtCommands.BTS_CreateReferencePlane.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Miratia.Common;
using Document = Autodesk.Revit.DB.Document;

namespace BIMTools.ExtCommands.BTS_CreateReferencePlane.ViewModels
{
    public class DeleteReferencePlaneViewModel : ViewModelBase
    {
        private readonly RevitTask.RevitTask _revitTask;
        private Document _doc;
        private ObservableCollection<ReferencePlaneData> _referencePlanes;
        private bool _isActive;

        public DeleteReferencePlaneViewModel(Document doc, string Caption)
        {
            _doc = doc;
            Title = "Удалить опорную плоскость";
            _revitTask = new RevitTask.RevitTask();
            var listReferencePlanes = GetReferencePlanes();

            CheckCountReferencePlane(listReferencePlanes);
        }

        /// <summary>
        /// Each row handler closes over the collection passed in, so IsActive reflects selection
        /// only within that collection instance.
        /// </summary>
        private void CheckCountReferencePlane(ObservableCollection<ReferencePlaneData> referencePlanes)
        {
            foreach (var itemReferencePlane in referencePlanes)
            {
                itemReferencePlane.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs eventArgs)
                {
                    if (eventArgs.PropertyName == "IsSelected")
                    {
                        IsActive = referencePlanes.Any(x => x.IsSelected);
                    }
                };
            }
        }

        /// <summary>
        /// Besides returning the new collection, this assigns ReferencePlanes, which raises the
        /// change notification that rebinds the list.
        /// </summary>
        private ObservableCollection<ReferencePlaneData> GetReferencePlanes()
        {
            var listReferencePlanes = new FilteredElementCollector(_doc).OfClass(typeof(ReferencePlane))
                .Select(r => new ReferencePlaneData(r)).ToList();

            return ReferencePlanes = new ObservableCollection<ReferencePlaneData>(listReferencePlanes
                .OrderBy(i => i.Name, new NaturalStringComparer()));
        }

        public ObservableCollection<ReferencePlaneData> ReferencePlanes
        {
            get => _referencePlanes;
            set
            {
                _referencePlanes = value;
                RaisePropertyChanged(nameof(ReferencePlanes));
            }
        }

        public string Title { get; set; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                RaisePropertyChanged(nameof(IsActive));
            }
        }

        public ICommand SelectNewElementsCommand => new RelayCommand(Execute);

        public bool IsSelectedReferencePlane { get; private set; }

        private async void Execute()
        {
            try
            {
                await _revitTask.Run(app =>
                {
                    DeleteReferencePlane();
                    // IsActive is cleared after deletion because the rebuilt list starts with no
                    // rows selected.
                    IsActive = false;
                    CheckCountReferencePlane(ReferencePlanes);
                });
            }
            catch (Exception ex)
            {
                MessageUtils.ShowWarningClose(Title, ex.Message);
            }
        }

        public void DeleteReferencePlane()
        {
            using (Transaction trans = new Transaction(_doc))
            {
                trans.Start(Title);
                // Selected rows are turned back into ElementIds from the integer ids captured when
                // the rows were built.
                var criteria = ReferencePlanes.Where(r => r.IsSelected).Select(r => new ElementId(r.Id)).ToList();

                _doc.Delete(criteria);

                // Re-reading inside the open transaction, after Delete, means the rebuilt list no
                // longer contains the deleted planes.
                var listReferencePlanes = GetReferencePlanes();

                CheckCountReferencePlane(listReferencePlanes);

                trans.Commit();
            }
        }
    }
}
