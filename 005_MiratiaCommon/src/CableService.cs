/*
 * Collects the model's generic annotation instances whose family name contains the cable marker
 * and wraps each one as a CableGroupData. It then parses a database string, split by four nested
 * separators, into CableData records. Each group cable that has a Bundle is matched against those
 * records by mark, vein count and cross section. The values from the best match are copied onto
 * the group cable, and the list of group cables is returned.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Miratia.Common
{
    /// <summary>
    /// Сервис по работе с данными о кабелях из базы данных
    /// </summary>
    public static class CableService
    {
        /// <summary>
        /// Возвращает список кабелей групп модели после обработки строки
        /// с базы данных и подстановки информации при необходимости
        /// </summary>
        public static List<CableData> GetCables(
            Document doc,
            string cableListDbManufacturerSelect,
            FamilyParameterData familyParameterNames)
        {
            var cableGroups = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_GenericAnnotation)
                .OfType<AnnotationSymbol>()
                .Where(e => ((FamilyInstance)e).Symbol.FamilyName.Contains("CYNENIA_Кабель") &&
                            e.LookupParameter("Номер цепи")?.AsString() != string.Empty &&
                            e.LookupParameter("Марка проводника")?.AsString() != string.Empty)
                .Select(e => new CableGroupData(e, familyParameterNames)).ToList();

            // разбирает строку с базы данных и возвращает объекты класса CableData
            var separatorFirst = "@@!!@@";
            // Each record is split again by the second separator: parts[1] holds the cable columns
            // and parts[2] the mark shared by every cable in the record. This indexing is outside
            // the try, so a record with fewer than three parts throws out of the method.
            var listOfLinesCableList = cableListDbManufacturerSelect.Split(new[] { separatorFirst }, StringSplitOptions.None);
            var cableModels = new List<CableData>();
            var cablesNotWork = new List<CableData>();
            // проходим по каждой строке и создаем объекты если нет ошибок
            foreach (var lineFromCableList in listOfLinesCableList)
            {
                var separatorSecond = "&&??&&";
                var parts = lineFromCableList.Split(new[] { separatorSecond }, StringSplitOptions.None);
                var markFromDb = parts[2];
                var workWithCablesParts = parts[1];
                var separatorThird = "<<@@>>";

                // The cable columns come in a fixed order: names, vein counts, cross sections,
                // weights, diameters and combustible mass. Each column is a list split by the
                // fourth separator, and the lists are read in parallel by index.
                var workWithTheCable = workWithCablesParts.Split(new[] { separatorThird }, StringSplitOptions.None);
                var separatorFourth = "<<&&>>";
                var names = workWithTheCable[0].Split(new[] { separatorFourth }, StringSplitOptions.None);
                var countsOfVeins = workWithTheCable[1].Split(new[] { separatorFourth }, StringSplitOptions.None);
                var crossSections = workWithTheCable[2].Split(new[] { separatorFourth }, StringSplitOptions.None);
                var weights = workWithTheCable[3].Split(new[] { separatorFourth }, StringSplitOptions.None);
                var diameters = workWithTheCable[4].Split(new[] { separatorFourth }, StringSplitOptions.None);
                var volumeOfCombustibleMasss = workWithTheCable[5].Split(new[] { separatorFourth }, StringSplitOptions.None);
                // The number of names sets the loop count. A shorter column throws at that index,
                // which lands in the catch below.
                for (int i = 0; i < names.Length; i++)
                {
                    CableData cable;
                    try
                    {
                        // A fixed "." decimal separator makes "2.5" parse the same under any
                        // culture. Spaces are stripped first, so "1 250.5" becomes 1250.5.
                        var formatProvider = new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." };
                        var countOfVeins = int.Parse(countsOfVeins[i]);
                        var crossSection = double.Parse(СlearString(crossSections[i]), formatProvider);
                        cable = new CableData(markFromDb, countOfVeins, crossSection)
                        {
                            Name = names[i],
                            Weight = double.Parse(СlearString(weights[i]), formatProvider),
                            Diameter = double.Parse(СlearString(diameters[i]), formatProvider),
                            VolumeOfCombustibleMass =
                                double.Parse(СlearString(volumeOfCombustibleMasss[i]), formatProvider)
                        };
                        cableModels.Add(cable);
                    }
                    catch (Exception)
                    {
                        // A cable whose fields fail to parse never enters cableModels, so it can
                        // never be chosen for substitution.
                        cablesNotWork.Add(new CableData(markFromDb, 0, 0));
                    }
                }
            }
            // выполняем подстановку
            var cablesInGroup = cableGroups.SelectMany(g => g.Cables).Where(c => c.Bundle != null).ToList();
            var applyGlass = "66";
            foreach (var cableInGroup in cablesInGroup)
            {
                // Cross sections are compared with exact double equality, so 2.5 from the database
                // matches only a group value that is exactly 2.5.
                var suitableCables = cableModels
                    .Where(dbCable => cableInGroup != null &&
                        cableInGroup.Mark == dbCable.Mark &&
                        cableInGroup.CountOfVeins == dbCable.CountOfVeins &&
                        cableInGroup.CrossSection == dbCable.CrossSection).ToList();
                if (!suitableCables.Any())
                {
                    continue;
                }

                // Names containing applyGlass take priority, and the smallest diameter wins within
                // the chosen set. Example: A (name contains it, 12.1) and B (10.0) gives A, while
                // B alone gives B.
                var priorityCables = suitableCables.Where(c => c.Name.Contains(applyGlass)).ToList();
                var selectedCable = priorityCables.Any() ?
                                    priorityCables.OrderBy(c => c.Diameter).FirstOrDefault() :
                                    suitableCables.OrderBy(c => c.Diameter).FirstOrDefault();
                if (selectedCable == null)
                {
                    continue;
                }

                // Only these four values are overwritten; mark, vein count and cross section keep
                // the group's values.
                cableInGroup.Name = selectedCable.Name;
                cableInGroup.Weight = selectedCable.Weight;
                cableInGroup.Diameter = selectedCable.Diameter;
                cableInGroup.VolumeOfCombustibleMass = selectedCable.VolumeOfCombustibleMass;
            }
            // A cable with no match is still returned, keeping its own name, weight and diameter.
            return cablesInGroup;
        }

        /// <summary>
        /// Only ordinary space characters are removed; tabs and other whitespace remain and can
        /// make the parse fail.
        /// </summary>
        private static string СlearString(string text)
        {
            var cleanString = text.Replace(" ", string.Empty);
            return cleanString;
        }
    }
}
