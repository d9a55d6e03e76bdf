/*
 * Turns the checked tree values into a new Revit selection. For each category key it collects that
 * category's elements from the originally picked ids. A key ending in "@" (a checked category)
 * takes all of them; otherwise each checked parameter narrows the set in turn. Within one
 * parameter the checked values are alternatives, and an element has to pass every checked
 * parameter of its category. The matched elements' ids then replace the current selection through
 * the Selection passed in from MF_WPF.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI.Selection;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_MasterFilter
{
    [TransactionAttribute(TransactionMode.Manual)]
    class MasterFilter
    {
        /// <summary>
        /// dict_category must hold every category name used as a key of CheckedDictionary, with the
        /// "@" removed; otherwise the indexer throws KeyNotFoundException.
        /// </summary>
        public static Result Filter_element(Document doc, List<ElementId> list_id,
            Dictionary<string, Dictionary<string, List<string>>> CheckedDictionary, Selection sel,
            Dictionary<string, ElementId> dict_category)
        {
            //поиск элементов по параметрам
            List<ElementId> list_element_Id = new List<ElementId>();
            // list_elements gathers the results of all categories, list_filter_elements is the
            // current candidate set, and list_filter_elements_para collects the matches of one
            // parameter.
            List<Element> list_elements = new List<Element>();
            List<Element> list_filter_elements = new List<Element>();
            List<Element> list_filter_elements_para = new List<Element>();
            foreach (KeyValuePair<string, Dictionary<string, List<string>>> kvp in CheckedDictionary)
            {
                // A key with "@" comes from a checked category node. The part before "@" is the
                // category name, and the parameter entries under this key are not used.
                if (kvp.Key.Contains("@"))
                {
                    // The collector is limited to list_id, so only elements from the user's
                    // original set can end up selected.
                    list_filter_elements = new FilteredElementCollector(doc, list_id)
                        .OfCategoryId(dict_category[kvp.Key.Split('@').First()]).Cast<Element>().ToList();
                    list_elements.AddRange(list_filter_elements);
                }
                else
                {
                    // Starting set for the parameter chain: all picked elements of this category.
                    list_filter_elements = new FilteredElementCollector(doc, list_id)
                        .OfCategoryId(dict_category[kvp.Key]).Cast<Element>().ToList();                    
                    foreach (KeyValuePair<string, List<string>> kvp2 in CheckedDictionary[kvp.Key])
                        //перебрать каждый параметр и его значения
                    {
                        // Each parameter collects its matches afresh from the set that the
                        // previous parameter left.
                        list_filter_elements_para.Clear();
                        //если параметр начинается с [Т], то берем только типоразмер
                        if (kvp2.Key.StartsWith("[T] "))
                        {

                            // Removes the 4-character "[T] " prefix that get_listparameters added,
                            // leaving the type parameter's name. That name is looked up on each
                            // element's type rather than on the element itself.
                            string param_type = kvp2.Key.Remove(0, 4);
                            foreach (string vals_name in kvp2.Value)
                            {
                                // Value labels carry a count suffix from DynamicTreeValues, and
                                // the last space-separated word is removed: "Level 1 [3]" becomes
                                // "Level 1". The result is compared with both the display string
                                // and the raw string.
                                if (!vals_name.Contains("<NULL>"))
                                {
                                    // если значение параметра не NULL
                                    string value = string.Join(" ", vals_name.Split(' ').Take(vals_name.Split(' ').Length - 1).ToArray());
                                    //значение параметра

                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                             //элементы, у которых есть у типа параметр нужного вида
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type) != null
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type).AsValueString() != null
                                         //элементы, у которых есть у типа параметр нужного вида
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type).AsValueString().Equals(value)
                                         select e).ToList());

                                    // The same comparison against the raw string value. An element
                                    // whose parameter matches in both queries is added once per
                                    // query.
                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                             //элементы, у которых есть у типа параметр нужного вида
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type) != null
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type).AsString() != null
                                         //элементы, у которых есть у типа параметр нужного вида
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type).AsString().Equals(value)
                                         select e).ToList());
                                }                                
                                // A "<NULL>" label matches elements whose type has the parameter
                                // with no display or string value, whose type parameter has no
                                // value, or whose type lacks the parameter.
                                if (vals_name.Contains("<NULL>"))
                                {
                                    //берем еще и значение NULL
                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                             //элементы, у которых есть у типа параметр нужного вида
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type) != null
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type).AsValueString() == null
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type).AsString() == null
                                         select e).ToList());

                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type) != null
                                         where !doc.GetElement(e.GetTypeId()).LookupParameter(param_type).HasValue
                                         select e).ToList());

                                    //берем еще и если параметра нет
                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements                                             
                                         where doc.GetElement(e.GetTypeId()).LookupParameter(param_type) == null
                                         select e).ToList());
                                }                              
                            }
                        }
                        else
                        {
                            // Instance parameters: the same matching as for type parameters, but
                            // the parameter is looked up on the element itself.
                            foreach (string vals_name in kvp2.Value)
                            {
                                if (!vals_name.Contains("<NULL>"))
                                {
                                    // если значение параметра не NULL
                                    string value = string.Join(" ", vals_name.Split(' ').Take(vals_name.Split(' ').Length - 1).ToArray());
                                    //значение параметра

                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                         where e.LookupParameter(kvp2.Key) != null
                                         where e.LookupParameter(kvp2.Key).AsValueString() != null
                                         where e.LookupParameter(kvp2.Key).AsValueString().Equals(value)
                                         select e).ToList());

                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                         where e.LookupParameter(kvp2.Key) != null
                                         where e.LookupParameter(kvp2.Key).AsString() != null
                                         where e.LookupParameter(kvp2.Key).AsString().Equals(value)
                                         select e).ToList());
                                }
                                else
                                {
                                    //берем еще и значение NULL
                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                         where e.LookupParameter(kvp2.Key) != null
                                         where e.LookupParameter(kvp2.Key).AsValueString() == null
                                         where e.LookupParameter(kvp2.Key).AsString() == null
                                         select e).ToList());

                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                         where e.LookupParameter(kvp2.Key) != null
                                         where !e.LookupParameter(kvp2.Key).HasValue
                                         select e).ToList());

                                    //берем еще и если параметра нет
                                    list_filter_elements_para.AddRange(
                                        (from Element e in list_filter_elements
                                         where e.LookupParameter(kvp2.Key) == null
                                         select e).ToList());
                                }
                            }
                        }                        
                        // The matches become the input of the next parameter, so an element must
                        // match every checked parameter. Once a parameter matches nothing, every
                        // later parameter starts from an empty set.
                        list_filter_elements =
                            new List<Element>(list_filter_elements_para);
                    }
                                        
                    //исключить элементы, не удовлетворяющие всем параметрам
                    list_elements.AddRange(list_filter_elements_para);
                }
                list_elements.AddRange(list_filter_elements_para);
            }
            //выделить элементы
            foreach (Element item in list_elements)
            {
                list_element_Id.Add(item.Id);
            }
            // SetElementIds replaces the whole current selection with the matched elements;
            // nothing is kept from the earlier selection.
            sel.SetElementIds(list_element_Id);
            return Result.Succeeded;
        }
    }
}
