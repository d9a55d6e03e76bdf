/*
 * Groups the four Revit elements picked for one current transformer check. MainViewModel reads
 * parameters from TT and Counter, and stores the Ids of TT, Norm, Max and Counter in the table,
 * writing 0 for any null one.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TT.Models
{
    public class TTModel
    {
        #region Properties
        public TTModel(Element tt, Element counter, Element norm, Element max)

        {
            TT = tt;           
            Counter = counter;            
            Norm = norm;           
            Max = max;
        }
        #endregion Properties

        public Element TT { get; set; }
        public Element Counter { get; set; }

        public Element Norm { get; set; }

        public Element Max { get; set; }
    }
}
