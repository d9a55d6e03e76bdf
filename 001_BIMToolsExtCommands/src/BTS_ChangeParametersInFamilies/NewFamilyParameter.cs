/*
 * One grid row describing a family parameter and the change chosen for it. The UI does not set
 * IsModified directly: the SelectedParameter and IsFamily setters recompute it, and the later
 * setter call wins. A row starts as a family parameter, with IsFamily true and IsShared false, and
 * holds a sorted copy of the parameter group keys.
 */
using Autodesk.Revit.DB;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

public class NewFamilyParameter : ViewModelBase
{
    public NewFamilyParameter()
    {
        // Group names come from the ParameterGroupMap keys, sorted by their string form with the
        // ObservableCollection Sort extension.
        this.ParameterGroups = new ObservableCollection<string>(ParameterGroupModel.ParameterGroupMap.Keys);
        this.ParameterGroups.Sort();
    }

    private bool _isInstance;
    private string _selectedParameter;
    private ObservableCollection<string> _parameterGroups;
    private ObservableCollection<string> _parameterGroupNames;
    private string _selectedParameterGroup;
    private bool _isFamily = true;
    private bool _isShared = false;


    public bool IsBuiltInParameter { get; set; }
    /// <summary>
    /// SelectFamilies clears this when the parameter has a formula.
    /// </summary>
    public bool IsFree { get; set; } = true;


    public ObservableCollection<string> ParameterGroupNames
    {
        get => _parameterGroupNames;
        set
        {
            _parameterGroupNames = value;
            RaisePropertyChanged(nameof(ParameterGroupNames));
        }
    }

    public bool IsFamily
    {
        get => _isFamily;
        set
        {
            // Example: switching a row to family while it still shows <Не менять> marks it
            // modified. Any other assignment clears IsModified, whatever SelectedParameter holds.
            if (value == true && SelectedParameter == "<Не менять>")
            {
                IsModified = true;
            }
            else
            {
                IsModified = false;
            }

            _isFamily = value;
            RaisePropertyChanged(nameof(IsFamily));
        }
    }

    public bool IsInstance
    {
        get => _isInstance;
        set
        {
            _isInstance = value;
            RaisePropertyChanged(nameof(IsInstance));
        }
    }

    public bool IsModified { get; set; }

    public bool IsShared
    {
        get => _isShared;
        set
        {
            _isShared = value;
            RaisePropertyChanged(nameof(IsShared));
        }
    }

    public string Name { get; set; }

    /// <summary>
    /// Example: with Name Width, selecting Width leaves IsModified false and selecting Depth sets
    /// it true; the sentinel always clears it. Only IsModified is announced to bindings, not
    /// SelectedParameter itself.
    /// </summary>
    public string SelectedParameter
    {
        get => _selectedParameter;
        set
        {
            // Обработка особого случая для значений, которые не требуют модификации
            if (value == "<Не менять>")
            {
                IsModified = false;
            }
            else
            {
                // Определяем, отличаются ли значения для общего случая
                IsModified = (value != Name || value == string.Empty);
            }

            // Сохраняем новое значение
            _selectedParameter = value;
            RaisePropertyChanged(nameof(IsModified));
        }
    }

    /// <summary>
    /// The options shown for the row. SelectFamilies replaces this with a sorted list that starts
    /// with the sentinel for shared rows.
    /// </summary>
    public List<string> NamesForType { get; set; } = new List<string>();
    public string TypeName { get; set; }

    public string SelectedParameterGroup
    {
        get => _selectedParameterGroup;
        set
        {
            _selectedParameterGroup = value;
            RaisePropertyChanged(nameof(SelectedParameterGroup));
        }
    }

    public ObservableCollection<string> ParameterGroups
    {
        get => _parameterGroups;
        set
        {
            _parameterGroups = value;
            RaisePropertyChanged(nameof(ParameterGroups));
        }
    }
}
