/*
 * Reads a cable group from a Revit annotation symbol's parameters and expands it into one
 * CableData per physical cable in Cables. The constructor reads every parameter by name and builds
 * a summary Description. It then runs exactly one of eight branches, chosen by three tests:
 * whether the beam count is in 0..1, whether the conductor count is zero, and whether a PE part
 * exists (PE count and PE cross-section both nonzero). Groups and the physical sizes are left for
 * other code to fill.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Miratia.Common
{
    public class CableGroupData : ICable
    {
        /// <summary>
        /// The string parameters use null-conditional access and stay null if the symbol lacks
        /// them. The integer and double parameters are dereferenced directly, so the symbol must
        /// carry all of them.
        /// </summary>
        public CableGroupData(AnnotationSymbol annotationSymbol, FamilyParameterData familyParameterNames)
        {
            var nullableBundle = annotationSymbol.LookupParameter(familyParameterNames.Bundle)
                ?.AsString();
            // A missing Bundle parameter and an empty one both become an empty string. This means
            // every expanded cable gets a non-null bundle.
            Bundle = string.IsNullOrEmpty(nullableBundle) ? string.Empty : nullableBundle; 
            CircuitNumber = annotationSymbol.LookupParameter("Номер цепи")
                ?.AsString();
            Mark = annotationSymbol.LookupParameter("Марка проводника")
                ?.AsString();
            CountOfBeams = annotationSymbol.LookupParameter("Количество лучей")
                .AsInteger();
            CountOfConductors = annotationSymbol.LookupParameter("Количество проводников")
                .AsInteger();
            CountOfVeins = annotationSymbol.LookupParameter("Количество жил")
                .AsInteger();
            CrossSection = annotationSymbol.LookupParameter("Сечение проводника")
                .AsDouble();
            CountOfConductorsPE = annotationSymbol.LookupParameter("Количество проводников PE")
                .AsInteger();
            CrossSectionPE = annotationSymbol.LookupParameter("Сечение проводника PE")
                .AsDouble();
            LayingMethod = annotationSymbol.LookupParameter("Способ прокладки")?.AsString();
            // For example, with mark M, 2 beams, 3 conductors, 4 veins, 2.5 cross-section, 1 PE
            // conductor and 1.5 PE cross-section, this gives "M 2х3(4х2.5)+1х1.5". The double
            // values are formatted in the current culture.
            Description = $"{Mark} {CountOfBeams}х{CountOfConductors}({CountOfVeins}х{CrossSection})+{CountOfConductorsPE}х{CrossSectionPE}";

            // Ветвления сделаны для отдельного формирования дубликатов в зависимости от варианта наличия параметров.
            if ((CountOfBeams > 1 || CountOfBeams < 0) && CountOfConductors != 0 && CountOfConductorsPE != 0 && CrossSectionPE != 0)
            {
                // Several beams with conductors and PE: adds beams × conductors main cables, then
                // the PE cables. For example, 2 beams, 3 conductors and 1 PE give 6 + 1 = 7. A
                // negative beam count makes this loop add nothing, while the PE loop still runs.
                for (var i = 0; i < CountOfBeams; i++)
                {
                    for (var j = 0; j < CountOfConductors; j++)
                    {
                        Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
                    }
                }
                // A PE count with a zero PE cross-section never reaches here; such a group is
                // treated as having no PE.
                for (var j = 0; j < CountOfConductorsPE; j++)
                {
                    // Each PE cable is a single vein, so 2 PE conductors give 2 cables with 1
                    // vein each.
                    Cables.Add(new CableData(Mark, 1, CrossSectionPE, CircuitNumber, Bundle));
                }
            }
            // Same as above without PE. For example, 3 beams and 2 conductors give 6 cables.
            if ((CountOfBeams > 1 || CountOfBeams < 0) && CountOfConductors != 0 && (CountOfConductorsPE == 0 || CrossSectionPE == 0))
            {
                for (var i = 0; i < CountOfBeams; i++)
                {
                    for (var j = 0; j < CountOfConductors; j++)
                    {
                        Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
                    }
                }
            }
            // With zero conductors, each beam counts as one cable. For example, 2 beams and 2 PE
            // give 2 main cables plus 2 single-vein PE cables.
            if ((CountOfBeams > 1 || CountOfBeams < 0) && CountOfConductors == 0 && CountOfConductorsPE != 0 && CrossSectionPE != 0)
            {
                for (var i = 0; i < CountOfBeams; i++)
                {
                    Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
                }
                for (var j = 0; j < CountOfConductorsPE; j++)
                {
                    Cables.Add(new CableData(Mark, 1, CrossSectionPE, CircuitNumber, Bundle));
                }
            }
            // One cable per beam and nothing else. A negative beam count leaves Cables empty.
            if ((CountOfBeams > 1 || CountOfBeams < 0) && CountOfConductors == 0 && (CountOfConductorsPE == 0 || CrossSectionPE == 0))
            {
                for (var i = 0; i < CountOfBeams; i++)
                {
                    Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
                }
            }
            // With 0 or 1 beams the beam count is ignored. For example, 2 conductors and 1 PE give
            // 3 cables.
            if (CountOfBeams >= 0 && CountOfBeams <= 1 && CountOfConductors != 0 && CountOfConductorsPE != 0 && CrossSectionPE != 0)
            {
                for (var i = 0; i < CountOfConductors; i++)
                {
                    Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
                }
                for (var j = 0; j < CountOfConductorsPE; j++)
                {
                    Cables.Add(new CableData(Mark, 1, CrossSectionPE, CircuitNumber, Bundle));
                }
            }
            // Zero conductors still yield one main cable, followed by the PE cables.
            if (CountOfBeams >= 0 && CountOfBeams <= 1 && CountOfConductors == 0 && CountOfConductorsPE != 0 && CrossSectionPE != 0)
            {
                Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
                for (var j = 0; j < CountOfConductorsPE; j++)
                {
                    Cables.Add(new CableData(Mark, 1, CrossSectionPE, CircuitNumber, Bundle));
                }
            }
            // Only the conductor copies are added. A negative conductor count adds none.
            if (CountOfBeams >= 0 && CountOfBeams <= 1 && CountOfConductors != 0 && (CountOfConductorsPE == 0 || CrossSectionPE == 0))
            {
                for (var i = 0; i < CountOfConductors; i++)
                {
                    Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
                }
            }
            // With no conductors and no PE, the group falls back to exactly one cable.
            if (CountOfBeams >= 0 && CountOfBeams <= 1 && CountOfConductors == 0 && (CountOfConductorsPE == 0 || CrossSectionPE == 0))
            {
                Cables.Add(new CableData(Mark, CountOfVeins, CrossSection, CircuitNumber, Bundle));
            }
        }

        /// <summary>
        /// Filled only by the constructor above. Later code reads it but does not rebuild it.
        /// </summary>
        public List<CableData> Cables { get; } = new List<CableData>();
        public List<string> Groups { get; } = new List<string>();
        public string Bundle { get; }
        public string CircuitNumber { get; }
        public string Description { get; }
        public string Mark { get; }
        public double CrossSection { get; }
        public int CountOfVeins { get; }
        public int CountOfBeams { get; }
        public int CountOfConductors { get; }
        public int CountOfConductorsPE { get; }
        public double CrossSectionPE { get; }
        public double Weight { get; set; }
        public double Diameter { get; set; }
        public double VolumeOfCombustibleMass { get; set; }
        public string Name { get; set; }
        public string LayingMethod { get; set; }
    }
}
