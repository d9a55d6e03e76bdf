/*
 * Backs a small dialog for picking a new equipment kind. The view shows Russian labels from
 * NameList; AddCommand turns the chosen label into an EquipmentType and closes the window, while
 * CloseCommand records None instead. SelectedType holds the outcome once the window is closed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Abstractions;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.ViewModels;

public class SelectedEquipmentViewModel : ViewModelBase
{
    private List<string> _nameList = new()
    {
        "Энергосистема", "Трансформатор", "Шинопровод", "Трансформатор тока", "Кабель", "Аппарат электрический"
    };

    private ObservableCollection<IEquipment> _equipmentList;
    private string _selectedTypeName;

    /// <summary>
    /// SelectedTypeName starts at the first label, so pressing Add without making a choice yields
    /// Energosystem.
    /// </summary>
    public SelectedEquipmentViewModel(string caption)
    {
        Title = "Добавить новый тип устройства";
        SelectedTypeName = NameList.First();
    }

    public string Title { get; set; }

    /// <summary>
    /// The switch in AddCommand matches these exact strings. A label that is added or changed here
    /// without a matching case leaves SelectedType at its previous value.
    /// </summary>
    public List<string> NameList
    {
        get => _nameList;
        set
        {
            _nameList = value;
            RaisePropertyChanged();
        }
    }

    public string SelectedTypeName
    {
        get => _selectedTypeName;
        set
        {
            _selectedTypeName = value;
            RaisePropertyChanged();
        }
    }

    public EquipmentType SelectedType
    {
        get => _selectedType;
        set
        {
            _selectedType = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Each read of this property creates a new RelayCommand, and the window arrives as the command
    /// parameter. Any exception, for example from a null window, is caught and dropped after
    /// SelectedType has already been set.
    /// </summary>
    public ICommand AddCommand => new RelayCommand<Window>(w =>
    {
        try
        {
            switch (SelectedTypeName)
            {
                case "Энергосистема":
                    SelectedType = EquipmentType.Energosystem;
                    break;
                case "Трансформатор":
                    SelectedType = EquipmentType.Transformer;
                    break;
                case "Шинопровод":
                    SelectedType = EquipmentType.Busbar;
                    break;
                case "Трансформатор тока":
                    SelectedType = EquipmentType.CurrentTransformer;
                    break;
                case "Кабель":
                    SelectedType = EquipmentType.Cable;
                    break;
                case "Аппарат электрический":
                    SelectedType = EquipmentType.AutomaticCircuitBreaker;
                    break;
            }

            w.Close();
        }
        catch (Exception ex)
        {
        }
    });

    /// <summary>
    /// Sets None before closing, so a cancel can be told apart from any real choice. A failure to
    /// close is swallowed in the same way as in AddCommand.
    /// </summary>
    public ICommand CloseCommand => new RelayCommand<Window>(w =>
    {
        try
        {
            SelectedType = EquipmentType.None;
            w.Close();
        }
        catch (Exception ex)
        {
        }
    });

    private EquipmentType _selectedType;
}
