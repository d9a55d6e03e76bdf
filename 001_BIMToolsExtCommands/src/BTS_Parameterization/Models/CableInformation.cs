/*
 * Composes a conductor description text on cable annotation symbols, then copies cable data from
 * those annotations onto the electrical circuits with a matching circuit number. Execute runs two
 * transactions in order. The first collects all circuits and the qualifying generic annotations
 * into the fields, builds each annotation's text from its count and cross-section parameters, and
 * writes it back. The second walks the cached lists and pushes length, mark, the composed text and
 * layout method onto each matched circuit. The second pass reads text written by the first, so the
 * transactions must keep this order, and elements that throw are reported by id in the returned
 * ParameterizationError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

public class CableInformation : IParameterizationCommand
{
    private readonly Document _doc;

    /// <summary>
    /// Holds the circuit-side parameter names (CableLength, CableMark,
    /// CableNumberAndCrossSectionOfConductors, LayoutMethod) that the second pass writes into.
    /// </summary>
    private readonly FamilyParameterData _familyParameterNames;
    /// <summary>
    /// Annotation-side parameter name, used both to select annotations and as the target of the
    /// composed text; the mutable field below holds the text itself.
    /// </summary>
    private readonly string cableNumberAndCrossSectionOfConductors = "Количество жил и сечение проводника";
    /// <summary>
    /// Scratch value overwritten for every annotation in the first loop; every combination of the
    /// branch conditions assigns it, so no text from a previous annotation reaches the Set call.
    /// </summary>
    private string _cableNumberAndCrossSectionOfConductors;
    /// <summary>
    /// This field and the next are filled inside the first transaction and reused by the second, so
    /// they only become valid during Execute.
    /// </summary>
    private List<ElectricalSystem> _electricalSystems;
    private List<AnnotationSymbol> _gaElementEquipments;

    public CableInformation(Document doc, FamilyParameterData familyParameterNames)
    {
        _doc = doc;
        _familyParameterNames = familyParameterNames;
        Name = "Сведения о проводнике";
    }

    public string Name { get; set; }

    public ParameterizationError Execute()
    {
        var error = new ParameterizationError
        {
            CommandName = Name,
            Ids = new List<int>()
        };

        using (var annotationTransaction = new Transaction(_doc, Name))
        {
            annotationTransaction.Start();

            // All circuits in the document, gathered once so the second pass can match them by
            // circuit number.
            _electricalSystems = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_ElectricalCircuit)
                .Cast<ElectricalSystem>()
                .ToList();

            // Keeps only annotations whose name is in MainConstants.FamilyNamesAvt or contains the
            // cable marker, and that expose a writable target parameter, so the Set at the end of
            // the loop has somewhere to write.
            _gaElementEquipments = new FilteredElementCollector(_doc)
                .OfCategory(BuiltInCategory.OST_GenericAnnotation)
                .OfType<AnnotationSymbol>()
                .Where(e => MainConstants.FamilyNamesAvt.Contains(e.Name) || e.Name.Contains("CYNENIA_Кабель"))
                .Where(e => e.LookupParameter(cableNumberAndCrossSectionOfConductors) != null &&
                            !e.LookupParameter(cableNumberAndCrossSectionOfConductors).IsReadOnly)
                .ToList();


            foreach (var gaElementEquipment in _gaElementEquipments)
            {
                try
                {
                    if (gaElementEquipment.LookupParameter(cableNumberAndCrossSectionOfConductors) != null)
                    {
                        // Each read uses ?. so a missing parameter yields null instead of
                        // throwing; in the comparisons below a null counts as unequal to both 0
                        // and 1, and it prints as empty text in the result.
                        var cableMark = gaElementEquipment.LookupParameter("Марка проводника")?.AsString();
                        var cableNumber = gaElementEquipment.LookupParameter("Количество жил")?.AsInteger();
                        var cableRays = gaElementEquipment.LookupParameter("Количество лучей")?.AsInteger();
                        var cableConductorsNumber = gaElementEquipment.LookupParameter("Количество проводников")
                            ?.AsInteger();
                        var cableConductorsPeNumber = gaElementEquipment.LookupParameter("Количество проводников PE")
                            ?.AsInteger();
                        var cableCrossSection = gaElementEquipment.LookupParameter("Сечение проводника")?.AsDouble();
                        var cableCrossSectionPe = gaElementEquipment.LookupParameter("Сечение проводника PE")
                            ?.AsDouble();

                        // The eight branches are mutually exclusive: rays of 0 or 1 drop the
                        // leading rays prefix, a conductor count of 0 drops the count before the
                        // bracket, and a PE count or PE section of 0 drops the PE tail. Example:
                        // rays 2, conductors 3, cores 4, section 2.5, PE count 1, PE section 2.5
                        // gives 2х3(4х2.5)+1х2.5. With rays 1, conductors 0 and no PE it is just
                        // 4х2.5, and the doubles print with the current culture's decimal
                        // separator.
                        if (cableRays != 0 && cableRays != 1 && cableConductorsNumber != 0 &&
                            cableConductorsPeNumber != 0 &&
                            cableCrossSectionPe != 0)
                            _cableNumberAndCrossSectionOfConductors = $"{cableRays}х{cableConductorsNumber}({cableNumber}х{cableCrossSection})+{cableConductorsPeNumber}х{cableCrossSectionPe}";
                        if (cableRays != 0 && cableRays != 1 && cableConductorsNumber != 0 &&
                            (cableConductorsPeNumber == 0 ||
                             cableCrossSectionPe == 0))
                            _cableNumberAndCrossSectionOfConductors = $"{cableRays}х{cableConductorsNumber}({cableNumber}х{cableCrossSection})";
                        if (cableRays != 0 && cableRays != 1 && cableConductorsNumber == 0 &&
                            cableConductorsPeNumber != 0 &&
                            cableCrossSectionPe != 0)
                            _cableNumberAndCrossSectionOfConductors = $"{cableRays}х({cableNumber}х{cableCrossSection})+{cableConductorsPeNumber}х{cableCrossSectionPe}";
                        if (cableRays != 0 && cableRays != 1 && cableConductorsNumber == 0 &&
                            (cableConductorsPeNumber == 0 ||
                             cableCrossSectionPe == 0))
                            _cableNumberAndCrossSectionOfConductors = $"{cableRays}х({cableNumber}х{cableCrossSection})";
                        if ((cableRays == 0 || cableRays == 1) && cableConductorsNumber != 0 &&
                            cableConductorsPeNumber != 0 &&
                            cableCrossSectionPe != 0)
                            _cableNumberAndCrossSectionOfConductors = $"{cableConductorsNumber}({cableNumber}х{cableCrossSection})+{cableConductorsPeNumber}х{cableCrossSectionPe}";
                        if ((cableRays == 0 || cableRays == 1) && cableConductorsNumber == 0 &&
                            cableConductorsPeNumber != 0 &&
                            cableCrossSectionPe != 0)
                            _cableNumberAndCrossSectionOfConductors = $"{cableNumber}х{cableCrossSection}+{cableConductorsPeNumber}х{cableCrossSectionPe}";
                        if ((cableRays == 0 || cableRays == 1) && cableConductorsNumber != 0 &&
                            (cableConductorsPeNumber == 0 ||
                             cableCrossSectionPe == 0))
                            _cableNumberAndCrossSectionOfConductors = $"{cableConductorsNumber}({cableNumber}х{cableCrossSection})";
                        if ((cableRays == 0 || cableRays == 1) && cableConductorsNumber == 0 &&
                            (cableConductorsPeNumber == 0 ||
                             cableCrossSectionPe == 0))
                            _cableNumberAndCrossSectionOfConductors = $"{cableNumber}х{cableCrossSection}";

                        // Any exception here or in the reads above sends the annotation's id to
                        // error.Ids, and the loop moves on to the next annotation.
                        gaElementEquipment.LookupParameter(cableNumberAndCrossSectionOfConductors)
                            .Set(_cableNumberAndCrossSectionOfConductors);
                    }
                }
                catch (Exception)
                {
                    error.Ids.Add(gaElementEquipment.Id.IntegerValue);
                    continue;
                }
            }

            // Committing before the circuit transaction starts makes the composed texts readable
            // by the second pass.
            annotationTransaction.Commit();
        }

        using (var circuitTransaction = new Transaction(_doc, Name))
        {
            circuitTransaction.Start();
            if (_electricalSystems.Any())
                foreach (var electricalSystem in _electricalSystems)
                {
                    // Annotations are tried in list order, and only the first one whose circuit
                    // number matches is used; the break after the try ends the search even when
                    // copying failed.
                    foreach (var element in _gaElementEquipments)
                    {
                        // An annotation that lacks this parameter does not match any circuit.
                        if (element.LookupParameter("Номер цепи")?.AsString() ==
                            electricalSystem.CircuitNumber)
                        {
                            try
                            {
                                // These copies read annotation parameters without ?. so a missing
                                // length, mark or layout parameter, or an unknown circuit
                                // parameter name, throws and reports the circuit id; values
                                // written before the throw stay set.
                                electricalSystem.LookupParameter(_familyParameterNames.CableLength)
                                    .Set(element.LookupParameter("Длина проводника").AsDouble());
                                electricalSystem.LookupParameter(_familyParameterNames.CableMark)
                                    .Set(element.LookupParameter("Марка проводника").AsString());
                                // When the annotation lacks the composed-text parameter, a plain
                                // cores-х-section text is built from the two raw values instead.
                                if (element.LookupParameter(cableNumberAndCrossSectionOfConductors) != null)
                                    electricalSystem.LookupParameter(_familyParameterNames
                                            .CableNumberAndCrossSectionOfConductors)
                                        .Set(element.LookupParameter(cableNumberAndCrossSectionOfConductors)
                                            .AsString());
                                else
                                    electricalSystem.LookupParameter(_familyParameterNames
                                            .CableNumberAndCrossSectionOfConductors)
                                        .Set(element.LookupParameter("Количество жил").AsInteger()
                                             + "х" + element.LookupParameter("Сечение проводника")
                                                 .AsDouble());
                                electricalSystem.LookupParameter(_familyParameterNames.LayoutMethod)
                                    .Set(element.LookupParameter("Способ прокладки").AsString());
                            }
                            catch (Exception)
                            {
                                // Only one annotation is processed per circuit, so a circuit id is
                                // recorded here at most once.
                                error.Ids.Add(electricalSystem.Id.IntegerValue);
                            }


                            break;
                        }
                    }
                }

            circuitTransaction.Commit();
        }

        // Ids holds annotation ids from the first pass followed by circuit ids from the second; an
        // empty list means both passes wrote without exceptions.
        return error;
    }
}
