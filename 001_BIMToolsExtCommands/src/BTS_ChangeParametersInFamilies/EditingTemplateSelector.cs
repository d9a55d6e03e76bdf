using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;

namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

/// <summary>
/// Выбирает нужный DataTemplate для редактирования в ячейке DataGrid.
/// </summary>
public class EditingTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// DataTemplate для общих параметров (ComboBox).
    /// </summary>
    public DataTemplate ComboBoxTemplate { get; set; }

    /// <summary>
    /// DataTemplate для параметров семейства (TextBox).
    /// </summary>
    public DataTemplate TextBoxTemplate { get; set; }

    /// <summary>
    /// Family rows get a text box for a free new name, and shared rows get a combo box of shared
    /// parameter names. Any other item falls back to the base selector.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is NewFamilyParameter newFamilyParameter)
        {
            return newFamilyParameter.IsFamily ? TextBoxTemplate : ComboBoxTemplate;
        }
        else
            return base.SelectTemplate(item, container);
    }
}
