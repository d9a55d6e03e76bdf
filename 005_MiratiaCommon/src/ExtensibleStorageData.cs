/*
 * Pairs a field name with a list of setting strings; both start null.
 */
using System.Collections.Generic;

namespace Miratia.Common
{
    public class ExtensibleStorageData
    {
        public string FiledName { get; set; }
        public IList<string> FiledSettings { get; set; }
    }
}
