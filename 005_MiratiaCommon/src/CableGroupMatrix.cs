/*
 * Summarizes a list of cables laid side by side in a single row. Mark, diameter, veins and
 * cross-section are taken from the first cable only. Every cable occupies one column, so the base
 * length is the diameter times the cable count. IsMax and the row fields are settable so other
 * code can rearrange the layout later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Miratia.Common
{
    public class CableGroupMatrix
    {
        /// <summary>
        /// The list must be non-empty. For an empty list FirstOrDefault returns null, and reading
        /// Mark then throws.
        /// </summary>
        public CableGroupMatrix(List<CableData> cables, int groupNumber)
        {
            CableData firstCable;
            firstCable = cables.FirstOrDefault();
            Mark = firstCable.Mark;
            CableDiameter = firstCable.Diameter;
            CountOfVeins = firstCable.CountOfVeins;
            CrossSection = firstCable.CrossSection;
            CountOfVeinsXCrossSection = $"{CountOfVeins}х{CrossSection}";
            CableCount = cables.Count();
            CountInUpRow = cables.Count();
            RowCount = 1;
            ColCount = CableCount;
            GroupNumber = groupNumber;
            // Must come after CableDiameter and ColCount are set, because it reads both. For
            // example, 4 cables of diameter 12 give 48.
            BaseLength = GetBaseLength();
            // Keeps one entry per cable in list order, including null circuit numbers.
            CircuitNumbers = cables.Select(c => c.CircuitNumber).ToList();
        }
        public List<string> CircuitNumbers { get; set; }
        public string CountOfVeinsXCrossSection { get; }
        public string Mark { get; }
        public double CrossSection { get; }
        public int CountOfVeins { get; }
        public double CableDiameter { get; }
        public int CableCount { get; }
        public int GroupNumber { get; }
        public bool IsMax { get; set; }
        public double CountInUpRow { get; set; }
        public double RowCount { get; set; }
        public double ColCount { get; set; }
        public double BaseLength { get; set; }

        /// <summary>
        /// Uses the current ColCount, so after changing ColCount this must be called again to
        /// refresh BaseLength.
        /// </summary>
        public double GetBaseLength()
        {
            return CableDiameter * ColCount;
        }
    }
}
