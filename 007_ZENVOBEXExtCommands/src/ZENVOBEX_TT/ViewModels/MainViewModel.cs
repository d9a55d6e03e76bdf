/*
 * Runs current transformer checks on a Revit model and writes them into the drawing. From the
 * inputs I1, I2, Сurrent1, Сurrent2, CurrentMinLine and Zcontacts, CalculationTT derives secondary
 * currents, loads and pass or fail texts. It writes them through property wrappers that raise
 * change notifications, and it also reads power, cross-section and wire length parameters from the
 * TT and Counter elements. The Write command closes the window and calls WriteResult, which
 * rebuilds the texts from the same numbers, places a table annotation at a picked point inside one
 * transaction, fills its columns and can add a load note. The elements and UIDocument sit in
 * static fields set by the constructor, and CalculationTT must run before WriteResult because
 * WriteResult reads _CheckZ.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZENVOBEX.ExtCommands.ZENVOBEX_TT.Abstractions;
using ZENVOBEX.ExtCommands.ZENVOBEX_TT.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TT.ViewModels
{
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class MainViewModel: ViewModelBase
    {
        #region Properties
        public string Title { get; internal set; }
        /// <summary>
        /// Static, so every instance shares the element set and document of the most recently
        /// constructed view model; CalculationTT and WriteResult both read them from here.
        /// </summary>
        public static TTModel _tTModel;
        private static UIDocument _uiDoc;


        public MainViewModel(UIDocument UIDoc, TTModel tTModel)
        {
            _tTModel = tTModel;
            _uiDoc = UIDoc;
            CurrentMin = 0.01;
            // Zcontacts is added as the contact term of Znagruzka in CalculationTT and is printed
            // in the load note.
            Zcontacts = 0.015;
            _CurrentTT20 = 0;
            IsCalculatedValue = false;
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Each read of these expression-bodied command properties creates a new RelayCommand; this
        /// one recomputes every derived value and check from the current inputs.
        /// </summary>
        public ICommand CalculationСurrentCommand => new RelayCommand(() =>
        {
            try
            {
                CalculationTT();
            }
            catch (Exception)
            {

                throw;
            }
        });

        /// <summary>
        /// Closes the window through IClosable without writing anything to the model.
        /// </summary>
        public ICommand Cancel => new RelayCommand<IClosable>(w =>
        {
            try
            {
                w.Close();
            }
            catch (Exception)
            {

                throw;
            }
        });

        /// <summary>
        /// The window is closed before WriteResult runs, so its point picks happen after the window
        /// is gone; the Result returned by WriteResult is discarded.
        /// </summary>
        public ICommand Write => new RelayCommand<IClosable>(w =>
        {
            try
            {
                w.Close();
                WriteResult();
            }
            catch (Exception)
            {

                throw;
            }
        });

        private readonly Command _Command = new Command();
        /// <summary>
        /// The underscored properties hold the values, and the same names without the underscore
        /// wrap them and raise PropertyChanged; CalculationTT writes through the wrappers, while
        /// WriteResult reads the underscored values directly.
        /// </summary>
        public string _Check40 { get; set; }

        public string _Check5 { get; set; }
        public string _CheckMin { get; set; }
        public string _CheckNorm { get; set; }
        public string _CheckPeregruzka { get; set; }
        public string _CheckZ { get; set; }

        public double _Current40 { get; set; }
        public double _Current5 { get; set; }
        public double _CurrentMax2 { get; set; }
        public double _CurrentMin2 { get; set; }


        public double _CurrentMinLine { get; set; }

//Переменные
        public double _CurrentTT20 { get; set; }

        public double _TTPower { get; set; }
        public double _TTZ { get; set; }
        public double _ZCounter { get; set; }

        public double _Znagruzka { get; set; }

        public double _ZProvodov { get; set; }
        public double CurrentMin { get; set; }
        public double I1 { get; set; }
        public double I2 { get; set; }
        /// <summary>
        /// Lenght only appears in the load note text; the wire resistance itself is computed from
        /// the Counter element's length parameter.
        /// </summary>
        public double Lenght { get; set; }
        public double Zcontacts { get; set; }

        /// <summary>
        /// Сurrent1 and Сurrent2 begin with a Cyrillic letter, so code and bindings must use that
        /// spelling. Сurrent1 is compared with I1 for the rated current check, and Сurrent2 is
        /// tested against 1.2×I1 and, divided by the ratio, against 40% of I2.
        /// </summary>
        public double Сurrent1 { get; set; }

        public double Сurrent2 { get; set; }

        public string Check40
        {
            get => _Check40;
            set
            {
                _Check40 = value;
                RaisePropertyChanged("Check40");
            }
        }
        public string Check5
        {
            get => _Check5;
            set
            {
                _Check5 = value;
                RaisePropertyChanged("Check5");
            }
        }
        public string CheckMin
        {
            get => _CheckMin;
            set
            {
                _CheckMin = value;
                RaisePropertyChanged("CheckMin");
            }
        }
        public string CheckNorm
        {
            get => _CheckNorm;
            set
            {
                _CheckNorm = value;
                RaisePropertyChanged("CheckNorm");
            }
        }
        public string CheckPeregruzka
        {
            get => _CheckPeregruzka;
            set
            {
                _CheckPeregruzka = value;
                RaisePropertyChanged("CheckPeregruzka");
            }
        }
        public string CheckZ
        {
            get => _CheckZ;
            set
            {
                _CheckZ = value;
                RaisePropertyChanged("CheckZ");
            }
        }
        public double Current40
        {
            get => _Current40;
            set
            {
                _Current40 = value;
                RaisePropertyChanged("Current40");
            }
        }
        public double Current5
        {
            get => _Current5;
            set
            {
                _Current5 = value;
                RaisePropertyChanged("Current5");
            }
        }


        public double CurrentMax2
        {
            get => _CurrentMax2;
            set
            {
                _CurrentMax2 = value;
                RaisePropertyChanged("CurrentMax2");
            }
        }
        public double CurrentMin2
        {
            get => _CurrentMin2;
            set
            {
                _CurrentMin2 = value;
                RaisePropertyChanged("CurrentMin2");
            }
        }

        public double CurrentMinLine
        {
            get => _CurrentMinLine;
            set
            {
                _CurrentMinLine = value;
                RaisePropertyChanged("CurrentMinLine");
            }
        }

        public double CurrentTT20
        {
            get => _CurrentTT20;
            set
            {
                _CurrentTT20 = value;
                RaisePropertyChanged("CurrentTT20");
            }
        }

        /// <summary>
        /// Set false by the constructor and true at the end of every CalculationTT run, even when
        /// some checks were not performed.
        /// </summary>
        private bool _isCalculatedValue;

        public bool IsCalculatedValue
        {
            get => _isCalculatedValue;
            set
            {
                _isCalculatedValue = value;
                RaisePropertyChanged("IsCalculatedValue");
            }
        }

        public double Ptt { get; set; }

        public double TTPower
        {
            get => _TTPower;
            set
            {
                _TTPower = value;
                RaisePropertyChanged("TTPower");
            }
        }
        public double TTZ
        {
            get => _TTZ;
            set
            {
                _TTZ = value;
                RaisePropertyChanged("TTZ");
            }
        }
        public double ZCounter
        {
            get => _ZCounter;
            set
            {
                _ZCounter = value;
                RaisePropertyChanged("ZCounter");
            }
        }
        public double Znagruzka
        {
            get => _Znagruzka;
            set
            {
                _Znagruzka = value;
                RaisePropertyChanged("Znagruzka");
            }
        }
        public double ZProvodov
        {
            get => _ZProvodov;
            set
            {
                _ZProvodov = value;
                RaisePropertyChanged("ZProvodov");
            }
        }

        #endregion Methods

        /// <summary>
        /// Выводит расчеты для проверки коэффициента трансформации на проекте.
        /// </summary>
        public Result WriteResult()
        {
            try
            {
                Document document = _uiDoc.Document;
                string toDOC1 = string.Empty;
                string toDOC2 = string.Empty;
                string toDOC3 = string.Empty;
                string toDOC4 = string.Empty;
                string toDOC5 = "Не производится";
                string toDOC6 = string.Empty;
                string toDOC7 = "Не производится";
                string toDOC8 = "Не производится";
                string toDOC9 = string.Empty;
                // A missing parameter makes LookupParameter return null and AsString throw, which
                // the outer catch reports as Failed.
                toDOC1 = _tTModel.TT.LookupParameter("Принадлежность щиту").AsString();
                toDOC1 = toDOC1 + "\n" + _tTModel.TT.LookupParameter("ADSK_Обозначение").AsString();
                toDOC1 = toDOC1 + " " + _tTModel.TT.LookupParameter("ADSK_Марка").AsString();                
                toDOC2 = Сurrent2.ToString();
                toDOC3 = _CurrentMinLine.ToString();
                // kt is the ratio I1/I2, e.g. 100/5 gives 20 and the text 100/5=20.
                double kt = I1 / I2;
                toDOC4 = $"{I1}/{I2}={kt}";
                if (_CurrentMax2 > 0)
                {
                    try
                    {
                        // The three values are sorted ascending and printed largest first, e.g.
                        // Сurrent2 = 80, kt = 20 gives 4, with Current40 = 2 and I2 = 5, producing
                        // 80/20=4А; 5>4>2.
                        var list = new List<double>() { Math.Round(_CurrentMax2, 3), Math.Round(_Current40, 3), I2 };
                        list.Sort();
                        toDOC5 = $"{toDOC2}/{kt}={Math.Round(_CurrentMax2, 3)}А; {list[2]}>{list[1]}>{list[0]}";
                    }
                    catch
                    {

                    }


                }
                // A minimum secondary current of exactly 0.1 matches neither branch, so column 6
                // stays empty.
                if (_CurrentMin2 > 0.1)
                {
                    toDOC6 = $"{Math.Round(_CurrentMinLine, 3)}/{kt}={Math.Round(_CurrentMin2, 3)}А; {Math.Round(_CurrentMin2, 3)}>0.1";
                }
                else if (_CurrentMin2 < 0.1)
                {
                    toDOC6 = $"{Math.Round(_CurrentMinLine, 3)}/{kt}={Math.Round(_CurrentMin2, 3)}А; {Math.Round(_CurrentMin2, 3)}<0.1";
                }
                // Column 7 compares 1.2×I1 with Сurrent2, e.g. I1 = 100 gives 120А > 80А, and then
                // repeats the column 6 text on a new line.
                if (Сurrent2 > 0)
                {
                    if (_CurrentTT20 >= Сurrent2)
                    {
                        toDOC7 = $"{I1}x1,2={Math.Round(_CurrentTT20, 3)}А > {Math.Round(Сurrent2, 3)}А";

                    }
                    else if (_CurrentTT20 < Сurrent2)
                    {
                        toDOC7 = $"{I1}x1,2={Math.Round(_CurrentTT20, 3)}А < {Math.Round(Сurrent2, 3)}А";
                    }

                    toDOC7 = toDOC7 + "\n" + toDOC6;
                }
                // Equal currents fall to the else branch and print the failing text.
                if (I1 > Сurrent1)
                {
                    toDOC9 = $"{I1} > {Сurrent1}\nВыполняется";

                }
                else
                {
                    toDOC9 = $"{Сurrent1} > {I1}\nНе выполняется";
                }

                // The list order fixes the column order: index i fills the parameter Столбец i+1,
                // so columns 1 to 8 are expected on the family.
                var paramsValue = new List<string>() { toDOC1, toDOC2, toDOC3, toDOC4, toDOC5, toDOC6, toDOC7, toDOC9 };
                // Finds the table family type by exact name among generic annotation types; if it
                // is not loaded the user is warned and the method returns Cancelled before any
                // transaction starts.
                var _table = new FilteredElementCollector(document).
                    WhereElementIsElementType().
                    OfCategory(BuiltInCategory.OST_GenericAnnotation).
                    Where(e => e.Name.Equals("CYNENIA_Таблица_Проверка коэффициентов трансформации")).
                    FirstOrDefault();
                if (_table == null)
                {
                    var taskDialog1 = new TaskDialog(Command.Caption)
                    {
                        MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                        MainInstruction = "Загрузите в модель семейство CYNENIA_Таблица_Проверка коэффициентов трансформации"
                    };
                    taskDialog1.Show();
                    return Result.Cancelled;
                }
                var headerSybmol = _table as FamilySymbol;
                using (Transaction t = new(document, "Вывод проверки ТТ"))
                {
                    t.Start();
                    // The point is picked inside an open transaction; cancelling the pick throws,
                    // the outer catch returns Cancelled and the transaction is disposed without
                    // commit.
                    var point = _uiDoc.Selection.PickPoint("Выберите точку вставки расчета");
                    FamilyInstance headerInstance = document.Create.NewFamilyInstance(point, headerSybmol, document.ActiveView);
                    document.Regenerate();
                    for (int i = 0; i < paramsValue.Count; i++)
                    {
                        // A missing column parameter leaves p null so Set throws; the empty catch
                        // skips that column and the loop goes on with the rest.
                        try
                        {
                            var paramname = "Столбец ";
                            paramname += (i + 1).ToString();
                            var p = headerInstance.LookupParameter(paramname);
                            p.Set(paramsValue[i]);
                        }
                        catch
                        {

                        }
                    }
                    // Ids are stored in the fixed order TT, Norm, Max, Counter, joined by "; ",
                    // with "0" for a null element. If the family lacks this parameter, Set throws
                    // and the outer catch returns Failed with the transaction uncommitted.
                    var paramIdTables = headerInstance.LookupParameter("Id расчётных аппаратов");
                    var idValue = new List<string>();
                    if (_tTModel.TT == null)
                        idValue.Add("0");
                    else
                        idValue.Add(_tTModel.TT.Id.ToString());
                    if (_tTModel.Norm == null)
                        idValue.Add("0");
                    else
                        idValue.Add(_tTModel.Norm.Id.ToString());
                    if (_tTModel.Max == null)
                        idValue.Add("0");
                    else
                        idValue.Add(_tTModel.Max.Id.ToString());
                    if (_tTModel.Counter == null)
                        idValue.Add("0");
                    else
                        idValue.Add(_tTModel.Counter.Id.ToString());
                    paramIdTables.Set(String.Join("; ", idValue));
                    document.Regenerate();
                    // _CheckZ is null until CalculationTT has run, so calling WriteResult first
                    // throws here and ends as Failed. When the load check was performed, the user
                    // chooses whether to add the note; Cancel and the second link only commit the
                    // table.
                    if (!_CheckZ.Equals("Не производится"))
                    {
                        TaskDialogResult tResult = TaskDialogResult.None;
                        TaskDialog taskDialog = new(Command.Caption)
                        {
                            MainInstruction = Command.Caption,
                            MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                            CommonButtons = TaskDialogCommonButtons.Cancel
                        };
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Вывести проверку вторичной нагрузки ТТ");
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Не выводить результат проверки вторичной нагрузки ТТ");
                        tResult = taskDialog.Show();
                        if (tResult == TaskDialogResult.CommandLink1)
                        {
                            
                            // Falls back to 2.5 when the cross-section parameter is missing, as
                            // CalculationTT does, so the note shows the divisor used for
                            // _ZProvodov.
                            double S = 0;
                            try
                            {
                                S = _tTModel.TT.LookupParameter("Сечение проводника").AsDouble();
                            }
                            catch
                            {
                                S = 2.5;
                            }
                            var zNote = $"В соответствии с п.6.4.1, п.6.4.2 ГОСТ 7746-2015 и п.6.7 РМ-2559, проводится проверка расчётной вторичной нагрузки трансформатора тока:" +
                                $"\nZнагр.ном. ⩾ Zнагр ⩾ Zmin,\n" +
                                $"где Zнагр.ном. - номинальное сопротивления сети для ТТ;\n" +
                                $"    Zнагр - расчётная вторичная нагрузка ТТ;\n" +
                                $"    Zmin - минимальный предел вторичной нагрузки ТТ\n" +
                                $"Расчётная вторичная нагрузка равна:\n" +
                                $"Zнагр = Rприб. +  Rпров. + Rконт. = {_ZCounter} + {_ZProvodov} + {Zcontacts} = {_Znagruzka} Ом,\n" +
                                $"где Rприб.= {_ZCounter} Ом - сопротивление подключенных приборов вторичной обмотке ТТ;\n" +
                                $"    Rпров. = L/(YxS) = {Lenght}/(57x{S}) = {_ZProvodov} Ом - сопротивление проводов от ТТ до счётчика;\n" +
                                $"    Rконт. = {Zcontacts} Ом - сопротивление контактных соединений.\n";
                            // The three values are sorted ascending and the load passes only when
                            // Zнагр. lands in the middle, e.g. Zнагр.ном. = 0.4, Zmin. = 0.1 and
                            // Zнагр. = 0.1652 print as 0.4 ⩾ 0.1652 ⩾ 0.1 and pass.
                            var criterion = new Dictionary<string, double>()
                            {
                                {"Zнагр.ном.", _TTZ },
                                {"Zнагр.", _Znagruzka },
                                {"Zmin.", _TTZ*0.25 }
                            };
                            var criterionSort = criterion.ToList();
                            criterionSort.Sort((x, y) => x.Value.CompareTo(y.Value));
                            zNote += $"{criterionSort[2].Key} ⩾ {criterionSort[1].Key} ⩾ {criterionSort[0].Key};\n{criterionSort[2].Value} ⩾ {criterionSort[1].Value} ⩾ {criterionSort[0].Value}\n";
                            if (criterionSort[1].Key.Equals("Zнагр."))
                            {
                                zNote += "Вывод: Измерительные ТТ работают в заданном классе точности";
                            }
                            else
                            {
                                zNote += "Вывод: Измерительные ТТ не работают в заданном классе точности";
                            }
                            // Cancelling this second pick throws before Commit, so the table
                            // placed above is discarded too.
                            var insetPoint = _uiDoc.Selection.PickPoint("Выберите точку вставки");
                            TextNote textNote = Miratia.Common.MainService.InsertTextNote(document, insetPoint, zNote, 2.5);
                        }
                        else if (tResult == TaskDialogResult.CommandLink2)
                        {
                        }
                    }
                    // Commits the table, its parameters and any note as one undo step.
                    t.Commit();
                }

            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                TaskDialog.Show(Command.Caption, ex.Message);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Recomputes every derived value and check text from the inputs. Most checks report Не
        /// производится when an input they need is zero. In several checks an exact tie matches no
        /// branch, and the text keeps its previous value. The examples below use I1 = 100, I2 = 5,
        /// Сurrent2 = 80, Сurrent1 = 90 and CurrentMinLine = 10.
        /// </summary>
        public void CalculationTT()
        {
            // 100×1.2 = 120; the overload check below passes when this exceeds Сurrent2 (80).
            CurrentTT20 = Math.Round(I1 * 1.2, 2);
            Current40 = Math.Round(I2 * 0.4, 2);
            // double.Equals treats NaN as equal to NaN, so this test catches a NaN result where ==
            // would not.
            if (Current40.Equals(double.NaN))
            {
                Current40 = 0;
            }
            // The secondary current at Сurrent2 is 80/(100/5) = 4. Zero inputs are not guarded
            // here, and the checks below report Не производится for them instead.
            CurrentMax2 = Math.Round(Сurrent2 / (I1 / I2), 2);
            if (Сurrent2 == 0 || I1 == 0)
            {
                CheckPeregruzka = "Не производится";
            }
            else if (CurrentTT20 > Сurrent2)
            {
                CheckPeregruzka = "Выполняется";
            }
            else if (CurrentTT20 < Сurrent2)
            {
                CheckPeregruzka = "Не выполняется";
            }


            // Passes when that secondary current reaches 40% of I2, here 4 ≥ 2.
            if (I2 == 0 || I1 == 0 || Сurrent2 == 0)
            {
                Check40 = "Не производится";
            }
            else if (CurrentMax2 >= Current40)
            {
                Check40 = "Выполняется";
            }
            else if (CurrentMax2 < Current40)
            {
                Check40 = "Не выполняется";
            }

            // Passes when Сurrent1 does not exceed I1, here 90 ≤ 100.
            if (Сurrent1 == 0 || I1 == 0)
            {
                CheckNorm = "Не производится";
            }
            else if (Сurrent1 <= I1)
            {
                CheckNorm = "Выполняется";
            }
            else if (Сurrent1 > I1)
            {
                CheckNorm = "Не выполняется";
            }

            // 10/(100/5) = 0.5, which passes the 0.1 check below; a NaN result, e.g. from all-zero
            // inputs, is shown as 0.
            CurrentMin2 = Math.Round(CurrentMinLine / (I1 / I2), 2);
            if (CurrentMin2.Equals(double.NaN))
            {
                CurrentMin2 = 0;
            }
            // 5% of I2, 0.25 for I2 = 5; Check5 then compares CurrentMinLine (10) with it.
            Current5 = Math.Round(I2 * 5 / 100, 2);
            if (Current5.Equals(double.NaN))
            {
                Current5 = 0;
            }
            if (CurrentMinLine == 0 || I1 == 0 || I2 == 0)
            {
                CheckMin = "Не производится";
            }
            else if (CurrentMin2 > 0.1)
            {
                CheckMin = "Выполняется";
            }
            else if (CurrentMin2 < 0.1)
            {
                CheckMin = "Не выполняется";
            }

            if (I2 == 0 || I1 == 0 || CurrentMinLine == 0)
            {
                Check5 = "Не производится";
            }
            else if (CurrentMinLine > Current5)
            {
                Check5 = "Выполняется";
            }
            else if (CurrentMinLine < Current5)
            {
                Check5 = "Не выполняется";
            }

            try
            {
                // The null-forgiving operator adds no runtime check. A null TT or Counter, or any
                // missing parameter other than the cross-section, throws into the catch below.
                // That catch sets CheckZ to Не производится, while values already assigned stay as
                // they are.
                Element tt = _tTModel.TT!;
                TTPower = Math.Round(tt.LookupParameter("Полная мощность").AsDouble(), 2);
                // Rated load from the TT's power over I2 squared, e.g. 10/25 = 0.4. With I2 = 0
                // the result is infinite and is reset to 0, so the check reports Не производится.
                TTZ = TTPower / (I2 * I2);
                if (Double.IsInfinity(TTZ))
                {
                    TTZ = 0;
                }

                double S = 0;
                try
                {
                    S = tt.LookupParameter("Сечение проводника").AsDouble();
                }
                catch
                {
                    S = 2.5;
                }
                // Wire resistance from the counter's conductor length, e.g. 10/(57×2.5) ≈ 0.0702,
                // rounded to four places.
                ZProvodov = Math.Round((_tTModel.Counter.LookupParameter("Длина проводника").AsDouble() / (57 * S)), 4);
                double _cPower = _tTModel.Counter.LookupParameter("Полная мощность").AsDouble();
                // Counter power over I2 squared, e.g. 2/25 = 0.08, so Znagruzka = 0.08 + 0.0702 +
                // 0.015 = 0.1652, which lies between 0.1 and 0.4 and passes.
                ZCounter = Math.Round((_cPower / (I2 * I2)),4);
                if (Double.IsInfinity(ZCounter))
                {
                    ZCounter = 0;
                }
                Znagruzka = ZCounter + ZProvodov + Zcontacts;
                
                if (TTZ == 0 || Znagruzka == 0)
                {
                    CheckZ = "Не производится";
                }
                // The load must lie between a quarter of the rated load and the rated load, as in
                // the note that WriteResult prints.
                else if (TTZ > Znagruzka && Znagruzka >= TTZ * 0.25)
                {
                    CheckZ = "Выполняется";
                }
                else if (TTZ < Znagruzka || Znagruzka < TTZ * 0.25)
                {
                    CheckZ = "Не выполняется";
                }
            }
            catch
            {
                CheckZ = "Не производится";
            }
            IsCalculatedValue = true;

        }
    }
}
