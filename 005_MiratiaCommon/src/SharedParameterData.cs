/*
 * Describes a shared parameter for Newtonsoft JSON: its name, group, value, target categories and
 * Revit metadata.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace Miratia.Common
{
    public class SharedParameterData
    {
        [JsonProperty("valueParam")]
        public object ValueParam { get; set; }
        [JsonProperty("builtInParameterGroup")]
        public BuiltInParameterGroup BuiltInParameterGroup { get; set; }
        /// <summary>
        /// A public field starting as an empty list, so categories can be added without a null
        /// check; Newtonsoft still maps it by its attribute.
        /// </summary>
        [JsonProperty("listBuiltInCategory")]
        public List<BuiltInCategory> ListBuiltInCategory = new List<BuiltInCategory>();
        [JsonProperty("nameGroup")]
        public string NameGroup { get; set; }
        [JsonProperty("nameParam")]
        public string NameParam { get; set; }
        /// <summary>
        /// Members without JsonProperty are serialized under their own C# names.
        /// </summary>
        public bool VariesAcrossGroups { get; set; }
        public string Description { get; set; }
        public Guid Guid { get; set; }
        public ForgeTypeId ParameterType22 { get; set; }
    }
}
