/*
 * Collects the equipment elements assigned to one panel and turns each into an EquipmentData with
 * a module count and sizes in millimetres. The result is sorted by height, then width, then depth.
 * An element belongs to the panel when its "Принадлежность щиту" string equals panel.Name exactly.
 * As a side effect, the panel is flagged when any matching device has neither a width nor a module
 * count.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BIMTools.ExtCommands.BTS_SelectionElectricalPanels.Models;

namespace BIMTools.ExtCommands.BTS_SelectionElectricalPanels.Services
{
    public static class ElectricalPanelService //Класс для работы с данными электрощитов
    {
        public static List<EquipmentData> GetSortEquipments(List<Element> gaEquipments, ElectricalPanelData panel)
        {
            List<EquipmentData> allEquipmentsInRail = [];

            foreach (var eeEquipment in gaEquipments)
            {
                // LookupParameter returns null when the parameter is missing, so an element
                // without "Принадлежность щиту" does not match the panel.
                if (eeEquipment.LookupParameter("Принадлежность щиту")?.AsString() == panel.Name)
                {
                    var equipmentType = new EquipmentData();

                    // Both comparisons need the parameter to exist: a missing parameter gives
                    // null, null == 0 is false, and such an element falls through to the last
                    // branch.
                    if (eeEquipment.LookupParameter("Кол-во модулей")?.AsInteger() == 0 && eeEquipment.LookupParameter("Ширина (мм)")?.AsDouble() == 0)
                    {
                        // A device with zero modules and zero width gets a default footprint at 18
                        // mm per module: 6 × 18 = 108 mm on a modular panel, 3 × 18 = 54 mm
                        // otherwise. These widths are already in millimetres and are not
                        // converted.
                        if (panel.IsModular)
                        {
                            equipmentType.CountModules = 6;
                            equipmentType.Width = 108;
                        }
                        else
                        {
                            equipmentType.CountModules = 3;
                            equipmentType.Width = 54;
                        }

                        // The flag is only ever set here, never cleared, so it stays true if any
                        // one device takes the default size.
                        panel.DeviceWithoutWidthAndNumberOfModules = true;
                        equipmentType.Accessory = eeEquipment.LookupParameter("Принадлежность щиту")?.AsString();
                        equipmentType.Id = eeEquipment.Id.IntegerValue;
                        // Casting the nullable result to double throws InvalidOperationException
                        // when the height parameter is missing; the same holds for depth and width
                        // below.
                        equipmentType.Height = UnitUtils.ConvertFromInternalUnits((double)eeEquipment.LookupParameter("Высота (мм)")?.AsDouble(), UnitTypeId.Millimeters);
                        equipmentType.Depth = UnitUtils.ConvertFromInternalUnits((double)eeEquipment.LookupParameter("Глубина (мм)")?.AsDouble(), UnitTypeId.Millimeters);
                    }
                    else if (eeEquipment.LookupParameter("Кол-во модулей")?.AsInteger() > 0 && eeEquipment.LookupParameter("Ширина (мм)")?.AsDouble() == 0)
                    {
                        // This branch covers devices with modules but no width.
                        equipmentType.Accessory = eeEquipment.LookupParameter("Принадлежность щиту")?.AsString();
                        equipmentType.CountModules = eeEquipment.LookupParameter("Кол-во модулей")?.AsInteger() ?? 0;
                        equipmentType.Id = eeEquipment.Id.IntegerValue;
                        equipmentType.Height = UnitUtils.ConvertFromInternalUnits((double)eeEquipment.LookupParameter("Высота (мм)")?.AsDouble(), UnitTypeId.Millimeters);
                        // Width is derived from the module count, for example 4 modules × 18 = 72
                        // mm.
                        equipmentType.Width = 18 * (eeEquipment.LookupParameter("Кол-во модулей")?.AsInteger() ?? 0);
                        equipmentType.Depth = UnitUtils.ConvertFromInternalUnits((double)eeEquipment.LookupParameter("Глубина (мм)")?.AsDouble(), UnitTypeId.Millimeters);
                    }
                    else
                    {
                        // This branch covers any nonzero width, and also elements where a module
                        // or width parameter is missing; a missing module count becomes 0 through
                        // ?? 0.
                        equipmentType.Accessory = eeEquipment.LookupParameter("Принадлежность щиту")?.AsString();
                        equipmentType.CountModules = eeEquipment.LookupParameter("Кол-во модулей")?.AsInteger() ?? 0;
                        equipmentType.Id = eeEquipment.Id.IntegerValue;
                        equipmentType.Height = UnitUtils.ConvertFromInternalUnits((double)eeEquipment.LookupParameter("Высота (мм)")?.AsDouble(), UnitTypeId.Millimeters);
                        equipmentType.Width = UnitUtils.ConvertFromInternalUnits((double)eeEquipment.LookupParameter("Ширина (мм)")?.AsDouble(), UnitTypeId.Millimeters);
                        equipmentType.Depth = UnitUtils.ConvertFromInternalUnits((double)eeEquipment.LookupParameter("Глубина (мм)")?.AsDouble(), UnitTypeId.Millimeters);
                    }

                    allEquipmentsInRail.Add(equipmentType);
                }
            }


            // OrderBy and ThenBy are stable sorts, so devices with equal height, width and depth
            // keep the order of gaEquipments.
            var sortEquipments = allEquipmentsInRail
                .OrderBy(x => x.Height)
                .ThenBy(x => x.Width)
                .ThenBy(x => x.Depth)
                .ToList();

            return sortEquipments;
        }
    }
}
