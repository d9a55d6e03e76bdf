/*
 * View model for a window that creates a named horizontal reference plane at a typed height.
 * Changing the height text, the below-zero flag or the IsChecked flag rebuilds the display name
 * through UpdateReferencePlaneName. The command runs CreateReferencePlane through _revitTask. That
 * method converts the height from metres to internal units, skips creation when a plane of the
 * same name already exists, and otherwise creates, names and pins the plane in one transaction.
 * Status text is shown through a fade-in/fade-out animation driven by MessageOpacity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static GalaSoft.MvvmLight.Messaging.Messenger;
using Document = Autodesk.Revit.DB.Document;

namespace BIMTools.ExtCommands.BTS_CreateReferencePlane.ViewModels
{
    public class CreateReferencePlaneViewModel : ViewModelBase
    {
        /// <summary>
        /// Reset to true at the start of each CreateReferencePlane call, and set false only when a
        /// duplicate name is found.
        /// </summary>
        public bool IsUniq { get; set; } = true;
        private const string Prefix = "Опорная плоскость : отм.";
        private readonly RevitTask.RevitTask _revitTask;
        private readonly Document _doc;
        private string _referencePlaneName;
        private bool _isChecked;
        private string _fullReferencePlaneName;
        private bool _isBelowZero;
        private string _message;
        private double _messageOpacity;
        private bool _isMessageVisible;

        public CreateReferencePlaneViewModel(Document doc, string Caption)
        {
            _doc = doc;
            Title = "Создать опорную плоскость";
            _revitTask = new RevitTask.RevitTask();
            MessageOpacity = 0;
            IsMessageVisible = false;

            ReferencePlaneHeigh = "1.000";
            UpdateReferencePlaneName();
        }

        public string Title { get; set; }

        public bool IsBelowZero
        {
            get => _isBelowZero;
            set
            {
                _isBelowZero = value;
                RaisePropertyChanged(nameof(IsBelowZero));
                UpdateReferencePlaneName();
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
                UpdateReferencePlaneName();
            }
        }

        /// <summary>
        /// Builds both names from the sign, the height rounded to three decimals and a suffix. For
        /// example, height "1,5" with IsBelowZero false and IsChecked false gives
        /// ReferencePlaneName "отм.+1.500 Н". Unparsable text yields "0.000".
        /// </summary>
        public void UpdateReferencePlaneName()
        {
            if (IsChecked)
            {
                _suffix = "В";
            }
            else
            {
                _suffix = "Н";
            }

            if (IsBelowZero)
            {
                _sign = "-";
            }
            else
            {
                _sign = "+";
            }

            string formattedValue = "0.000";

            // Replacing commas with dots before an invariant-culture parse accepts both "1,5" and
            // "1.5".
            if (double.TryParse(ReferencePlaneHeigh.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            {
                formattedValue = result.ToString("F3", CultureInfo.InvariantCulture);
            }
            else
            {
                formattedValue = "0.000";
            }

            FullReferencePlaneName = $"{Prefix}{_sign}{formattedValue} {_suffix}";
            ReferencePlaneName = $"отм.{_sign}{formattedValue} {_suffix}";
        }

        private string _referencePlaneHeigh = "0.000";

        public string ReferencePlaneHeigh
        {
            get => _referencePlaneHeigh;
            set
            {
                _referencePlaneHeigh = value;
                RaisePropertyChanged(nameof(ReferencePlaneHeigh));
                UpdateReferencePlaneName();
            }
        }

        public string ReferencePlaneName
        {
            get => _referencePlaneName;
            set
            {
                _referencePlaneName = value;
                RaisePropertyChanged(nameof(ReferencePlaneName));
            }
        }

        public string FullReferencePlaneName
        {
            get => _fullReferencePlaneName;
            set
            {
                _fullReferencePlaneName = value;
                RaisePropertyChanged(nameof(FullReferencePlaneName));
            }
        }


        private string _sign = "+";
        string _suffix = "В";

        /// <summary>
        /// A new RelayCommand is returned on every read of the property; each one calls the same
        /// Execute.
        /// </summary>
        public ICommand SelectNewElementsCommand => new RelayCommand(Execute);

        /// <summary>
        /// async void lets the relay command await the Revit call; an exception caught here is
        /// shown as a message instead of being returned to the command caller.
        /// </summary>
        private async void Execute()
        {
            try
            {
                // The creation work is queued through _revitTask and awaited, so any exception
                // from it lands in the catch below.
                await _revitTask.Run(app =>
                {
                    CreateReferencePlane(_doc, ReferencePlaneHeigh, IsChecked, ReferencePlaneName, _sign);
                });
            }
            catch (Exception ex)
            {
                _ = ShowMessageAsync(ex.Message);
            }
        }

        /// <summary>
        /// The input is re-parsed here rather than taken from the formatted name. The sign is
        /// passed separately, so the height text is treated as a magnitude.
        /// </summary>
        public void CreateReferencePlane(Document doc, string input, bool reversReferencePlane, string namePlane, string sign)
        {
            double value = 0;
            // The height is read in metres and turned into millimetres before conversion. For
            // example, "1.5" becomes 1500 mm, which is about 4.921 internal units (feet).
            // Unparsable input leaves the value at 0.
            if (double.TryParse(input?.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
            {
                value = result * 1000;
            }

            double cleanValue = UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters);

            XYZ origin = new XYZ(0, 0, 0);
            XYZ end = new XYZ(0, 0, 0);

            // Both points share the same Z, so the plane is horizontal at that elevation, mirrored
            // below zero when the sign is "-".
            if (sign == "-")
            {
                origin = new XYZ(0, 1, -cleanValue);
                end = new XYZ(0, 0, -cleanValue);
            }
            else
            {
                origin = new XYZ(0, 1, cleanValue);
                end = new XYZ(0, 0, cleanValue);
            }

            // The two points differ only in Y and the cut vector is along X, so the plane spans X
            // and Y at height Z in the active view.
            XYZ direction = new XYZ(1, 0, 0);

            var coollection = new FilteredElementCollector(doc).OfClass(typeof(ReferencePlane))
                .Select(r => r.Name).ToList();

            // Duplicate detection is an exact string comparison against the names of all reference
            // planes in the document. A match shows a message and skips the transaction entirely.
            IsUniq = true;

            foreach (var element in coollection)
            {
                if (namePlane == element)
                {
                    ShowMessageAsync("Опорная плоскость с таким именем уже существует!");
                    IsUniq = false;
                    break;
                }
            }

            if (IsUniq == true)
            {
                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start(Title);

                    ReferencePlane refPlane;

                    // IsChecked swaps which point is passed first, reversing the plane's
                    // orientation while keeping its position.
                    if (reversReferencePlane)
                    {
                        refPlane = doc.Create.NewReferencePlane(end, origin, direction, doc.ActiveView);
                    }
                    else
                    {
                        refPlane = doc.Create.NewReferencePlane(origin, end, direction, doc.ActiveView);
                    }
                    refPlane.Name = namePlane;
                    refPlane.Pinned = true;

                    trans.Commit();
                }

                ShowMessageAsync("Опорная плоскость: " + namePlane + " создана.");
            }

        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public double MessageOpacity
        {
            get => _messageOpacity;
            set
            {
                _messageOpacity = value;
                RaisePropertyChanged(nameof(MessageOpacity));
            }
        }

        public bool IsMessageVisible
        {
            get => _isMessageVisible;
            set
            {
                _isMessageVisible = value;
                RaisePropertyChanged(nameof(IsMessageVisible));
            }
        }

        /// <summary>
        /// Fades the message in and out in 0.1 opacity steps every 25 ms, with a 500 ms hold
        /// between them. The message is hidden again at the end, and callers do not await it.
        /// </summary>
        public async Task ShowMessageAsync(string message)
        {
            Message = message;
            IsMessageVisible = true;
            for (double i = 0; i <= 1; i += 0.1)
            {
                MessageOpacity = i;
                await Task.Delay(25);
            }

            await Task.Delay(500);

            for (double i = 1; i >= 0; i -= 0.1)
            {
                MessageOpacity = i;
                await Task.Delay(25);
            }
            IsMessageVisible = false;
        }
    }
}
