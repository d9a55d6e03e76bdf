/*
 * Holds four shared static tables of nested string lists, which stay null until something assigns
 * them.
 */
using System.Collections.Generic;

namespace GLOBALSDATABASE
{
    public partial class GLOBALSDATABASEClass
    {
        /// <summary>
        /// Being static, one list instance is shared by all code that reads or replaces this field.
        /// </summary>
        public static List<List<string>> ManufNames_by_Default;
        public static List<List<string>> AV_ListDB_by_Default;
        public static List<List<string>> EQ_ListDB_by_Default;
        public static List<List<string>> ManufNamesCable_by_Default;
    }
}
