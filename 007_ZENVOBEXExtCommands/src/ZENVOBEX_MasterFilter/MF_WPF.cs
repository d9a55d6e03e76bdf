/*
 * Runs as a Revit external command that filters a set of elements by category, parameter and
 * parameter value in a modal WPF tree window. Execute takes the current selection, or asks the
 * user to pick elements when nothing is selected. It then sorts the elements into a type map and
 * an instance map keyed by category id, plus a map from display name to category id.
 * MasterFilter_DynamicTree builds the tree from these three maps. On OK, Click_OK passes the
 * checked values and the same maps and ids to MasterFilter.Filter_element, so Click_OK only works
 * after Execute has filled them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_MasterFilter
{
    /// <summary>
    /// Логика взаимодействия для MF_WPF.xaml
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public partial class MF_WPF:System.Windows.Window, IExternalCommand
    {
        /// <summary>
        /// Root items of the tree, one per category name; Click_OK reads them back to find the
        /// checks.
        /// </summary>
        ObservableCollection<Node> nodes;
        private Document doc;
        private Selection sel;
        /// <summary>
        /// Ids to filter: the preselection or the picked elements; Filter_element searches only
        /// among these.
        /// </summary>
        private List<ElementId> list_id = new List<ElementId>();
        /// <summary>
        /// The checked values of the tree, filled on OK and passed as MasterFilter.Filter_element's
        /// filter input.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<string>>> CheckedDictionary =
            new Dictionary<string, Dictionary<string, List<string>>>();
        /// <summary>
        /// Category id, then type element, then the picked instances of that type; filled only when
        /// the type and its category resolve.
        /// </summary>
        private Dictionary<ElementId, Dictionary<Element, List<Element>>> dict_cat_type = new Dictionary<ElementId, Dictionary<Element, List<Element>>>();
        /// <summary>
        /// Category id to the picked elements for which the type lookup threw.
        /// </summary>
        private Dictionary<ElementId, List<Element>> dict_cat_instance = new Dictionary<ElementId, List<Element>>();
        /// <summary>
        /// Display name from get_cat_fullname to category id; its keys become the tree's root
        /// labels and are mapped back to ids when filtering.
        /// </summary>
        private Dictionary<string, ElementId> dict_cat_name_id = new Dictionary<string, ElementId>();


        public MF_WPF()
        {         
            InitializeComponent();
        }
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {

            doc = commandData.Application.ActiveUIDocument.Document;
            sel = commandData.Application.ActiveUIDocument.Selection;


            list_id = sel.GetElementIds().ToList();
            if (list_id.Count == 0)
            {
                try
                {
                    IList<Reference> list_ref = sel.PickObjects(ObjectType.Element, "Выберите элементы для фильтрации");
                    foreach (Reference r in list_ref)
                    {
                        list_id.Add(r.ElementId);
                    }
                }
                catch (Exception ex)
                {
                    // PickObjects throws when the user cancels, and any exception here ends the
                    // command before the window opens.
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }
            //segregating elements by types, if has - if not - by instances

            foreach (ElementId el_id in list_id)
            {
                try
                {
                    // Reading the category of the element's type throws when the type element or
                    // its category is null, e.g. for an element without a type. Such elements go
                    // to the instance branch in the catch.
                    if (!dict_cat_type.ContainsKey(doc.GetElement(doc.GetElement(el_id).GetTypeId()).Category.Id))
                        //если нет данных о категории
                    {
                        dict_cat_type.Add(doc.GetElement(doc.GetElement(el_id).GetTypeId()).Category.Id,
                            new Dictionary<Element, List<Element>>() { { doc.GetElement(doc.GetElement(el_id).GetTypeId()), new List<Element>() { doc.GetElement(el_id) } } });
                        dict_cat_name_id.Add(get_cat_fullname(doc.GetElement(doc.GetElement(el_id).GetTypeId()).Category), doc.GetElement(doc.GetElement(el_id).GetTypeId()).Category.Id);
                    }
                    else
                    {
                        if (!dict_cat_type[doc.GetElement(doc.GetElement(el_id).GetTypeId()).Category.Id].ContainsKey(doc.GetElement(doc.GetElement(el_id).GetTypeId())))
                        //если есть категория, но нет типоразмера
                        {
                            dict_cat_type[doc.GetElement(doc.GetElement(el_id).GetTypeId()).Category.Id].Add(doc.GetElement(doc.GetElement(el_id).GetTypeId()), new List<Element>() { doc.GetElement(el_id) });
                        }
                        else
                        {
                            dict_cat_type[doc.GetElement(doc.GetElement(el_id).GetTypeId()).Category.Id][doc.GetElement(doc.GetElement(el_id).GetTypeId())].Add(doc.GetElement(el_id));
                        }
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        if (!dict_cat_instance.ContainsKey(doc.GetElement(el_id).Category.Id))
                        //если нет данных о категории
                        {
                            dict_cat_instance.Add(doc.GetElement(el_id).Category.Id, new List<Element>() { doc.GetElement(el_id) });
                            dict_cat_name_id.Add(get_cat_fullname(doc.GetElement(el_id).Category), doc.GetElement(el_id).Category.Id);
                        }
                        else
                        {
                            dict_cat_instance[doc.GetElement(el_id).Category.Id].Add(doc.GetElement(el_id));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Elements whose own category is missing are left out of the tree.
                        continue;
                    }
                }              
                
            }
            
            nodes = MasterFilter_DynamicTree.Tree(dict_cat_type, dict_cat_instance, dict_cat_name_id, doc);
            treeView_filter.ItemsSource = nodes;
            // Modal, so that OK selects the elements while the command runs (Revit's API is not
            // open to a modeless window).
            ShowDialog();
            // Succeeded is returned whether or not OK was pressed; the selection only changes in
            // Click_OK.
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// OK: selects the elements that have the checked values.
        /// </summary>
        private void Click_OK(object sender, RoutedEventArgs e)
        {
            CheckedDictionary = MasterFilter_DynamicTree.Checked(nodes);
            Close();
            // The filter runs inside this handler, so it still sees doc, sel, list_id and the
            // category map that Execute filled.
            MasterFilter.Filter_element(doc, list_id, CheckedDictionary, sel, dict_cat_name_id);
        }

        /// <summary>
        /// Builds a category's root label: a subcategory becomes its parent's name, a colon and its
        /// own name (parent "A" and name "B" give "A: B"); a top-level category keeps its own name.
        /// </summary>
        private string get_cat_fullname(Category cat)
        {
            if (cat.Parent != null)
            {
                return cat.Parent.Name + ": " + cat.Name;
            }
            else
            {
                return cat.Name;
            }
        }
    }
}
