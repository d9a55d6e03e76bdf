using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using Xunit;
using ZENVOBEX.ExtCommands.ZENVOBEX_KnkCalculateCableLengths;

namespace ZENVOBEX.Tests
{
    public class KnkCalculateCableLengthsTests
    {
        private const string Knk = "{name:'CYNENIA_КНК_Номер цепи',guid:'16c8a923-bc3a-46ef-86c0-c703dd3ae7f8',value:''}";
        private const string Route = "{id:20,class:'ConduitType',name:'CYNENIA_CN_с_Трасса кабельной линии',parameters:[{builtIn:'ALL_MODEL_DESCRIPTION',value:'в гофре'}]},";

        // A panel, a tray, an elbow, a second tray and a PVC conduit joined end to end; two sockets
        // on circuit ЩР1-1 and a light on ЩР1-2 (feet).
        private const string Network = Route +
            "{id:21,class:'ConduitType',name:'Труба ПВХ 20',parameters:[{builtIn:'ALL_MODEL_DESCRIPTION',value:'в трубе ПВХ'}]}," +
            "{id:102,class:'FamilyInstance',category:'OST_CableTrayFitting',location:{point:[20,0,10]},joined:[100,101],parameters:[" + Knk + "]," +
            "connectors:[{origin:[19,0,10],domain:'DomainCableTrayConduit'},{origin:[20,1,10],domain:'DomainCableTrayConduit'}]},";

        private static string Mep(long id, string cls, string from, string to, string more = "") =>
            $"{{id:{id},class:'{cls}',category:'OST_{cls}',location:{{curve:[[{from}],[{to}]]}},{more}parameters:[{Knk}," +
            "{builtIn:'RBS_CONDUIT_DIAMETER_PARAM',type:'Double',value:0.0656}]},";

        private static string Load(long id, string at) =>
            $"{{id:{id},class:'FamilyInstance',category:'OST_ElectricalFixtures',location:{{point:[{at}]}}}},";

        private static string Circuit(long id, string number, string loads) =>
            $"{{id:{id},class:'ElectricalSystem',category:'OST_ElectricalCircuit',panel:200,elements:[{loads}],parameters:[" +
            $"{{builtIn:'RBS_ELEC_CIRCUIT_NUMBER',value:'{number}'}},{{name:'CYNENIA_Длина проводника',type:'Double',value:0}}," +
            "{name:'CYNENIA_Способ прокладки',value:''}]},";

        /// <summary>Runs the command on every circuit ("Обработать все элементы"), or on the selected ones.</summary>
        private static Document Run(string elements, out Result result, string selection = "")
        {
            UserScript.Reset();
            var json = "{selection:[" + selection + "],elements:[{id:1,class:'ProjectInfo',category:'OST_ProjectInformation'}," +
                "{id:200,class:'FamilyInstance',category:'OST_ElectricalEquipment',name:'ЩР1',location:{point:[0,-3,5]}}," + elements + "]}";
            var doc = RevitHost.ModelFile.Read(JObject.Parse(json.Replace('\'', '"')), ".");
            UserScript.DialogAnswers.Enqueue(TaskDialogResult.CommandLink1);
            result = RevitHost.Program.Run(doc, typeof(Command).Assembly.Location, typeof(Command).FullName, out _);
            return doc;
        }

        private static string Text(Document doc, long id, string name) => doc.GetElement(new ElementId(id)).LookupParameter(name).AsString();
        private static double Length(Document doc, long id) => doc.GetElement(new ElementId(id)).LookupParameter("CYNENIA_Длина проводника").AsDouble();

        private static Document RunNetwork(out Result result) => Run(Network +
            Mep(100, "CableTray", "0,0,10", "19,0,10") + Mep(101, "CableTray", "20,1,10", "20,20,10", "joined:[103],") +
            Mep(103, "Conduit", "20,20,10", "30,20,10", "type:21,") +
            Load(201, "10,-2,1") + Load(202, "28,22,1") +
            "{id:203,class:'FamilyInstance',category:'OST_LightingFixtures',location:{point:[20,10,9]}}," +
            Circuit(300, "ЩР1-1", "201,202") + Circuit(301, "ЩР1-2", "203"), out result);

        [Fact]
        public void AllCircuits_GetLengthLayoutAndTheirNumbersOnTheRoute()
        {
            var doc = RunNetwork(out var result);

            Assert.Equal(Result.Succeeded, result);
            // Light: panel drop 8 ft and light drop 1 ft in the route type, 19 + 1.41 + 9 ft of tray.
            Assert.Equal(11.7087, Length(doc, 301), 3);
            Assert.Equal("лоток-9; в гофре16-3", Text(doc, 301, "CYNENIA_Способ прокладки"));
            Assert.Equal("ЩР1-1\nЩР1-2", Text(doc, 102, "CYNENIA_КНК_Номер цепи"));
            Assert.Equal("ЩР1-1", Text(doc, 103, "CYNENIA_КНК_Номер цепи"));
        }

        [Fact]
        public void Lengths_AreSummedPerLayingType_SharedTrayCountedOnce()
        {
            var doc = RunNetwork(out _);

            // Tray: 10 ft to the first socket, then 19 - 10 + 1.41 + 19 ft more: 12.01 m, not 15.
            // The panel drop (8 ft) and the first socket's drop (11 ft) go to the route type, the
            // second socket's drop (11 ft) leaves the PVC conduit and counts as PVC with its 8 ft.
            Assert.Equal("лоток-12; в трубе ПВХ16-6; в гофре16-6", Text(doc, 300, "CYNENIA_Способ прокладки"));
            Assert.Equal(23.5959, Length(doc, 300), 3);
        }

        [Fact]
        public void PathSearch_TakesTheShorterWayRoundARing()
        {
            // Four trays in a ring; the light is nearest the top tray at x = 33, so the way round
            // the right (35 + 10 + 2 ft) beats the left (5 + 10 + 38 ft).
            var doc = Run(Route + Mep(100, "CableTray", "-5,0,10", "35,0,10", "joined:[101,103],") +
                Mep(101, "CableTray", "35,0,10", "35,10,10", "joined:[102],") + Mep(102, "CableTray", "35,10,10", "-5,10,10", "joined:[103],") +
                Mep(103, "CableTray", "-5,10,10", "-5,0,10") + Load(201, "33,12,10") + Circuit(300, "1", "201"), out _);

            Assert.Equal(new[] { "1", "1", "1", "" }, new long[] { 100, 101, 102, 103 }.Select(id => Text(doc, id, "CYNENIA_КНК_Номер цепи")));
            Assert.Equal("лоток-14; в гофре16-3", Text(doc, 300, "CYNENIA_Способ прокладки"));
            Assert.Equal(17.3736, Length(doc, 300), 3);
        }

        [Fact]
        public void SecondLoadOnTheStartTray_GoesOnFromWhereThePanelEntersIt()
        {
            // The panel enters the tray 5 ft from its end: 8 ft of leg, 30 ft of tray and 11 ft to
            // each socket (60 ft), not 10 ft more round the tray's end.
            var doc = Run(Route + Mep(100, "CableTray", "-5,0,10", "40,0,10") + Load(201, "10,-2,1") + Load(202, "30,-2,1") +
                Circuit(300, "ЩР1-1", "201,202"), out _);

            Assert.Equal(18.288, Length(doc, 300), 3);
        }

        [Fact]
        public void SelectedCircuit_IsClearedFromTheTraysAsAWholeLine()
        {
            // Tray 101 is off the route of ЩР1-1: its ЩР1-1 goes, ЩР1-10 stays whole.
            var doc = Run(Route + Mep(100, "CableTray", "0,0,10", "19,0,10") + Load(201, "10,-2,1") + Circuit(300, "ЩР1-1", "201") +
                Mep(101, "CableTray", "0,30,10", "19,30,10").Replace("value:''", "value:'ЩР1-2\\nЩР1-10\\nЩР1-1'"), out _, "300");

            Assert.Equal("ЩР1-2\nЩР1-10", Text(doc, 101, "CYNENIA_КНК_Номер цепи"));
        }

        [Fact]
        public void WithoutTheRouteConduitType_AsksToLoadItAndWritesNothing()
        {
            var doc = Run(Mep(100, "CableTray", "0,0,10", "19,0,10") + Load(201, "10,-2,1") + Circuit(300, "1", "201"), out var result);

            Assert.Equal(Result.Cancelled, result);
            Assert.Contains(UserScript.Shown, s => s.Contains("Загрузите в модель короб"));
            Assert.Equal(0, Length(doc, 300));
            Assert.Equal("", Text(doc, 100, "CYNENIA_КНК_Номер цепи"));
        }
    }
}
