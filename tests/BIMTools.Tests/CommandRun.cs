using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Miratia.Common;

namespace BIMTools.Tests
{
    /// <summary>Runs a command on a stand-in model as its ribbon button does, and the shared pieces of the KNK models.</summary>
    internal static class CommandRun
    {
        public static Result Run(this Document doc, IExternalCommand command)
        {
            var message = "";
            return command.Execute(doc.CommandData(), ref message, new ElementSet());
        }

        /// <summary>Project information holding the chosen cable maker and its catalogue: two cables, their weights, diameters and combustible masses.</summary>
        public const string ProjectInformationWithCatalogue = "{id:2,class:'ProjectInfo',category:'OST_ProjectInformation',entities:[" +
            "{guid:'fc725aed-20ed-4d44-984c-522c476e3abc',field:'ManufNames_ManufacturerSelect_listCable',value:['АО ЭКЗ']}," +
            "{guid:'895e7aef-18fd-4e6c-b8f2-73af53f04aba',field:'Cable_ListDB_ManufacturerSelect_list',value:" +
            "'0&&??&&ВВГ 3х2.5<<&&>>ВВГ 5х4<<@@>>3<<&&>>5<<@@>>2.5<<&&>>4<<@@>>150<<&&>>320<<@@>>10.2<<&&>>14.5<<@@>>120<<&&>>260&&??&&ВВГ'}]}," +
            "{id:69,class:'Family',name:'CYNENIA_Кабель'},{id:70,class:'FamilySymbol',family:69,name:'Кабель'}";

        /// <summary>A scheme cable of a circuit: conductors cables of veins x section, mark ВВГ.</summary>
        public static string Cable(int id, string circuit, int conductors, int veins, double section) =>
            $"{{id:{id},class:'AnnotationSymbol',category:'OST_GenericAnnotation',type:70,view:1,parameters:[" +
            $"{{name:'Номер цепи',value:'{circuit}'}},{{name:'Марка проводника',value:'ВВГ'}}," +
            $"{{name:'Количество лучей',type:'Integer',value:1}},{{name:'Количество проводников',type:'Integer',value:{conductors}}}," +
            $"{{name:'Количество жил',type:'Integer',value:{veins}}},{{name:'Сечение проводника',type:'Double',value:{section.ToString(CultureInfo.InvariantCulture)}}}," +
            "{name:'Количество проводников PE',type:'Integer',value:0},{name:'Сечение проводника PE',type:'Double',value:0}]}";

        /// <summary>A 10 ft tray of the given size in millimetres carrying the circuits.</summary>
        public static string Tray(int id, string circuits, double heightMm, double widthMm)
        {
            string Feet(double mm) => (mm / MainConstants.MillimeterMultiplier).ToString(CultureInfo.InvariantCulture);
            return $"{{id:{id},class:'CableTray',category:'OST_CableTray',location:{{curve:[[0,0,3],[10,0,3]]}},height:{Feet(heightMm)},width:{Feet(widthMm)},parameters:[" +
                $"{{name:'CYNENIA_КНК_Номер цепи',value:'{circuits}'}},{{name:'Длина',type:'Double',value:10,builtIn:'RBS_CURVE_LENGTH_PARAM'}}," +
                "{name:'CYNENIA_КНК_Заполняемость лотка (%)',type:'Double',value:0},{name:'CYNENIA_КНК_Объём горючей массы (л/м)',type:'Double',value:0}," +
                "{name:'CYNENIA_КНК_Масса участка (кг/м)',type:'Double',value:0}]}";
        }
    }
}
