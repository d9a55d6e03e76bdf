/*
 * Holds a table of short-circuit check results for one panel. It lets the user set upper limits
 * per device characteristic and margins per current band, recalculates trip current and check
 * text, and draws the table into the active Revit view. The constructor copies the settings and
 * the result list into bindable properties. SetUpperLimitCommand and SetReserveTriggerCommand
 * rewrite fields on each row and set IsSaveReport false; NewCalculateReport derives CurrentTrigger
 * and CheckKZ from those fields and sets it true again. SaveReportCommand closes the window and
 * calls CreateReport, which places a header family instance, one row instance per result and, when
 * an annotation symbol was given, a panel text note, all gathered into a named detail group that
 * replaces any earlier group for the same symbol.
 */
using Autodesk.Revit.UI.Selection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Settings;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Helpers;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;
using Autodesk.Revit.DB;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Abstractions;
using Miratia.Common;
using Autodesk.Revit.UI;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Views;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.ViewModels
{
    public class ReportViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// The same collection instance the caller passed in. The commands change its items in
        /// place and CreateReport reads it row by row, so those changes reach the drawn report.
        /// </summary>
        public ObservableCollection<ResultModel> _resultTableData;
        /// <summary>
        /// Optional. When null, CreateReport places no panel caption, builds no group and always
        /// asks the user for the insertion point.
        /// </summary>
        private Element _annotationSymbol;
        /// <summary>
        /// Values SetUpperLimitCommand writes into each row's UpperLimit: one per characteristic
        /// letter, plus one for the user-named DeviceCharacteristicOther.
        /// </summary>
        private double _upperLimitC, _upperLimitB, _upperLimitD, _upperLimitMA, _upperLimitOther;
        private string _deviceCharacteristicOther;
        /// <summary>
        /// Paired with the current thresholds: Margin1 applies up to Current1, Margin2 up to
        /// Current2 and Margin3 up to Current3 (see SetReserveTriggerCommand).
        /// </summary>
        private double _margin1, _margin2, _margin3;
        private double _current1, _current3, _current2;
        private ReportView _resultTableView;
        private UIDocument _uiDoc;
        private Document _doc;
        /// <summary>
        /// Used for PickPoint when no earlier report group supplies an insertion point.
        /// </summary>
        private Selection _sel;
        private string _columnName1, _columnName2;
        private bool _isSaveReport;
        private string _title;
        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор заполняет свойства, необходимые для того, чтобы 
        /// обеспечить привязку данных для View
        /// </summary>
        /// <param name="reportSettings"></param>
        public ReportViewModel(ReportSettings reportSettings, UIDocument uIDoc, ObservableCollection<ResultModel> listResultTKZ, Element annotationSymbol)
        {
            _uiDoc = uIDoc;
            _doc = _uiDoc.Document;
            _sel = _uiDoc.Selection;
            _resultTableData = listResultTKZ;
            _title = "Результаты расчёта";

            // Without an annotation symbol, PanelName and PanelNameFull stay null.
            if (annotationSymbol != null)
            {
                _annotationSymbol = annotationSymbol;
                // The symbol must carry an "Имя панели" parameter. Its string value later becomes
                // part of the group type name and the "CYNENIA_Фильтр" value.
                PanelName = _annotationSymbol.LookupParameter("Имя панели").AsString();
                PanelNameFull = "Имя панели: " + PanelName;
            }

            // Header texts that CreateReport writes into columns 1 to 16 of the header family
            // instance.
            ColumnName1 = "Номер цепи";
            ColumnName2 = "Наименование электроприёмника";
            ColumnName3 = "Тип аппарата";
            ColumnName4 = "Ном. ток, А";
            ColumnName5 = "Хар-ка аппарата";
            ColumnName6 = "Верхний предел хар-ки";
            ColumnName7 = "Запас на срабатывание";
            ColumnName8 = "Ток срабатывания при КЗ, кА";
            ColumnName9 = "Трёхфазный ток КЗ, кА";
            ColumnName10 = "Однофазный ток КЗ, кА";
            ColumnName11 = "Отношение однофазного КЗ к ном. току аппарата";
            ColumnName12 = "Ном. ток утечки аппарата, мА";
            ColumnName13 = "Ток утечки в линии, мА";
            ColumnName14 = "Потери напряжения от ВРУ здания, %";
            ColumnName15 = "Проверка на срабатывание при однофазном КЗ";
            ColumnName16 = "Проверка по току утечки";


            // Setting through the properties raises change notifications, so bound fields show the
            // stored settings.
            UpperLimitB = reportSettings.UpperLimitB;
            UpperLimitC = reportSettings.UpperLimitC;
            UpperLimitD = reportSettings.UpperLimitD;
            UpperLimitMA = reportSettings.UpperLimitMA;
            UpperLimitOther = reportSettings.UpperLimitOther;
            DeviceCharacteristicOther = reportSettings.DeviceCharacteristicOther;

            Current1 = reportSettings.Current1;
            Current2 = reportSettings.Current2;
            Current3 = reportSettings.Current3;
            Margin1 = reportSettings.Margin1;
            Margin2 = reportSettings.Margin2;
            Margin3 = reportSettings.Margin3;

            // Starts true: the incoming results count as calculated until a limit or margin
            // command changes them.
            IsSaveReport = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This property is DataBinded to the Table
        /// </summary>
        public ObservableCollection<ResultModel> ReportData
        {
            get { return _resultTableData; }
            set
            {
                _resultTableData = value;
                RaisePropertyChanged("ReportData");
            }
        }

        /// <summary>
        /// PanelName feeds the group type name and the filter parameter; PanelNameFull is the
        /// caption text placed above the table.
        /// </summary>
        public string PanelName { get; set; }
        public string PanelNameFull { get; set; }
        public string ColumnName1 { get; set; }
        public string ColumnName2 { get; set; }
        public string ColumnName3 { get; set; }
        public string ColumnName4 { get; set; }
        public string ColumnName5 { get; set; }
        public string ColumnName6 { get; set; }
        public string ColumnName7 { get; set; }
        public string ColumnName8 { get; set; }
        public string ColumnName9 { get; set; }
        public string ColumnName10 { get; set; }
        public string ColumnName11 { get; set; }
        public string ColumnName12 { get; set; }
        public string ColumnName13 { get; set; }
        public string ColumnName14 { get; set; }
        public string ColumnName15 { get; set; }
        public string ColumnName16 { get; set; }
        public string ColumnName17 { get; set; }

        public double UpperLimitB
        {
            get { return _upperLimitB; }
            set { _upperLimitB = value; RaisePropertyChanged("UpperLimitB"); }
        }
        public double UpperLimitC
        {
            get { return _upperLimitC; }
            set { _upperLimitC = value; RaisePropertyChanged("UpperLimitC"); }
        }
        public double UpperLimitD
        {
            get { return _upperLimitD; }
            set { _upperLimitD = value; RaisePropertyChanged("UpperLimitD"); }
        }
        public double UpperLimitMA
        {
            get { return _upperLimitMA; }
            set { _upperLimitMA = value; RaisePropertyChanged("UpperLimitMA"); }
        }
        public double UpperLimitOther
        {
            get { return _upperLimitOther; }
            set { _upperLimitOther = value; RaisePropertyChanged("UpperLimitOther"); }
        }
        public string DeviceCharacteristicOther
        {
            get { return _deviceCharacteristicOther; }
            set { _deviceCharacteristicOther = value; RaisePropertyChanged("DeviceCharacteristicOther"); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Assigns each row's UpperLimit from its DeviceCharacteristic. Each get builds a new
        /// RelayCommand.
        /// </summary>
        public ICommand SetUpperLimitCommand
        {
            get => new RelayCommand
                    (
                        () =>
                        {
                            try
                            {
                                foreach (var item in ReportData)
                                {
                                    // Each letter test accepts the Latin letter and its Cyrillic
                                    // look-alike, so "C" typed either way gets UpperLimitC. Rows
                                    // that match no branch keep their old UpperLimit. The
                                    // DeviceCharacteristicOther test comes last, so a name equal
                                    // to B, C, D or MA never reaches it.
                                    if (item.DeviceCharacteristic == "B" || item.DeviceCharacteristic == "В")
                                    {
                                        item.UpperLimit = UpperLimitB;
                                    }
                                    else if (item.DeviceCharacteristic == "C" || item.DeviceCharacteristic == "С")
                                    {
                                        item.UpperLimit = UpperLimitC;
                                    }
                                    else if (item.DeviceCharacteristic == "D")
                                    {
                                        item.UpperLimit = UpperLimitD;
                                    }
                                    else if (item.DeviceCharacteristic == "MA" || item.DeviceCharacteristic == "МА")
                                    {
                                        item.UpperLimit = UpperLimitMA;
                                    }
                                    else if (item.DeviceCharacteristic == DeviceCharacteristicOther)
                                    {
                                        item.UpperLimit = UpperLimitOther;
                                    }
                                }
                                // Marks the table as needing recalculation, because CurrentTrigger
                                // and CheckKZ still reflect the old limits.
                                IsSaveReport = false;
                                // ObservableCollection does not report changes inside its items,
                                // so the whole property is re-raised to refresh the bound table.
                                RaisePropertyChanged("ReportData");
                            }
                            catch (Exception)
                            {
                            }
                        }
                    );
        }
        public double Margin1
        {
            get { return _margin1; }
            set { _margin1 = value; RaisePropertyChanged("Margin1"); }
        }
        public double Margin2
        {
            get { return _margin2; }
            set { _margin2 = value; RaisePropertyChanged("Margin2"); }
        }

        public double Margin3
        {
            get { return _margin3; }
            set { _margin3 = value; RaisePropertyChanged("Margin3"); }
        }

        public double Current1
        {
            get { return _current1; }
            set { _current1 = value; RaisePropertyChanged("Current1"); }
        }

        public double Current2
        {
            get { return _current2; }
            set { _current2 = value; RaisePropertyChanged("Current2"); }
        }

        public double Current3
        {
            get { return _current3; }
            set { _current3 = value; RaisePropertyChanged("Current3"); }
        }


        /// <summary>
        /// Chooses each row's ReserveTrigger by the current band its nominal current falls in.
        /// </summary>
        public ICommand SetReserveTriggerCommand
        {
            get => new RelayCommand
                (
                    () =>
                    {
                        try
                        {
                            foreach (var item in ReportData)
                            {
                                int currentNominal = 0;
                                // A value that is not a whole number, such as "25.5" or an empty
                                // string, leaves 0. That falls in the first band whenever Current1
                                // is not negative.
                                int.TryParse(item.CurrentNominal, out currentNominal);
                                // Example with Current1 = 16, Current2 = 63 and Current3 = 250: 10
                                // gets Margin1, 25 gets Margin2 and 100 gets Margin3. 400 matches
                                // no band and keeps its old ReserveTrigger.
                                if (currentNominal <= Current1)
                                {
                                    item.ReserveTrigger = Margin1;
                                }
                                else if (currentNominal > Current1 && currentNominal <= Current2)
                                {
                                    item.ReserveTrigger = Margin2;
                                }
                                else if (currentNominal > Current2 && currentNominal <= Current3)
                                {
                                    item.ReserveTrigger = Margin3;
                                }
                            }

                            IsSaveReport = false;
                            RaisePropertyChanged("ReportData");
                        }
                        catch (Exception)
                        {
                        }
                    }
                );
        }

        /// <summary>
        /// Recomputes the trip current and the short-circuit check for every row from its current
        /// limit and margin.
        /// </summary>
        public ICommand NewCalculateReport
        {
            get => new RelayCommand
                (
                    () =>
                    {
                        try
                        {
                            foreach (var item in ReportData)
                            {
                                // Trip current in kA is nominal amps times UpperLimit times
                                // ReserveTrigger, divided by 1000 and rounded to two places; for
                                // example 16 × 10 × 1.2 = 192, giving 0.19. double.Parse uses the
                                // current culture and throws on text that is not a number, and the
                                // rethrow leaves earlier rows already updated.
                                item.CurrentTrigger = Math.Round((double.Parse(item.CurrentNominal) * item.UpperLimit * item.ReserveTrigger) / 1000, 2);
                                // The check passes when the single-phase fault current I1 is at
                                // least the trip current, so equal values count as passing.
                                if (item.CurrentTrigger > double.Parse(item.I1))
                                {
                                    item.CheckKZ = "Не выполняется";
                                }
                                else
                                {
                                    item.CheckKZ = "Выполняется";
                                }
                            }
                            // Results now match the limits and margins, so the report counts as
                            // ready to save.
                            IsSaveReport = true;
                            RaisePropertyChanged("ReportData");
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                );
        }

        /// <summary>
        /// Receives the window through IClosable and closes it before building the report, so the
        /// point pick inside CreateReport runs with the window already gone.
        /// </summary>
        public ICommand SaveReportCommand
        {
            get => new RelayCommand<IClosable>
                (
                   (w) =>
                   {
                       try
                       {
                           w.Close();
                           CreateReport();
                       }
                       catch (Exception)
                       {
                           throw;
                       }
                   }
                );
        }
        #endregion

        #region ReportMethod
        /// <summary>
        /// Draws the report into the active view inside a single transaction.
        /// </summary>
        public void CreateReport()
        {
            string transactionName = "Отчёт ТКЗ";
            try
            {
                // Takes the first type of the first family whose name contains
                // "КЗ_Отчёт_Заголовки". First throws when no such family exists, and that ends in
                // the catch below.
                var familySymbol1 = new FilteredElementCollector(_doc)
                 .OfClass(typeof(Family))
                 .Where(e => e.Name.Contains("КЗ_Отчёт_Заголовки"))
                 .OfType<Family>()
                 .SelectMany(f => f.GetFamilySymbolIds())
                 .Select(_doc.GetElement)
                 .OfType<FamilySymbol>()
                 .First();

                // The same lookup for the row family; one instance of it is placed per result.
                var familySymbol2 = new FilteredElementCollector(_doc)
                 .OfClass(typeof(Family))
                 .Where(e => e.Name.Contains("КЗ_Отчёт_Строка"))
                 .OfType<Family>()
                 .SelectMany(f => f.GetFamilySymbolIds())
                 .Select(_doc.GetElement)
                 .OfType<FamilySymbol>()
                 .First();

                using (Transaction t = new Transaction(_doc, transactionName))
                {
                    t.Start();

                    var unit = UnitTypeId.Millimeters;
                    var failOpt = t.GetFailureHandlingOptions();
                    // WarningSwallower deletes warning-level failures during commit, so placement
                    // warnings do not interrupt the user.
                    failOpt.SetFailuresPreprocessor(new WarningSwallower());
                    t.SetFailureHandlingOptions(failOpt);

                    string nameGroupType_ = string.Empty;
                    XYZ locationPoint = new XYZ();
                    // Collects every element that goes into the group; it is filled only when an
                    // annotation symbol exists.
                    List<ElementId> ElementsIdGroup = new List<ElementId>();

                    if (_annotationSymbol != null)
                    {
                        // Putting the symbol's integer id in the type name is what lets the lookup
                        // below find this symbol's earlier report.
                        nameGroupType_ = $"CYNENIA_ТКЗ_Отчёт_{PanelName}_{_annotationSymbol.Id.IntegerValue}";

                        #region Получение указывателя на вставленный TextNote
                        // Searches only the active view for a detail group whose name contains the
                        // symbol's id, meaning a report drawn earlier for this panel.
                        Group group = new FilteredElementCollector(_doc, _doc.ActiveView.Id)
                            .OfCategory(BuiltInCategory.OST_IOSDetailGroups)
                            .OfType<Group>()
                            .FirstOrDefault(g => g.Name.Contains(_annotationSymbol.Id.IntegerValue.ToString()));

                        if (group != null)
                        {
                            var groupMembers = group.GetMemberIds().Select(_doc.GetElement);

                            var memberInstances = groupMembers.OfType<FamilyInstance>().ToList();

                            // The first family instance of the old group gives the insertion
                            // point, so a redrawn report lands where the previous one was.
                            var firstInstance = memberInstances[0];


                            if (firstInstance != null && firstInstance.Location is LocationPoint lp)
                            {
                                locationPoint = lp.Point;
                            }
                            // The old group is removed before new elements are placed, which
                            // leaves its group type for DeleteReport to clear.
                            _doc.Delete(group.Id);
                        }
                        else
                        {
                            // No earlier report exists, so the user clicks the insertion point.
                            locationPoint = _sel.PickPoint("Укажите точку вставки отчёта");
                        }

                        string textPanel = PanelNameFull;
                        // The panel caption sits 5 mm above the insertion point. The value is
                        // converted because Revit positions use internal units (feet).
                        var x = UnitUtils.ConvertToInternalUnits(5, unit);
                        var locationText = new XYZ(locationPoint.X, locationPoint.Y + x, 0);
                        var textnote = MainService.InsertTextNote(_doc, locationText, textPanel, 3.5);
                        textnote.HorizontalAlignment = HorizontalTextAlignment.Left;
                        ElementsIdGroup.Add(textnote.Id);
                        #endregion
                    }
                    else
                    {
                        locationPoint = _sel.PickPoint("Укажите точку вставки отчёта");
                    }

                    // 32 mm is the first row's distance below the header origin; the same value is
                    // written as the header's "Высота строки".
                    var verticalOffset = UnitUtils.ConvertToInternalUnits(32, unit);
                    double horizontalOffset = 0;
                    // The header instance is placed at the insertion point itself.
                    var familyInstance = CreateFamilyInstances(familySymbol1, _doc, locationPoint);

                    if (_annotationSymbol != null)
                        ElementsIdGroup.Add(familyInstance.Id);

                    // The header family must define parameters named "Столбец 1" to "Столбец 16",
                    // "Высота строки" and "CYNENIA_Фильтр" for these writes.
                    familyInstance.LookupParameter("Столбец 1").Set(ColumnName1);
                    familyInstance.LookupParameter("Столбец 2").Set(ColumnName2);
                    familyInstance.LookupParameter("Столбец 3").Set(ColumnName3);
                    familyInstance.LookupParameter("Столбец 4").Set(ColumnName4);
                    familyInstance.LookupParameter("Столбец 5").Set(ColumnName5);
                    familyInstance.LookupParameter("Столбец 6").Set(ColumnName6);
                    familyInstance.LookupParameter("Столбец 7").Set(ColumnName7);
                    familyInstance.LookupParameter("Столбец 8").Set(ColumnName8);
                    familyInstance.LookupParameter("Столбец 9").Set(ColumnName9);
                    familyInstance.LookupParameter("Столбец 10").Set(ColumnName10);
                    familyInstance.LookupParameter("Столбец 11").Set(ColumnName11);
                    familyInstance.LookupParameter("Столбец 12").Set(ColumnName12);
                    familyInstance.LookupParameter("Столбец 13").Set(ColumnName13);
                    familyInstance.LookupParameter("Столбец 14").Set(ColumnName14);
                    familyInstance.LookupParameter("Столбец 15").Set(ColumnName15);
                    familyInstance.LookupParameter("Столбец 16").Set(ColumnName16);
                    familyInstance.LookupParameter("Высота строки").Set(verticalOffset);
                    // "CYNENIA_Фильтр" tags each element with the panel name so rows of one panel can
                    // be filtered.
                    familyInstance.LookupParameter("CYNENIA_Фильтр").Set(PanelName);

                    foreach (var resultModel in _resultTableData)
                    {
                        // Each row is placed verticalOffset below the insertion point at the same
                        // X. With the 8 mm step below, rows land 32, 40, 48 mm and so on beneath
                        // it.
                        var familyInstance2 = CreateFamilyInstances(familySymbol2, _doc, new XYZ(locationPoint.X, locationPoint.Y - verticalOffset, 0));

                        // Rows get the filter value only when there is a panel, whereas the header
                        // always gets it.
                        if (_annotationSymbol != null)
                        {
                            ElementsIdGroup.Add(familyInstance2.Id);
                            familyInstance2.LookupParameter("CYNENIA_Фильтр").Set(PanelName);
                        }

                        // Writes the 16 fields of the result into the matching "Столбец N"
                        // parameters. Columns 6 to 8 are numbers turned into text with ToString in
                        // the current culture.
                        for (int i = 1; i < 17; i++)
                        {
                            switch (i)
                            {
                                case 1:
                                    familyInstance2.LookupParameter("Столбец 1").Set(resultModel.CircuitNumber);
                                    break;
                                case 2:
                                    familyInstance2.LookupParameter("Столбец 2").Set(resultModel.CircuitName);
                                    break;
                                case 3:
                                    familyInstance2.LookupParameter("Столбец 3").Set(resultModel.DeviceType);
                                    break;
                                case 4:
                                    familyInstance2.LookupParameter("Столбец 4").Set(resultModel.CurrentNominal);
                                    break;
                                case 5:
                                    familyInstance2.LookupParameter("Столбец 5").Set(resultModel.DeviceCharacteristic);
                                    break;
                                case 6:
                                    familyInstance2.LookupParameter("Столбец 6").Set(resultModel.UpperLimit.ToString());
                                    break;
                                case 7:
                                    familyInstance2.LookupParameter("Столбец 7").Set(resultModel.ReserveTrigger.ToString());
                                    break;
                                case 8:
                                    familyInstance2.LookupParameter("Столбец 8").Set(resultModel.CurrentTrigger.ToString());
                                    break;
                                case 9:
                                    familyInstance2.LookupParameter("Столбец 9").Set(resultModel.I3);
                                    break;
                                case 10:
                                    familyInstance2.LookupParameter("Столбец 10").Set(resultModel.I1);
                                    break;
                                case 11:
                                    familyInstance2.LookupParameter("Столбец 11").Set(resultModel.Multiplicity);
                                    break;
                                case 12:
                                    familyInstance2.LookupParameter("Столбец 12").Set(resultModel.YZO);
                                    break;
                                case 13:
                                    familyInstance2.LookupParameter("Столбец 13").Set(resultModel.CurrentYZO);
                                    break;
                                case 14:
                                    familyInstance2.LookupParameter("Столбец 14").Set(resultModel.VoltageLosses);
                                    break;
                                case 15:
                                    familyInstance2.LookupParameter("Столбец 15").Set(resultModel.CheckKZ);
                                    break;
                                case 16:
                                    familyInstance2.LookupParameter("Столбец 16").Set(resultModel.CheckYZO);
                                    break;
                            }
                        }

                        if (horizontalOffset > 0)
                        {
                            verticalOffset += horizontalOffset;
                            horizontalOffset = 0;
                        }
                        else
                        {
                            // Each following row sits 8 mm lower than the one before it.
                            verticalOffset += UnitUtils.ConvertToInternalUnits(8, unit);
                        }
                    }

                    if (_annotationSymbol != null)
                    {
                        // Groups the caption, header and rows, and names the group type so the
                        // next run can find it by symbol id.
                        var group = _doc.Create.NewGroup(ElementsIdGroup);
                        group.GroupType.Name = nameGroupType_;

                        // Removing the old group leaves its type unused; deleting unused
                        // "CYNENIA_ТКЗ_" types here stops them piling up in the project.
                        DeleteReport();
                    }
                    t.Commit();
                }
            }
            catch (Exception)
            {
                // Reached by any exception in the try block, including First finding no family.
                // Leaving the using block without Commit discards the transaction's changes.
                MessageUtils.ShowWarningClose(transactionName, "Выполнение прервано!", "В модели отсутствуют семейства:\n\nCYNENIA_ТКЗ_Отчёт_Заголовки\nCYNENIA_ТКЗ_Отчёт_Строка");
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// True at start and after recalculation; the limit and margin commands set it false.
        /// </summary>
        public bool IsSaveReport
        {
            get { return _isSaveReport; }
            set { _isSaveReport = value; RaisePropertyChanged("IsSaveReport"); }
        }

        /// <summary>
        /// Places one instance of the given symbol at lp in the active view.
        /// </summary>
        FamilyInstance CreateFamilyInstances(FamilySymbol familySymbol, Document doc, XYZ lp)
        {
            // A family type must be active before instances of it can be placed; Regenerate
            // applies the activation.
            if (familySymbol != null && !familySymbol.IsActive)
            {
                familySymbol.Activate();
                doc.Regenerate();
            }

            // Drafting views take a view-based placement; other views use the view's level and a
            // non-structural instance.
            if (doc.ActiveView.ViewType == ViewType.DraftingView)
            {
                return doc.Create?.NewFamilyInstance(lp, familySymbol, doc.ActiveView);
            }
            else
            {
                return doc.Create?.NewFamilyInstance(lp, familySymbol, doc.ActiveView.GenLevel, StructuralType.NonStructural);
            }
        }

        private void DeleteReport()
        {
            // Collects report group types that carry the "CYNENIA_ТКЗ_" prefix and have no placed
            // groups left. The group created just before keeps its own type.
            var unusedReportTypeIds = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_IOSDetailGroups)
                .OfType<GroupType>()
                .Where(g => g.Name.Contains("CYNENIA_ТКЗ_") && g.Groups.IsEmpty)
                .Select(g => g.Id)
                .ToList();
            _doc.Delete(unusedReportTypeIds);
        }

        #endregion

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged("Title"); }
        }

    }
}
