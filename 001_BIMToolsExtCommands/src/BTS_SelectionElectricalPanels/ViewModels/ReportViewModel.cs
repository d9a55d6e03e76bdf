/*
 * View model behind the report window. The constructor groups panels by name into ReportData rows,
 * sorts them and builds a summary line counting errors, warnings and successes. Its commands
 * select and zoom to a Revit element by integer id, mark the window for closing, and save the rows
 * as a fixed-width text report through MainService. The UIDocument passed in serves both element
 * display and saving.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using BIMTools.ExtCommands.BTS_SelectionElectricalPanels.Models;
using Autodesk.Revit.DB;
using System.Windows.Input;
using Autodesk.Revit.UI;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using Newtonsoft.Json.Linq;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_SelectionElectricalPanels.ViewModels
{
    public class ReportViewModel : ViewModelBase
    {
        public ObservableCollection<ReportData> FinalInfoPanels { get; set; } = new ObservableCollection<ReportData>();

        private ReportData _selectedFinalInfoPanel;

        private readonly UIDocument _uiDoc;

        public ReportViewModel(string title, List<ElectricalPanelData> panels, UIDocument uiDoc)
        {
            _uiDoc = uiDoc;
            Title = title;

            List<ReportData> reports = [];
            // Panels with a null name are skipped. For repeated names only the first panel
            // supplies status, ids and comment, so two panels named "A" yield a single row taken
            // from the first.
            foreach (var group in panels.GroupBy(p => p.Name))
            {
                if (group.Key == null) continue;

                reports.Add(new ReportData(
                    group.Key,
                    group.Select(s => s.Status).First(),
                    group.Select(p => p.GaIds).First(),
                    group.Select(p => p.EeIds).First(),
                    group.Select(c => c.Comment).First()));
            }

            // Rows are ordered by the Status value, then alphabetically by Name.
            FinalInfoPanels = new ObservableCollection<ReportData>(reports.OrderBy(p => p.Status).ThenBy(p => p.Name).ToList());
            EndMessage = "";

            int warnings = 0;
            int successes = 0;
            int errors = 0;
            ReportData order;
            foreach (var item1 in FinalInfoPanels)
            {
                if (item1 == null) continue;
                order = item1;
                // Statuses other than these three are not counted in the summary.
                switch(order.Status)
                {
                    case ErrorStatus.Error: errors++; break;
                    case ErrorStatus.Warning: warnings++; break;
                    case ErrorStatus.Success: successes++; break;
                }
            }

            EndMessage = $"Результат: ✖ Ошибок - {errors} | ⚠ Предупреждений - {warnings} | ✔ Успешно - {successes}";
        }


        public string EndMessage { get; set; }
        public bool CloseWindow { get; set; }
        public bool Flag { get; set; }

        public ReportData SelectedFinalInfoPanel
        {
            get => _selectedFinalInfoPanel;

            set
            {
                _selectedFinalInfoPanel = value;

                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                RaisePropertyChanged(nameof(SelectedFinalInfoPanel));
            }
        }

        /// <summary>
        /// A new command object is created on each read. The parameter must be a boxed int; any
        /// other type does nothing. The element is selected first and then shown in the active
        /// view.
        /// </summary>
        public ICommand ShowElementCommand =>
            new RelayCommand<object>(o =>
            {
                if (o is not int elementId) return;

                var revitElement = new ElementId(elementId);
                _uiDoc.Selection.SetElementIds(new List<ElementId> { revitElement });
                _uiDoc.ShowElements(revitElement);
            });

        public ICommand ButtonContinueCommand =>
                    new RelayCommand(() => 
                    {
                        // Both are plain auto-properties, so these assignments raise no change
                        // notification.
                        CloseWindow = true; Flag = false;
                    }
                    );

        public string Title {  get; set; }

        public ICommand SaveReportCommand =>
            new RelayCommand<Window>(w =>
            {
                // Topmost is switched off for the duration of the save and restored afterwards.
                w.Topmost = false;
                SaveToTextFile(FinalInfoPanels);
                w.Topmost = true;

            });

        private void SaveToTextFile(ObservableCollection<ReportData> collection)
        {
            string maxNameHeader = "Статус";
            string maxNameName = "Имя панели";
            string maxSchemeName = "ID на схеме";
            string maxPlanName = "ID на плане";
            string maxCommentName = "Комментарий";

            // Each column except the comment is left-aligned and padded to 16 characters. Longer
            // values are not cut, so they push the following columns to the right.
            var report = $"{maxNameHeader,-16}{maxNameName,-16}{maxSchemeName,-16}{maxPlanName,-16}{maxCommentName}{"\r\n"}";
            foreach (var item in collection)
            {
                // Scheme and plan ids are joined with "; " inside a single column.
                report += $"{item.StatusText,-16}{item.Name,-16}{string.Join("; ", item.GaIds),-16}{string.Join("; ", item.EeIds),-16}{item.Comment}{"\r\n"}";
            }

            // The window title and the tool name are passed along with the report text.
            MainService.SaveToTextFile(_uiDoc, Title, "SelectionElectricalPanels", report);
        }
    }
}
