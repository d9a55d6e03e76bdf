using System.Collections.Generic;
using Autodesk.Revit.DB;
using BIMTools.ExtCommands.BTS_Parameterization.Models;
using BIMTools.Library;
using GalaSoft.MvvmLight;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.ViewModels
{
    /// <summary>
    /// Выбор шагов параметризации и их настроек в окне.
    /// </summary>
    public class ParameterizationViewModel : ViewModelBase
    {
        private bool _isInfoAboutLamps;
        private bool _isLoadName;
        private bool _isNumberCircuits;
        private bool _isNumberCircuitsWithChar;
        private bool _isQuantity;

        public ParameterizationViewModel(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public bool IsLevelName { get; set; }
        public bool IsSpaceName { get; set; }
        public bool IsElevation { get; set; }
        public bool IsGrouping { get; set; }
        public bool IsCableInformation { get; set; }

        public bool IsNumberCircuits
        {
            get => _isNumberCircuits;
            set
            {
                _isNumberCircuits = value;
                RaisePropertyChanged(nameof(IsNumberCircuits));
            }
        }

        public bool IsGroupName { get; set; }
        public bool IsMarkSet { get; set; }

        public bool IsLoadName
        {
            get => _isLoadName;
            set
            {
                _isLoadName = value;
                RaisePropertyChanged(nameof(IsLoadName));
            }
        }

        public bool IsQuantity
        {
            get => _isQuantity;
            set
            {
                _isQuantity = value;
                RaisePropertyChanged(nameof(IsQuantity));
            }
        }

        public bool IsInfoAboutLamps
        {
            get => _isInfoAboutLamps;
            set
            {
                _isInfoAboutLamps = value;
                RaisePropertyChanged(nameof(IsInfoAboutLamps));
            }
        }

        public bool IsSpaceArea { get; set; }

        /// <summary>
        /// Те же подписи, с которыми сравнивают шаги «Номер цепи» и «Имя нагрузки».
        /// </summary>
        public List<string> Scopes { get; } =
            [Constants.ProcessElementsInDocument, Constants.ProcessElementsOnView, Constants.ProcessSelectedElements];

        public string SelectedScope { get; set; } = Constants.ProcessElementsInDocument;

        public bool IsMeters { get; set; }
        public bool IsLighting { get; set; }
        public bool IsLuminaireHeight { get; set; }

        public bool IsNumberCircuitsWithChar
        {
            get => _isNumberCircuitsWithChar;
            set
            {
                _isNumberCircuitsWithChar = value;
                RaisePropertyChanged(nameof(IsNumberCircuitsWithChar));
            }
        }

        public string TextChar { get; set; } = string.Empty;

        /// <summary>
        /// Отмеченные шаги в порядке окна.
        /// </summary>
        public List<IParameterizationCommand> CreateSteps(Document doc, List<Element> selectedElements, FamilyParameterData names)
        {
            var steps = new List<IParameterizationCommand>();
            if (IsLevelName) steps.Add(new LevelName(doc, names));
            if (IsSpaceName) steps.Add(new SpaceName(doc, names));
            if (IsElevation) steps.Add(new Elevation(doc, names));
            if (IsGrouping) steps.Add(new Grouping(doc, names));
            if (IsCableInformation) steps.Add(new CableInformation(doc, names));
            if (IsNumberCircuits) steps.Add(new NumberCircuits(doc, selectedElements, SelectedScope, names, IsNumberCircuitsWithChar, TextChar));
            if (IsGroupName) steps.Add(new GroupName(doc, names));
            if (IsMarkSet) steps.Add(new MarkSet(doc, names));
            if (IsLoadName) steps.Add(new LoadName(doc, selectedElements, SelectedScope, names, IsLighting));
            if (IsQuantity) steps.Add(new Quantity(doc, names, IsMeters));
            if (IsInfoAboutLamps) steps.Add(new InfoAboutLamps(doc, names, IsLuminaireHeight));
            if (IsSpaceArea) steps.Add(new SpaceArea(doc, names));
            return steps;
        }
    }
}
