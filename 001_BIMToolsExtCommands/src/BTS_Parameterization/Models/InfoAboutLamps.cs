/*
 * Builds, for each MEP space and each room, a text summary of the lighting fixtures placed in it
 * and writes that text into a configured parameter. Execute first turns every lighting fixture
 * into InfoLamp records that carry its type mark, power in watts and height. It makes one record
 * per containing space and one per containing room, then passes the whole list to
 * SetInfoAboutLamps for each space and room. All writes run in one transaction, and any fixture or
 * target element that throws is recorded by id in the returned error instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_Parameterization.Models;

public class InfoAboutLamps : IParameterizationCommand
{
	private readonly Document _doc;
	private readonly FamilyParameterData _familyParameterNames;
	/// <summary>
	/// When true, lines whose lamps have a positive height also show that height in metres.
	/// </summary>
	private bool _isLuminaireHeight;

	public string Name { get; set; }

	public InfoAboutLamps(Document doc, FamilyParameterData familyParameterNames, bool isLuminaireHeight)
	{
		_doc = doc;
		_familyParameterNames = familyParameterNames;
		_isLuminaireHeight = isLuminaireHeight;
		Name = "Сведения о светильниках";
	}

	public ParameterizationError Execute()
	{
		var error = new ParameterizationError { CommandName = Name, Ids = [] };

		using (var t = new Transaction(_doc, Name))
		{
			t.Start();

			var spaces = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_MEPSpaces)
				.Cast<Space>().ToList();

			var rooms = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Rooms)
				.Cast<Room>().ToList();

			var lamps = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_LightingFixtures)
				.OfType<FamilyInstance>().ToList();

			// A fixture inside both a space and a room yields two records, and each record leaves
			// the other id at its default of 0.
			var infoLamps = new List<InfoLamp>();

			foreach (var lamp in lamps)
			{
				try
				{
					var familyType = lamp?.Symbol.Name;
					var typeMark = string.Empty;
					// Power stays 0 when neither the type nor the instance has the parameter, and
					// that later selects the formats without watts.
					double power = 0;
					var offset = new Offset(_doc, lamp);
					// Example: if HeightFromCleanFloor times MillimeterMultiplier comes to 2750,
					// height is 2.75; rounding to two places puts lamps at almost equal heights
					// into the same group later.
					var height = Math.Round(offset.HeightFromCleanFloor * MainConstants.MillimeterMultiplier / 1000, 2);

					// The type's parameter is preferred, and the instance is read only when the
					// type lacks it; power below follows the same order.
					if (lamp?.Symbol.LookupParameter(_familyParameterNames.TypeMark) is not null)
					{
						typeMark = lamp?.Symbol.LookupParameter(_familyParameterNames.TypeMark)?.AsString();
					}
					else if (lamp?.LookupParameter(_familyParameterNames.TypeMark) is not null)
					{
						typeMark = lamp?.LookupParameter(_familyParameterNames.TypeMark)?.AsString();
					}

					if (lamp?.Symbol.LookupParameter(_familyParameterNames.ElectricalPower) is not null)
					{
						power = lamp?.Symbol.LookupParameter(_familyParameterNames.ElectricalPower)?.AsDouble() ?? 0.0;
					}
					else if (lamp?.LookupParameter(_familyParameterNames.ElectricalPower) is not null)
					{
						power = lamp?.LookupParameter(_familyParameterNames.ElectricalPower)?.AsDouble() ?? 0.0;
					}

					power = UnitUtils.ConvertFromInternalUnits(power, UnitTypeId.Watts);

					if (lamp.Space is not null)
					{
						infoLamps.Add(new InfoLamp
						{
							TypeMark = typeMark,
							SpaceId = lamp.Space.Id.IntegerValue,
							Power = power,
							FamilyType = familyType,
							Height = height,
						});
					}

					if (lamp.Room is not null)
					{
						infoLamps.Add(new InfoLamp
						{
							TypeMark = typeMark,
							RoomId = lamp.Room.Id.IntegerValue,
							Power = power,
							FamilyType = familyType,
							Height = height,
						});
					}
				}
				catch (Exception)
				{
					// A fixture that throws anywhere above adds no record, so it is missing from
					// every summary.
					error.Ids.Add(lamp.Id.IntegerValue);
				}
			}

			foreach (var space in spaces)
			{
				SetInfoAboutLamps(error, infoLamps, space);
			}

			foreach (var room in rooms)
			{
				SetInfoAboutLamps(error, infoLamps, room);
			}

			t.Commit();
		}

		return error;
	}

	/// <summary>
	/// Builds the summary for one space or room. Records are grouped by SpaceId or RoomId depending
	/// on the element's kind, and only the group whose key equals the element's id is used. Inside
	/// it, lamps are grouped by family type, then height, then type mark, each level in ascending
	/// count order, and each innermost group adds one line. The text is written even when empty, so
	/// an element with no lamps gets its summary cleared.
	/// </summary>
	private void SetInfoAboutLamps(ParameterizationError parametrizationError, List<InfoLamp> infoLamps, Element element)
	{
		var resultMark = string.Empty;

		var value = element is Space
			? infoLamps.GroupBy(x => x.SpaceId)
			: infoLamps.GroupBy(x => x.RoomId);

		try
		{
			foreach (var lamps in value)
			{
				if (lamps.Key != element.Id.IntegerValue)
				{
					continue;
				}

				foreach (var typeNameLamps in lamps.GroupBy(t => t.FamilyType).OrderBy(l => l.Count()))
				{
					var mark = string.Empty;

					foreach (var heightLamps in typeNameLamps.GroupBy(l => l.Height).OrderBy(l => l.Count()))
					{
						foreach (var typeMarkLamps in heightLamps.GroupBy(l => l.TypeMark).OrderBy(l => l.Count()))
						{
							// An empty or null type mark falls back to the family type name.
							mark = string.IsNullOrEmpty(typeMarkLamps.First().TypeMark)
								? typeMarkLamps.First().FamilyType
								: typeMarkLamps.First().TypeMark;

							// Lamps in one group share family type, height and type mark but not
							// necessarily power, so the first lamp's power stands for the whole
							// group.
							if (typeMarkLamps.First().Power <= 0 && typeMarkLamps.First().Height > 0)
							{
								if (_isLuminaireHeight)
								{
									// Example: three fixtures marked A1 at 2.75 m with no power
									// and the flag on give "3-A1 / 2.75 м" followed by CRLF.
									resultMark += $"{typeMarkLamps.Count()}-{mark} / {typeMarkLamps.First().Height} м\r\n";
								}
								else
								{
									resultMark += $"{typeMarkLamps.Count()}-{mark}\r\n";
								}
							}
							else if (typeMarkLamps.First().Power > 0 && typeMarkLamps.First().Height <= 0)
							{
								resultMark += $"{typeMarkLamps.Count()}-{mark}, {typeMarkLamps.First().Power} Вт\r\n";
							}
							else if (typeMarkLamps.First().Power <= 0 && typeMarkLamps.First().Height <= 0)
							{
								resultMark  += $"{typeMarkLamps.Count()}-{mark}\r\n";
							}
							else
							{
								if (_isLuminaireHeight)
								{
									// Example: two fixtures marked B with 36 W at 3 m give "2-B,
									// 36 Вт / 3 м"; with the flag off the height part is dropped.
									resultMark += $"{typeMarkLamps.Count()}-{mark}, {typeMarkLamps.First().Power} Вт / {typeMarkLamps.First().Height} м\r\n";
								}
								else
								{
									resultMark += $"{typeMarkLamps.Count()}-{mark}, {typeMarkLamps.First().Power} Вт\r\n";
								}
							}
						}
					}
				}
			}

			// A missing target parameter makes LookupParameter return null, the Set call throws,
			// and the element's id is recorded below.
			element.LookupParameter(_familyParameterNames.InfoAboutLamps).Set(resultMark);
		}
		catch (Exception)
		{
			parametrizationError.Ids.Add(element.Id.IntegerValue);
		}
	}
}

/// <summary>
/// Describes one lighting fixture as seen from one space or room; each record sets only one of
/// SpaceId and RoomId.
/// </summary>
public class InfoLamp
{
	public int SpaceId { get; set; }

	public int RoomId { get; set; }

	public string TypeMark { get; set; }

	public double Power { get; set; }

	public string FamilyType { get; set; }

	public double Height { get; set; }
}
