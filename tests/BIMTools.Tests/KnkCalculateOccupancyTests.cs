using Autodesk.Revit.UI;
using Xunit;

namespace BIMTools.Tests
{
    public class KnkCalculateOccupancyTests
    {
        [Fact]
        public void FillMassAndWeightComeFromTheCablesOfTheTrayCircuits()
        {
            var doc = ModelJson.Read("{activeView:1,answers:['CommandLink1'],elements:[{id:1,class:'ViewPlan'}," + CommandRun.ProjectInformationWithCatalogue + "," +
                CommandRun.Cable(71, "ГР1", 1, 3, 2.5) + "," + CommandRun.Cable(72, "ГР2", 2, 5, 4) + "," +
                CommandRun.Tray(30, "ГР1\\nГР2", 50, 100) + "," + CommandRun.Tray(31, "ГР7", 50, 100) + "," + CommandRun.Tray(32, "ГР2\\nГР8", 50, 100) + "]}");

            Assert.Equal(Result.Succeeded, doc.Run(new ExtCommands.BTS_KnkCalculateOccupancy.Command()));
            // Circles of 10.2, 14.5 and 14.5 mm in 50 x 100 mm: 8 %; masses and weights per cable over 1000.
            Assert.Equal(8, doc.Get(30).LookupParameter("CYNENIA_КНК_Заполняемость лотка (%)").AsDouble());
            Assert.Equal(0.64, doc.Get(30).LookupParameter("CYNENIA_КНК_Объём горючей массы (л/м)").AsDouble(), 9);
            Assert.Equal(0.79, doc.Get(30).LookupParameter("CYNENIA_КНК_Масса участка (кг/м)").AsDouble(), 9);
            // A circuit without cables leaves its tray as it was and is reported.
            Assert.Equal(0, doc.Get(31).LookupParameter("CYNENIA_КНК_Заполняемость лотка (%)").AsDouble());
            Assert.Contains(UserScript.Shown, s => s.Contains("Не найдены кабели:") && s.Contains("id 31") && s.Contains("ГР7"));
            // So does one without cables beside a circuit with two (ГР8 beside ГР2).
            Assert.Equal(0, doc.Get(32).LookupParameter("CYNENIA_КНК_Заполняемость лотка (%)").AsDouble());
            Assert.Contains(UserScript.Shown, s => s.Contains("id 32") && s.Contains("ГР8"));
        }
    }
}
