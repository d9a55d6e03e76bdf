/*
 * One category group shown in the window: the category name and its rows, with the list starting
 * empty.
 */
using System.Collections.Generic;

namespace BIMTools.ExtCommands.BTS_Mirrored.Models
{
    public class CategoryFamilyInst
    {
        public CategoryFamilyInst()
        {
            FamilyInsts = new List<FamilyInst>();
        }

        public string Name { get; set; }
        public List<FamilyInst> FamilyInsts{ get; set; }
    }
}
