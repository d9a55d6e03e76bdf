/*
 * Builds the three-level check tree that MF_WPF shows, and reads it back. Categories come from the
 * display-name map. For each one, parameter names are gathered from its type elements and
 * instances, with type parameters prefixed "[T] ". Each parameter's values are counted over the
 * picked elements and labelled as value and count. A category found only in the instance map is
 * handled through the type map's KeyNotFoundException. Checked turns the ticks back into the
 * nested dictionary that MasterFilter.Filter_element reads, keeping the same labels.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_MasterFilter
{
    class MasterFilter_DynamicTree
    {
        /// <summary>
        /// The filter tree: each category of the selection, its parameters, and their values with
        /// counts.
        /// </summary>
        public static ObservableCollection<Node> Tree(Dictionary<ElementId, Dictionary<Element, List<Element>>> dict_cat_type,
            Dictionary<ElementId, List<Element>> dict_cat_instance, Dictionary<string, ElementId> dict_cat_name_id, Document doc) =>
            new ObservableCollection<Node>(dict_cat_name_id.Keys.OrderBy(c => c).Select(c => new Node { Name = c, Nodes = new ObservableCollection<Node>(
                DynamicTreeParameters(dict_cat_type, dict_cat_instance, c, dict_cat_name_id).Select(p => new Node { Name = p, Nodes = new ObservableCollection<Node>(
                    DynamicTreeValues(dict_cat_type, dict_cat_instance, c, p, dict_cat_name_id, doc).Select(v => new Node { Name = v })) })) }));

        /// <summary>
        /// The checked values of the tree as MasterFilter.Filter_element takes them; a checked
        /// category takes all its elements.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<string>>> Checked(IEnumerable<Node> categories)
        {
            var checkedValues = new Dictionary<string, Dictionary<string, List<string>>>();
            foreach (Node c in categories)
            {
                // Only value items are read for checks: a parameter item's own IsChecked is
                // ignored, and a parameter with no checked value is left out. Parameter names are
                // unique because get_listparameters removes duplicates, so ToDictionary meets no
                // duplicate key.
                var parameters = c.Nodes.Where(p => p.Nodes.Any(v => v.IsChecked)).ToDictionary(p => p.Name, p => p.Nodes.Where(v => v.IsChecked).Select(v => v.Name).ToList());
                // A category with no tick anywhere is not sent at all. An unchecked category is
                // sent only when some value under it is checked.
                if (c.IsChecked)
                    checkedValues.Add(c.Name + "@", parameters);
                else if (parameters.Count > 0)
                    checkedValues.Add(c.Name, parameters);
            }
            return checkedValues;
        }

        /// <summary>
        /// Looks the category up in the type map first. When it is absent there, the indexer throws
        /// KeyNotFoundException and the instance list of the same category is used instead.
        /// </summary>
        public static List<string> DynamicTreeParameters(Dictionary<ElementId, Dictionary<Element, List<Element>>> dict_cat_type,
            Dictionary<ElementId, List<Element>> dict_cat_instance, string categoryname,
            Dictionary<string, ElementId> dict_cat_name_id)
        {
            try
            {
                return MasterFilter_DynamicTree.get_listparameters(dict_cat_type[dict_cat_name_id[categoryname]]);
            }
            catch (Exception ex)
            {
                return MasterFilter_DynamicTree.get_listparameters(dict_cat_instance[dict_cat_name_id[categoryname]]);
            }
            
        }

        /// <summary>
        /// Type-map overload: each type contributes its own parameters with the "[T] " prefix, plus
        /// the parameters of its first picked instance, which stands for all instances of that
        /// type. The first instance always exists because MF_WPF creates every list with one
        /// element.
        /// </summary>
        public static List<string> get_listparameters(Dictionary<Element, List<Element>> dict_cat_type)
        {
            List<string> list_paras = new List<string>();
            foreach (KeyValuePair<Element, List<Element>> kvp in dict_cat_type)
            {
                //параметры типа
                foreach (string p1 in (from Parameter p in kvp.Key.Parameters select  "[T] " + p.Definition.Name.Trim()).ToList())
                {
                    // List.Contains keeps each name once. Names are trimmed, so two names that
                    // differ only in outer spaces merge into one.
                    if (!list_paras.Contains(p1)) list_paras.Add(p1);
                }
                foreach (string p2 in (from Parameter p in kvp.Value.First().Parameters select p.Definition.Name.Trim()).ToList())
                {
                    if (!list_paras.Contains(p2)) list_paras.Add(p2);
                }
            }
            list_paras.Sort();
            return list_paras;
        }

        /// <summary>
        /// Instance-list overload: every picked element adds its parameter names, without a prefix.
        /// </summary>
        public static List<string> get_listparameters(List<Element> list_elements)
        {
            List<string> list_paras = new List<string>();
            foreach (Element kvp in list_elements)
            {
                foreach (string p1 in (from Parameter p in kvp.Parameters select p.Definition.Name.Trim()).ToList())
                {
                    if (!list_paras.Contains(p1)) list_paras.Add(p1);
                }              
            }
            list_paras.Sort();
            return list_paras;
        }

        /// <summary>
        /// Returns the display text of a parameter, or "&lt;NULL&gt;" when it is missing
        /// (LookupParameter returns null and the exception is caught), has no value, or its text is
        /// empty.
        /// </summary>
        public static string get_znachenie(Element e, string paraname)
        {
            try
            {
                if (e.LookupParameter(paraname).HasValue && e.LookupParameter(paraname).AsValueString() != null)
                {
                    // Values that are empty after trimming count as empty and are
                    // reported as "<NULL>".
                    if (e.LookupParameter(paraname).AsValueString().Trim().Length > 0)
                        return e.LookupParameter(paraname).AsValueString();
                    return "<NULL>";
                }
                // Reached when the parameter has a value but no display string, and the value is
                // formatted by its storage type. Integers and element ids come out as their
                // numbers; doubles come out as the raw value through ToString in the current
                // culture.
                if (e.LookupParameter(paraname).HasValue)
                {
                    switch (e.LookupParameter(paraname).StorageType)
                    {
                        case (StorageType.None):
                            return "<NULL>";
                        case (StorageType.Integer):
                            return e.LookupParameter(paraname).AsInteger().ToString();
                        case (StorageType.Double):
                            return e.LookupParameter(paraname).AsDouble().ToString();
                        case (StorageType.String):
                            if (e.LookupParameter(paraname).AsString() != null)
                            {
                                if (e.LookupParameter(paraname).AsString().Trim().Length > 0)
                                    return e.LookupParameter(paraname).AsString();
                                return "<NULL>";
                            }
                            return "<NULL>";
                        case (StorageType.ElementId):
                            return e.LookupParameter(paraname).AsElementId().ToString();
                        default:
                            return "<NULL>";
                    }
                }
                return "<NULL>";
            }
            catch (Exception)
            {
                return "<NULL>";
            }

        }

        /// <summary>
        /// Counts how many elements give each distinct label from get_znachenie and returns labels
        /// such as "Level 1 [3]". The list is not sorted.
        /// </summary>
        public static List<string> DynamicTreeValues(Dictionary<ElementId, Dictionary<Element, List<Element>>> dict_cat_type,
             Dictionary<ElementId, List<Element>> dict_cat_instance, string categoryname,
             string paraname, Dictionary<string, ElementId> dict_cat_name_id, Document doc)
        {
            string value;
            List<string> list_value = new List<string>();
            // Each occurrence appends one '.' to the list, so a list's length is the count.
            Dictionary<string, List<char>> dict_cat_value = new Dictionary<string, List<char>>();
            if(!paraname.StartsWith("[T]"))
            {
                try
                {
                    // Instance parameters are counted over every picked instance of every type in
                    // the category.
                    foreach (KeyValuePair <Element, List<Element>> kvp in dict_cat_type[dict_cat_name_id[categoryname]])
                    {
                        foreach (Element e in kvp.Value)
                        {
                            value = get_znachenie(e, paraname);
                            //определяем значение параметра для каждого элемента
                            if (dict_cat_value.ContainsKey(value))
                                dict_cat_value[value].Add('.');
                            else
                                dict_cat_value.Add(value, new List<char>() { '.' });
                        }
                    }
                }
                catch(Exception ex)
                {
                    foreach (Element e in dict_cat_instance[dict_cat_name_id[categoryname]])
                    {
                        value = get_znachenie(e, paraname);
                        //определяем значение параметра для каждого элемента
                        if (dict_cat_value.ContainsKey(value))
                            dict_cat_value[value].Add('.');
                        else
                            dict_cat_value.Add(value, new List<char>() { '.' });
                    }
                }
                
            }
            else
            {
                // Type parameters are counted over the distinct type elements, so the count is the
                // number of picked types with that value, not the number of instances.
                foreach (Element e in dict_cat_type[dict_cat_name_id[categoryname]].Keys)
                {
                    value = get_znachenie(e, paraname.Substring(4));//4-длина "[T] "
                    //определяем значение параметра для каждого элемента
                    if (dict_cat_value.ContainsKey(value))
                        dict_cat_value[value].Add('.');
                    else
                        dict_cat_value.Add(value, new List<char>() { '.' });
                }
            }

            foreach(KeyValuePair<string, List<char>> kvp in dict_cat_value)
            {
                list_value.Add(kvp.Key + " [" + kvp.Value.Count().ToString() + "]");
            }
            return list_value;
        }
    }
}
