using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models
{
    // Класс ElectricalCircuit представляет электрическую систему для отображения
    public class ElectricalCircuit: ViewModelBase
    {
        private bool _selected;
        // Конструктор класса ElectricalCircuit.
        public ElectricalCircuit(string electricalCircuitName, int id, bool exist, bool selected)
        {
            // The constructor sets Selected through its setter, so PropertyChanged is raised even
            // during construction.
            Name = electricalCircuitName;
            Id = id;
            Exist = exist;
            Selected = selected;
            var converter = new BrushConverter();
            // В зависимости от доступности электросистемы для выбранных устанавливаем цвет строки
            if (Exist)
            {
                // The row colour is fixed here; Exist and Background have plain setters, so later
                // changes to Exist do not recolour the row.
                Background = (Brush)converter.ConvertFromString("#b4a7d6");
            }
            else
            {
                Background = (Brush)converter.ConvertFromString("#f9cb9c");
            }
        }
        
        // Имя, id, доступность и признак выбора системы
        public string Name { get; set; }
        public int Id { get; set; }
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                // Only Selected notifies the view; the other properties do not raise change
                // events.
                RaisePropertyChanged("Selected");
            }
        }
        public bool Exist { get; set; }
        public Brush Background { get; set; }
    }
}
