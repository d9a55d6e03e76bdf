/*
 * Holds the state of a reset dialog: three fixed lists of values written with comma decimals, the
 * string currently chosen from each, and seven on/off flags. Three of the flags also pick a text
 * brush for their row. A select-all flag pushes its value into all seven flags through
 * CheckedSelectAll. The flag and brush setters other than IsSelectAll raise OnPropertyChanged so
 * bound controls refresh.
 */
using BIMTools.Mvvm;
using System.Windows.Media;

namespace BIMTools.ExtCommands.BTS_ResetScheme
{
    public class BTS_ResetSchemeVm : BaseVm
    {
        #region ArrBreakingCapacity
        private bool _isBreakingCapacity;
        /// <summary>
        /// Entries are strings with a comma as the decimal separator, so "4,5" stands for 4.5 and
        /// is not parsed anywhere in this class.
        /// </summary>
        public string[] ArrBreakingCapacity { get; set; } =
            ["4,5", "6", "10", "15", "18", "20", "25", "35", "36", "42", "45", "50", "55", "70", "80", "100"];
        /// <summary>
        /// The default is the first entry of the list above.
        /// </summary>
        public string StrBreakingCapacity { get; set; } = "4,5";
        #endregion  

        #region ArrCableSection
        private bool _isCableSection;
        public string[] ArrCableSection { get; set; } =
            ["1,5", "2,5", "4", "6", "10", "16", "25", "35", "50", "70", "95", "120", "150", "185", "240"];
        public string StrCableSection { get; set; } = "1,5";
        #endregion  

        #region ArrNominalValue
        private bool _isCableSectionMoreThanNecessary;
        private bool _isNameOfElectricConsumer;
        private bool _isNominalValue;
        private bool _isNominalValueMoreIp;
        private bool _isNumberOfElectricConsumers;
        private bool _isSelectAll;
        public string[] ArrNominalValue { get; set; } =
            ["6", "10", "16", "20", "25", "32", "40", "50", "63", "80", "100", "125", "160", "200", "250"];
        /// <summary>
        /// Unlike the other two lists, the default "10" is the second entry, not the first.
        /// </summary>
        public string StrNominalValue { get; set; } = "10";


        /// <summary>
        /// The backing field is set before the call because CheckedSelectAll reads IsSelectAll, so
        /// every flag starts true and all three brushes start Black.
        /// </summary>
        public BTS_ResetSchemeVm()
        {
            _isSelectAll = true;
            CheckedSelectAll();
        }


        /// <summary>
        /// These stay null until the matching flag setter first runs, which the constructor's call
        /// to CheckedSelectAll ensures.
        /// </summary>
        private Brush _foregroundNominalValue;
        private Brush _foregroundCableSection;
        private Brush _foregroundBreakingCapacity;


        public Brush ForegroundBreakingCapacity
        {
            get => _foregroundBreakingCapacity;
            set
            {
                _foregroundBreakingCapacity = value;
                OnPropertyChanged(nameof(ForegroundBreakingCapacity));
            }
        }

        public Brush ForegroundCableSection
        {
            get => _foregroundCableSection;
            set
            {
                _foregroundCableSection = value;
                OnPropertyChanged(nameof(ForegroundCableSection));
            }
        }

        public Brush ForegroundNominalValue
        {
            get => _foregroundNominalValue;
            set 
            {
                _foregroundNominalValue = value;
                OnPropertyChanged(nameof(ForegroundNominalValue));
            }
        }

        public bool IsBreakingCapacity
        {
            get => _isBreakingCapacity;
            set
            {
                // True gives Black and false gives SlateGray, so the row looks dimmed when off;
                // the brush is changed and announced before the flag is stored.
                ForegroundBreakingCapacity = value ? Brushes.Black : Brushes.SlateGray;
                _isBreakingCapacity = value; OnPropertyChanged(nameof(IsBreakingCapacity));
            }
        }

        public bool IsCableSection
        {
            get => _isCableSection;
            set
            {
                // Same Black/SlateGray rule as the breaking capacity flag, applied to the cable
                // section row.
                ForegroundCableSection = value ? Brushes.Black : Brushes.SlateGray;
                _isCableSection = value; OnPropertyChanged(nameof(IsCableSection));
            }
        }

        public bool IsCableSectionMoreThanNecessary
        {
            get => _isCableSectionMoreThanNecessary;
            set { _isCableSectionMoreThanNecessary = value; OnPropertyChanged(nameof(IsCableSectionMoreThanNecessary)); }
        }

        public bool IsNameOfElectricConsumer
        {
            get => _isNameOfElectricConsumer;
            set { _isNameOfElectricConsumer = value; OnPropertyChanged(nameof(IsNameOfElectricConsumer)); }
        }

        public bool IsNominalValue
        {
            get => _isNominalValue;
            set
            {
                // Same Black/SlateGray rule, applied to the nominal value row.
                ForegroundNominalValue = value ? Brushes.Black : Brushes.SlateGray;
                _isNominalValue = value; OnPropertyChanged(nameof(IsNominalValue));
            }
        }

        public bool IsNominalValueMoreIp
        {
            get => _isNominalValueMoreIp;
            set { _isNominalValueMoreIp = value; OnPropertyChanged(nameof(IsNominalValueMoreIp)); }
        }
        public bool IsNumberOfElectricConsumers
        {
            get => _isNumberOfElectricConsumers;
            set { _isNumberOfElectricConsumers = value; OnPropertyChanged(nameof(IsNumberOfElectricConsumers)); }
        }

        public bool IsSelectAll
        {
            get => _isSelectAll;
            // Assigning false clears all seven flags and dims all three rows; no change
            // notification is raised for IsSelectAll itself.
            set { _isSelectAll = value; CheckedSelectAll(); }
        }
        #endregion  

        /// <summary>
        /// A plain auto-property, so a change made after binding is not announced.
        /// </summary>
        public string Title { get; set; }


        /// <summary>
        /// Each assignment goes through a property setter, so brushes update and a notification
        /// fires per flag; turning one flag off later does not change IsSelectAll.
        /// </summary>
        public void CheckedSelectAll()
        {
            IsNominalValue = IsSelectAll;
            IsCableSection = IsSelectAll;
            IsBreakingCapacity = IsSelectAll;
            IsNameOfElectricConsumer = IsSelectAll;
            IsNominalValueMoreIp = IsSelectAll;
            IsCableSectionMoreThanNecessary = IsSelectAll;
            IsNumberOfElectricConsumers = IsSelectAll;
        }
    }
}
