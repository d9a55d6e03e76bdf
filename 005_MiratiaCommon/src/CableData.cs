/*
 * Represents one physical cable. Mark, vein count and cross-section are fixed when it is built.
 * Circuit number, bundle, name, weight, diameter and combustible volume can be changed afterward.
 */
namespace Miratia.Common
{
    public class CableData : ICable
    {
        /// <summary>
        /// Leaves CircuitNumber and Bundle null. The other constructor fills them, and it is the
        /// one CableGroupData uses for every cable it expands.
        /// </summary>
        public CableData(string mark, int countOfVeins, double crossSection)
        {
            Mark = mark;
            CountOfVeins = countOfVeins;
            CrossSection = crossSection;
        }

        public CableData(string mark, int countOfVeins, double crossSection, string circuitNumber, string bundle)
        {
            Mark = mark;
            CountOfVeins = countOfVeins;
            CrossSection = crossSection;
            CircuitNumber = circuitNumber;
            Bundle = bundle;
        }

        public string Bundle { get; set; }

        public string CircuitNumber { get; set; }

        public string Mark { get; }

        public string Name { get; set; }

        public int CountOfVeins { get; }

        public double CrossSection { get; }
        public double Weight { get; set; }

        public double Diameter { get; set; }
        public double VolumeOfCombustibleMass { get; set; }
    }
}
