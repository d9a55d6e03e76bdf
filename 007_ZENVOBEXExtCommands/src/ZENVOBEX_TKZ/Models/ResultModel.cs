/*
 * Holds one result row for a Revit element. Circuit identification, device data and computed
 * figures are kept as preformatted strings, beside numeric limit and trigger values.
 */
using Autodesk.Revit.DB;
using GalaSoft.MvvmLight;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

public class ResultModel : ViewModelBase
{
    private string _checkKZ;
    private double _currentTrigger;
    private double _reserveTrigger;
    private double _upperLimit;

    /// <summary>
    /// Stores the element reference as given, so the row points at the same Revit Element object.
    /// </summary>
    public Element Element { get; set; }
    public string CircuitNumber { get; set; }
    public string CircuitName { get; set; }
    public string DeviceType { get; set; }
    public string DeviceCharacteristic { get; set; }
    public string YZO { get; set; }
    public string I3 { get; set; }
    public string I1 { get; set; }
    public string Multiplicity { get; set; }
    public string CurrentYZO { get; set; }
    public string CheckYZO { get; set; }

    /// <summary>
    /// CheckKZ and the three doubles below are the only members that notify bindings. A string
    /// field set after the row is bound does not refresh on screen until the row is bound again.
    /// </summary>
    public string CheckKZ
    {
        get => _checkKZ;
        set
        {
            _checkKZ = value;
            RaisePropertyChanged();
        }
    }

    public string CurrentNominal { get; set; }
    public string VoltageLosses { get; set; }

    /// <summary>
    /// UpperLimit, ReserveTrigger and CurrentTrigger are numbers rather than text, so a view can
    /// format or compare them directly.
    /// </summary>
    public double UpperLimit
    {
        get => _upperLimit;
        set
        {
            _upperLimit = value;
            RaisePropertyChanged();
        }
    }

    public double ReserveTrigger
    {
        get => _reserveTrigger;
        set
        {
            _reserveTrigger = value;
            RaisePropertyChanged();
        }
    }

    public double CurrentTrigger
    {
        get => _currentTrigger;
        set
        {
            _currentTrigger = value;
            RaisePropertyChanged();
        }
    }

    public string I2 { get; set; }
    public string Iyd { get; set; }
}
