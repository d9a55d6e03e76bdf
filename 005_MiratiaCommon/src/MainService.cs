using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Threading;
using Autodesk.Revit.DB.Mechanical;

namespace Miratia.Common
{
    public static class MainService
    {
        public static List<string> AddParamsInProject(Document doc,
            List<SharedParameterData> parametersSettings,
            (List<string> NotContainsParameters, List<string> ContainsParameters) addParams)
        {
            // Names of parameters whose vary-between-groups setting could not be applied. These
            // are the only errors returned to the caller.
            var error = new List<string>();
            var errorCount = 0;
            // База параметров в открытом проекте
            if (File.Exists(doc.Application.SharedParametersFilename))
            {
                // Открываем файл общих параметров
                var sharedParametersFile = doc.Application.OpenSharedParameterFile();
                // Parameters not yet in the project are inserted, and those already present are
                // re-inserted. Both use the categories and group from the settings, all within one
                // transaction.
                var parametersSettingsNotContains =
                    parametersSettings.Where(x => addParams.NotContainsParameters.Contains(x.NameParam));
                var parametersSettingsContains =
                    parametersSettings.Where(x => addParams.ContainsParameters.Contains(x.NameParam));
                using (Transaction t = new Transaction(doc))
                {
                    t.Start("Добавление и изменение общих параметров в проекте");

                    foreach (var sharedParameter in parametersSettingsNotContains)
                    {
                        GetParameterDefinition(doc, sharedParametersFile, sharedParameter,
                            out var definition,
                            out var guid,
                            out var instanceBinding);
                        // Insert is used for new bindings and ReInsert for existing ones, so the
                        // two lists must not overlap. CompareParameters builds them that way.
                        doc.ParameterBindings.Insert(definition, instanceBinding, sharedParameter.BuiltInParameterGroup);
                        try
                        {
                            SetInstanceParamVaryBetweenGroupsBehavior(doc, guid);
                        }
                        catch (Exception)
                        {
                            error.Add(sharedParameter.NameParam);
                        }
                    }

                    foreach (var sharedParameter in parametersSettingsContains)
                    {
                        GetParameterDefinition(doc, sharedParametersFile, sharedParameter, out var definition,
                            out var guid,
                            out var instanceBinding);
                        doc.ParameterBindings.ReInsert(definition, instanceBinding, sharedParameter.BuiltInParameterGroup);
                        try
                        {
                            SetInstanceParamVaryBetweenGroupsBehavior(doc, guid);
                        }
                        catch (Exception)
                        {
                            error.Add(sharedParameter.NameParam);
                        }
                    }

                    t.Commit();
                }
            }
            else
            {
                MessageUtils.ShowErrorClose("Добавление параметров", "Отсутствует ФОП", null);
                errorCount++;
            }

            return error;
        }

        public static void AddRegularFieldToSchedule(ViewSchedule schedule, ElementId paramId)
        {
            var definition = schedule.Definition;
            // Adds nothing when the parameter is not among the schedule's schedulable fields.
            var sf = definition.GetSchedulableFields().FirstOrDefault(sf => sf.ParameterId == paramId);
            if (sf != null) definition.AddField(sf);
        }

        /// <summary>
        /// Метод принимает на вход коллекцию XYZ, которая представляет последовательность точек.
        /// Он вставляет дополнительные точки XYZ между соседними точками, которые не лежат на одной прямой,
        /// параллельной осям X или Y, чтобы участки между ними шли под прямыми углами.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="isExclude90"></param>
        /// <returns></returns>
        public static List<XYZ> AddSectionsBetweenPointsAtRightAngles(List<XYZ> points, bool isExclude90)
        {
            var result = new List<XYZ>();

            // Walks each pair of neighbouring points. The first point of each pair is copied,
            // intermediate corner points are added after it, and the final input point is appended
            // once after the loop.
            for (int i = 0; i < points.Count - 1; i++)
            {
                result.Add(points[i]);
                // Coordinates are rounded to 8 decimals before comparison so tiny floating noise
                // does not count as a difference between X, Y or Z.
                int digit = 8;
                var point1 = points[i];
                var x1 = Math.Round(point1.X, digit);
                var y1 = Math.Round(point1.Y, digit);
                var z1 = Math.Round(point1.Z, digit);
                var point2 = points[i + 1];
                var x2 = Math.Round(point2.X, digit);
                var y2 = Math.Round(point2.Y, digit);
                var z2 = Math.Round(point2.Z, digit);
                // Coincident neighbours add no corner points; the first one is still kept in the
                // result.
                if (point1.IsAlmostEqualTo(point2))
                {
                    continue;
                }

                // Same height: a segment already parallel to X or Y needs no corner. Otherwise one
                // corner is added, either at (x2, y2, z1) or at (x2, y1, z1) depending on
                // isExclude90. Example: from (0,0,0) to (3,4,0) with isExclude90 false, the corner
                // is (3,0,0).
                if (z1 == z2)
                {
                    if (x1 == x2 || y1 == y2) continue;
                    if (isExclude90)
                    {
                        if (x1 != x2 && y1 != y2)
                        {
                            var newPoint = new XYZ(point2.X, point2.Y, point1.Z);
                            result.Add(newPoint);
                        }
                    }
                    else
                    {
                        if (x1 != x2 && y1 != y2)
                        {
                            var newPoint = new XYZ(point2.X, point1.Y, point1.Z);
                            result.Add(newPoint);
                        }
                    }
                }
                else
                {
                    // Different heights with equal X: the corner is (x2, y1, z2), so the height
                    // change comes first and the Y run follows at the new height.
                    if (x1 == x2)
                    {
                        var newPoint = new XYZ(point2.X, point1.Y, point2.Z);
                        result.Add(newPoint);
                    }
                    else if (y1 == y2)
                    {
                        var newPoint = new XYZ(point1.X, point2.Y, point2.Z);
                        result.Add(newPoint);
                    }
                    else
                    {
                        if (isExclude90)
                        {
                            if (x1 != x2 && y1 != y2)
                            {
                                var newPoint = new XYZ(point2.X, point2.Y, point1.Z);
                                result.Add(newPoint);
                            }
                        }
                        else
                        {
                            if (x1 != x2 && y1 != y2)
                            {
                                var newPoint1 = new XYZ(point2.X, point1.Y, point1.Z);
                                var newPoint2 = new XYZ(point2.X, point2.Y, point1.Z);
                                result.Add(newPoint1);
                                result.Add(newPoint2);
                            }
                        }
                    }
                }
            }

            // The loop stops one point early, so the last input point is added here. An empty
            // input list makes Last() throw.
            result.Add(points.Last());
            return result;
        }

        public static void AddSharedParameterCYNENIAInFop(Document doc)
        {
            var groupName = "PRIVIBEX";

            ForgeTypeId parameterTypeId = SpecTypeId.String.Text;
            var opt = new ExternalDefinitionCreationOptions(string.Empty, parameterTypeId);

            DefinitionFile currentFile = doc.Application.OpenSharedParameterFile();
            // Uses the "PRIVIBEX" group in the shared parameter file, creating it if absent. Only
            // parameters whose names are not already in that group are added, so reruns do not
            // create duplicates.
            DefinitionGroup group = currentFile.Groups.get_Item(groupName) ?? currentFile.Groups.Create(groupName);

            List<string> groupDefinitionsNames = new List<string>();

            foreach (Definition definition in group.Definitions)
            {
                groupDefinitionsNames.Add((definition as ExternalDefinition)?.Name);
            }

            // Start a Revit Transaction for making changes to the project
            using (Transaction ts =
                   new Transaction(doc, "Добавление параметров в файл общих параметров *.txt"))
            {
                ts.Start();

                foreach (var sharedParameter in MainConstants.SharedParameters)
                {
                    if (groupDefinitionsNames.Contains(sharedParameter.NameParam) == false)
                    {
                        opt.Name = sharedParameter.NameParam;
                        opt.GUID = sharedParameter.Guid;
                        opt.Description = sharedParameter.Description;
                        group.Definitions.Create(opt);
                    }
                }

                ts.Commit();
            }
        }

        /// <summary>
        /// Метод для перемещения цепи в другой слот щита
        /// </summary>
        /// <param name="plugInName"></param>
        /// <param name="doc"></param>
        /// <param name="electricalSystem"></param>
        /// <param name="slotNumber"></param>
        public static void ChangeSlot(string plugInName, Document doc, ElectricalSystem electricalSystem, int slotNumber)
        {
            try
            {
                FamilyInstance panel = electricalSystem.BaseEquipment;
                // A panel schedule is matched to the panel by element name, so the first schedule
                // whose panel has the same name wins when names repeat.
                PanelScheduleView sheet = new FilteredElementCollector(doc)
                    .OfClass(typeof(PanelScheduleView))
                    .OfType<PanelScheduleView>()
                    .FirstOrDefault(v => doc.GetElement(v.GetPanel()).Name == panel.Name);
                if (sheet is null)
                {
                    // If the panel has no schedule yet, one is created from the template named
                    // "Силовой щит"; any exception raised along the way is shown as a warning
                    // instead of propagating.
                    PanelScheduleTemplate pst = new FilteredElementCollector(doc)
                        .OfClass(typeof(PanelScheduleTemplate))
                        .OfType<PanelScheduleTemplate>()
                        .FirstOrDefault(sh => sh.Name == "Силовой щит");
                    sheet = PanelScheduleView.CreateInstanceView(doc, pst.Id, panel.Id);
                }

                // If the circuit already starts at the requested slot, no move is made.
                int curStart = electricalSystem.StartSlot;
                if (curStart == slotNumber)
                {
                    return;
                }

                sheet.MoveSlotTo(curStart + 1, 2, slotNumber + 1, 2);
            }
            catch (Exception e)
            {
                MessageUtils.ShowWarningClose(plugInName, e.Message, null);
            }
        }

        /// <summary>
        /// Проверяет наличие схемы в элементе по guid.
        /// </summary>
        /// <param name="element">Элемент.</param>
        /// <param name="guid">Guid схемы.</param>
        /// <returns>True, если схема присутствует, иначе - false.</returns>
        public static bool CheckExtensibleStorage(Element element, string guid)
        {
            // Any failure, such as a bad guid string or a schema that is not registered, is
            // treated as "no entity" and returns false.
            try
            {
                var schema = Schema.Lookup(new Guid(guid));
                var entity = element.GetEntity(schema);
                if (entity.Schema != null) return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Метод удаляет из списка параметры, которые уже есть у элемента.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="requiredParameters"></param>
        public static void CheckParameters(Element element, List<string> requiredParameters)
        {
            List<string> parameters = element.Parameters.OfType<Parameter>()
                .Select(p => p.Definition.Name).ToList();

            // Iterates backwards so RemoveAt does not shift the indexes still to be visited.
            for (int j = requiredParameters.Count - 1; j >= 0; j--)
            {
                if (parameters.Contains(requiredParameters[j]))
                {
                    requiredParameters.RemoveAt(j);
                }
            }
        }

        /// <summary>
        /// Splits the configured names into those already in the project (intersection) and those
        /// still missing (configured minus project). Both results are free of duplicates because
        /// Intersect and Except return distinct values.
        /// </summary>
        public static (List<string> NotContainsParameters, List<string> ContainsParameters) CompareParameters(
            List<string> sharedParamsProj, List<string> parametersSettings)
        {
            var ContainsParameters = sharedParamsProj.Intersect(parametersSettings).ToList();
            var NotContainsParameters = parametersSettings.Except(sharedParamsProj).ToList();
            return (NotContainsParameters, ContainsParameters);
        }

        /// <summary>
        /// Configures one family preview view inside a single transaction. A 3D view named "Вид 1"
        /// is preferred, then the first sheet, then the first plan.
        /// </summary>
        public static void CreateCleanViewInFamily(string caption, UIDocument uiDoc, Document doc)
        {
            Color color1 = new Color(189, 209, 208);
            Color color2 = new Color(242, 242, 242);
            Color color3 = new Color(165, 165, 165);
            var setSkyColorOption = ViewDisplayBackground.CreateGradient(color1, color2, color3);
            XYZ origin = new XYZ(-0.663155056, 0.663155056, 0.663155056);
            XYZ forward = new XYZ(0.577350269, -0.577350269, -0.577350269);
            XYZ up = new XYZ(0.408248290, -0.408248290, 0.816496581);
            ViewOrientation3D orestationFar = new ViewOrientation3D(origin, up, forward);
            var hideCategories = new List<ElementId>
            {
                new ElementId(-2000530),
                new ElementId(BuiltInCategory.OST_CLines),
                new ElementId(-2007000),
                new ElementId(-2000925),
                new ElementId(BuiltInCategory.OST_Dimensions),
                new ElementId(-2001121),
            };
            // Temporary hiding takes category ids, so the ids of the filtered elements' categories
            // are collected, with duplicates included.
            var hiddenCategoryIds = new FilteredElementCollector(doc).WherePasses(new ElementMulticategoryFilter(hideCategories))
                .Select(x => x.Category.Id).ToList();
            var invisibleLineIds = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Lines).WhereElementIsNotElementType()
                .OfType<CurveElement>()
                .Where(x =>  x.LineStyle.Name == "<Невидимые линии>")
                .Select(y => y.Id).ToList();
            var extrusions = new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements()
                .OfType<Extrusion>()
                .Where(x => x.Subcategory?.Name == "Зоны обслуживания")
                .Select(y => y.Id).ToList();

            var viewModel3D = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Views).OfType<View3D>()
                .FirstOrDefault(x => x.Name == "Вид 1");
            var viewSheet = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Sheets).OfType<ViewSheet>().FirstOrDefault();
            var viewPlane = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Views).OfType<ViewPlan>().FirstOrDefault();
            using (Transaction t = new Transaction(doc))
            {
                t.Start(caption);
                if (viewModel3D != null)
                {
                    viewModel3D.Unlock();
                    viewModel3D.CropBoxActive = false;
                    viewModel3D.CropBoxVisible = false;
                    viewModel3D.SetBackground(setSkyColorOption);
                    viewModel3D.DisplayStyle = DisplayStyle.ShadingWithEdges;
                    viewModel3D.DetailLevel = ViewDetailLevel.Fine;
                    // The orientation looks along (1,-1,-1)/√3 from an isometric corner. It is
                    // saved and locked so the view keeps it.
                    viewModel3D.SetOrientation(orestationFar);
                    viewModel3D.SaveOrientationAndLock();
                    viewModel3D.Scale = 1;
                    viewModel3D.HideCategoriesTemporary(hiddenCategoryIds);
                    viewModel3D.HideElementsTemporary(invisibleLineIds);
                    viewModel3D.HideElementsTemporary(extrusions);
                    viewModel3D.TemporaryViewModes.PreviewFamilyVisibility = PreviewFamilyVisibilityMode.On;
                }
                else if (viewSheet != null)
                {
                    viewSheet.HideCategoriesTemporary(hiddenCategoryIds);
                    viewSheet.HideElementsTemporary(invisibleLineIds);
                    viewSheet.HideElementsTemporary(extrusions);
                    viewSheet.TemporaryViewModes.PreviewFamilyVisibility = PreviewFamilyVisibilityMode.On;
                }
                else
                {
                    // 2D
                    viewPlane.HideCategoriesTemporary(hiddenCategoryIds);
                    viewPlane.HideElementsTemporary(invisibleLineIds);
                    viewPlane.HideElementsTemporary(extrusions);
                    viewPlane.TemporaryViewModes.PreviewFamilyVisibility = PreviewFamilyVisibilityMode.On;
                }

                t.Commit();
            }
            int count = 0;
            // Switching and closing views can fail when there is no 3D view or a view cannot be
            // closed; such failures are swallowed so the setup transaction stays committed.
            try
            {
                uiDoc.ActiveView = viewModel3D;
                uiDoc.RequestViewChange(viewModel3D);
                uiDoc.GetOpenUIViews()
                    .Where(w => w.ViewId != viewModel3D.Id)
                    .ToList()
                    .ForEach(f => f.Close());
                uiDoc.RefreshActiveView();
            }
            catch (Exception e)
            {
                count++;
            }
        }

        public static ViewDrafting CreateDraftingView(Document doc, string viewDraftingName)
        {
            var existingView =
                new FilteredElementCollector(doc).OfClass(typeof(ViewDrafting))
                    .OfType<ViewDrafting>()
                    .FirstOrDefault(t =>
                        t.Name.Equals(viewDraftingName));
            // Returns an existing drafting view with this exact name; otherwise creates one at
            // scale 1. Returns null if the document has no drafting view family type.
            if (existingView is null)
            {
                var draftingViewType = new FilteredElementCollector(doc)
                    .OfClass(typeof(ViewFamilyType))
                    .OfType<ViewFamilyType>()
                    .FirstOrDefault(t =>
                        t.ViewFamily ==
                        ViewFamily.Drafting);
                if (draftingViewType is {})
                {
                    var newView = ViewDrafting.Create(doc, draftingViewType.Id);
                    newView.Name = viewDraftingName;
                    newView.Scale = 1;
                    doc.Regenerate();

                    return newView;
                }
            }

            return existingView;
        }

        /// <summary>
        /// Метод для создания электрической системы
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="panel"></param>
        /// <param name="familyInstances"></param>
        /// <returns></returns>
        public static ElectricalSystem CreateElectricalSystem(Document doc, FamilyInstance panel,
            List<FamilyInstance> familyInstances)
        {
            // Reverses the caller's list in place before collecting the ids, so the caller sees
            // the order changed.
            familyInstances.Reverse();
            List<ElementId> ids = familyInstances.Select(f => f.Id).ToList();
            // Creates a power circuit from the instances and connects it to the given panel.
            ElectricalSystem es = ElectricalSystem.Create(doc, ids, ElectricalSystemType.PowerCircuit);
            es.SelectPanel(panel);
            return es;
        }

        public static FamilyInstance CreateFamilyInstance(Document doc, XYZ location, FamilySymbol familySymbol, Level level)
        {
            // Inactive symbols must be activated and the document regenerated before an instance
            // can be placed.
            if (familySymbol is {} && familySymbol.IsActive == false)
            {
                familySymbol.Activate();
                doc.Regenerate();
            }
            
            // Without a level, the one whose project elevation is nearest to the point's Z is
            // used.
            if (level is null) level = GetClosestLevelToElement(doc, location);

            return doc.Create.NewFamilyInstance(location, familySymbol, level, StructuralType.NonStructural);
        }

        public static FamilyInstance CreateFamilyInstance(Document doc, XYZ location, FamilySymbol familySymbol)
        {
            if (familySymbol is {} && familySymbol.IsActive == false)
            {
                familySymbol.Activate();
                doc.Regenerate();
            }

            // Drafting views have no level, so the view-specific overload is used there; other
            // views place the instance on the active view's level.
            if (doc.ActiveView.ViewType == ViewType.DraftingView)
            {
                return doc.Create?.NewFamilyInstance(location, familySymbol, doc.ActiveView);
            }
            else
            {
                return doc.Create?.NewFamilyInstance(location, familySymbol, doc.ActiveView.GenLevel,
                    StructuralType.NonStructural);
            }
        }

        /// <summary>
        /// Создание одно категориальной спецификации
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static ViewSchedule CreateSingleCategorySchedule(Document doc)
        {
            using (Transaction t = new Transaction(doc, "Create single-category"))
            {
                t.Start();
                // Creates a key schedule for electrical equipment, with a timestamp suffix so each
                // name is unique. Every parameter element whose name contains "KT_" is added as a
                // field when it can be scheduled.
                var vs = ViewSchedule.CreateKeySchedule(doc, new ElementId(BuiltInCategory.OST_ElectricalEquipment));
                vs.Name = "CYNENIA_KT_Спецификация ЭОМ" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
                doc.Regenerate();
                var sharedStrings = new FilteredElementCollector(doc)
                    .WhereElementIsNotElementType()
                    .OfType<ParameterElement>().Where(e => e.Name.Contains("KT_")).ToList();

                foreach (var item in sharedStrings)
                {
                    AddRegularFieldToSchedule(vs, new ElementId(item.Id.IntegerValue));
                }

                t.Commit();
                return vs;
            }
        }

        /// <summary>
        /// Duplicates the first text type in the document under a new name and resets it to black,
        /// boxed, unbolded text with the given font and size in millimetres. If the document has no
        /// text type, or the duplicate fails, the method returns null.
        /// </summary>
        public static TextNoteType CreateTextNoteType(Document doc, string textName, string textFont, double textSize)
        {
            TextNoteType textNoteType = new FilteredElementCollector(doc)
                .OfClass(typeof(TextNoteType))
                .FirstElement() as TextNoteType;
            if (textNoteType != null)
            {
                if (textNoteType.Duplicate(textName) is TextNoteType newTextNoteType)
                {
                    var color = System.Drawing.Color.Black;
                    newTextNoteType.get_Parameter(BuiltInParameter.LINE_COLOR)
                        .Set(System.Drawing.ColorTranslator.ToWin32(color));
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_BOX_VISIBILITY)
                        .Set(1);
                    newTextNoteType.get_Parameter(BuiltInParameter.LEADER_VISIBILITY)
                        .Set(1);
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_BACKGROUND)
                        .Set(0);
                    newTextNoteType.get_Parameter(BuiltInParameter.PRIMARY_LINE_WEIGHT)
                        .Set(UnitUtils.ConvertToInternalUnits(0, UnitTypeId.Millimeters));
                    newTextNoteType.get_Parameter(BuiltInParameter.LINE_PEN)
                        .Set(ElementId.InvalidElementId);
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_FONT)
                        .Set(textFont);
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_SIZE)
                        .Set(UnitUtils.ConvertToInternalUnits(textSize, UnitTypeId.Millimeters));
                    // The tab size is twice the text size, converted to internal units.
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_TAB_SIZE)
                        .Set(UnitUtils.ConvertToInternalUnits(textSize * 2, UnitTypeId.Millimeters));
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_BOLD)
                        .Set(0);
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_ITALIC)
                        .Set(0);
                    newTextNoteType.get_Parameter(BuiltInParameter.TEXT_UNDERLINE)
                        .Set(0);
                    newTextNoteType.get_Parameter(BuiltInParameter.LINE_TAB_TEXT_PROPORTION_OF_WIDTH)
                        .Set(1);
                    return newTextNoteType;
                }
            }

            return null;
        }

        public static List<View> GetActivateViews(UIDocument uiDoc)
        {
            var doc = uiDoc.Document;
            // Only floor plan, ceiling plan and 3D views are returned, because only those get
            // halftone changes.
            var openViews = uiDoc.GetOpenUIViews()
                .Select(uIView => doc.GetElement(uIView.ViewId)).OfType<View>()
                .Where(v =>
                    v.ViewType == ViewType.FloorPlan || v.ViewType == ViewType.CeilingPlan || v.ViewType == ViewType.ThreeD)
                .ToList();
            return openViews;
        }

        public static Level GetClosestLevelToElement(Document doc, XYZ point)
        {
            var levels = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_Levels)
                .OfType<Level>()
                .ToList();

            Level closestLevel = null;
            double closestDistance = double.MaxValue;

            // Ties keep the first level found because only strictly smaller distances replace it.
            // If the document has no levels, null is returned.
            foreach (var level in levels)
            {
                if (level is null) continue;
                double distance = Math.Abs(level.ProjectElevation - point.Z);
                if (distance >= closestDistance) continue;
                closestLevel = level;
                closestDistance = distance;
            }

            return closestLevel;
        }

        public static Definition GetDefinitionParameter(DefinitionFile sharedParametersFile, string parameter)
        {
            Definition parameterDefinition = sharedParametersFile.Groups.Select(x => x.Definitions[parameter])
                .First(g => g != null);
            return parameterDefinition;
        }

        /// <summary>
        /// Метод для получения электрических систем из семейства
        /// </summary>
        /// <param name="familyInstance"></param>
        public static List<ElectricalSystem> GetElectricalSystemsFromFamilyInstances(
            FamilyInstance familyInstance,
            ElectricalEquipmentCircuitType electricalEquipmentCircuitType = ElectricalEquipmentCircuitType.All)
        {
            List<ElectricalSystem> resultSystems = new List<ElectricalSystem>();
            try
            {
                var mepModel = familyInstance.MEPModel;
                // Equipment with no assigned (outgoing) circuits returns every connected system
                // regardless of the requested type.
                if (mepModel?.GetElectricalSystems() is null) return resultSystems;
                if (mepModel.GetAssignedElectricalSystems() is null)
                {
                    resultSystems.AddRange(mepModel.GetElectricalSystems());
                    return resultSystems;
                }

                var allSystems = mepModel.GetElectricalSystems();
                var systemsOut = mepModel.GetAssignedElectricalSystems();
                // Incoming circuits are found by name: any connected system whose name matches an
                // outgoing one is excluded.
                var outElectricalSystemNames = systemsOut.Select(es => es.Name);
                var inElectricalSystems = allSystems.Where(es => !outElectricalSystemNames.Contains(es.Name)).ToList();
                switch (electricalEquipmentCircuitType)
                {
                    case ElectricalEquipmentCircuitType.All:
                        resultSystems.AddRange(allSystems);
                        break;
                    case ElectricalEquipmentCircuitType.Outgoing:
                        resultSystems.AddRange(systemsOut);
                        break;
                    case ElectricalEquipmentCircuitType.Incoming:
                        resultSystems.AddRange(inElectricalSystems);
                        break;
                    default:
                        resultSystems.AddRange(allSystems);
                        break;
                }
            }
            catch (Exception e)
            {
                throw;
            }

            return resultSystems;
        }

        /// <summary>
        /// Читает схему из элемента.
        /// </summary>
        /// <param name="element">Элемент.</param>
        /// <param name="schemaGuid">Guid схемы.</param>
        /// <param name="schemaFieldName">Имя поля схемы.</param>
        /// <returns>Листы прочитанной схемы.</returns>
        public static List<string> GetElementExtensibleStorageList(Element element, string schemaGuid, string schemaFieldName)
        {
            List<string> fieldsSettings = new List<string>();
            // On failure the user is told to open the settings, and an empty list is returned.
            try
            {
                var schema = Schema.Lookup(new Guid(schemaGuid));
                fieldsSettings = element.GetEntity(schema)
                    .Get<IList<string>>(schema.GetField(schemaFieldName)).ToList();
            }
            catch
            {
                MessageUtils.ShowWarningClose("Ошибка", "Ошибка", "Необходимо перейти на вкладку \"Miratia\"и нажать кнопку \"Настройки\"");
            }

            return fieldsSettings;
        }

        /// <summary>
        /// Picks the Russian noun form for a count from its last digit. Example: 21 gives one, 23
        /// gives two, 25 gives five, and 11 through 20 give five.
        /// </summary>
        public static string GetEndWord(int integer, string one, string two, string five)
        {
            // n is the last decimal digit of the number.
            int n = Convert.ToInt32(integer.ToString().ToCharArray().Last().ToString());
            // Zero, 5 to 20, and numbers of 20 or more ending in 0 or 5 to 9 take the "five" form.
            // This check runs first, so 12 to 14 never reach the "two" rule.
            if (integer >= 5 && integer <= 20 || integer == 0 || integer >= 20 && n >= 5 && n <= 9 || integer >= 20 && n == 0)
            {
                return five;
            }

            if (integer >= 2 && integer <= 4 || n >= 2 && n <= 4)
            {
                return two;
            }

            if (integer == 1 || n == 1)
            {
                return one;
            }

            return $" Сообщите код ошибки sdft8595-4240-4ac5-9c79-c953dfd571aa";
        }

        public static string GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());

            System.ComponentModel.DescriptionAttribute attribute
                = Attribute.GetCustomAttribute(fi, typeof(System.ComponentModel.DescriptionAttribute))
                    as System.ComponentModel.DescriptionAttribute;

            return attribute == null ? value.ToString() : attribute.Description;
        }

        public static List<string> GetExtensibleStorageListString(Element element, string schemaGuid, string schemaFieldName)
        {
            // A missing schema or entity gives an empty list. Any other failure becomes a generic
            // exception so the calculation stops.
            List<string> fieldSetting = new List<string>();
            try
            {
                var schema = Schema.Lookup(new Guid(schemaGuid));
                if (schema is null) return fieldSetting;
                var entity = element.GetEntity(schema);
                if (entity.Schema is null) return fieldSetting;
                var field = schema.GetField(schemaFieldName);
                fieldSetting = entity.Get<IList<string>>(field).ToList();
            }
            catch
            {
                throw new Exception("Расчёт прерван. Неверно заданы условия запроса ExtensibleStorageListGet");
            }

            return fieldSetting;
        }

        public static string GetExtensibleStorageString(Element element, string schemaGuid, string schemaFieldName)
        {
            // A missing schema or entity gives an empty string; other failures are rethrown as a
            // generic exception.
            string fieldSetting = string.Empty;
            try
            {
                var schema = Schema.Lookup(new Guid(schemaGuid));
                if (schema is null) return string.Empty;
                var entity = element.GetEntity(schema);
                if (entity.Schema is null) return string.Empty;
                var field = schema.GetField(schemaFieldName);
                fieldSetting = entity.Get<string>(field);
            }
            catch
            {
                throw new Exception("Расчёт прерван. Неверно заданы условия запроса ExtensibleStorageListGet");
            }

            return fieldSetting;
        }

        /// <summary>
        /// Collapses runs of names that differ only by a consecutive number after the last
        /// separator. Example, B-1 becomes "A-1...3" and "B-1".
        /// </summary>
        public static List<string> GetGroupedItems(List<string> inputList)
        {
            var sortUniqList = GetSortUniqList(inputList);
            var outputList = new List<string>();

            for (int i = 0; i < sortUniqList.Count; i++)
            {
                // Get SEPARATOR
                var lastSeparator = GetLastSeparator(sortUniqList[i]);
                // When a name has no separator, the '\0' sentinel is not found, the index is -1,
                // the pattern becomes empty and the whole name is compared as a number.
                var indexLastSeparator = sortUniqList[i].LastIndexOf(lastSeparator);
                var previousPattern = sortUniqList[i].Substring(0, indexLastSeparator + 1);
                var previous = sortUniqList[i].Substring(indexLastSeparator + 1);

                // Add current item from sortUniqList
                outputList.Add(sortUniqList[i]);

                // Enumerate forward auto incremented series
                while (i + 1 < sortUniqList.Count
                       && sortUniqList[i + 1].StartsWith(previousPattern)
                       && IsConsecutiveNumber(previous, sortUniqList[i + 1].Substring(indexLastSeparator + 1)))
                {
                    i++;
                    previous = sortUniqList[i].Substring(indexLastSeparator + 1);
                }

                // Only a run longer than one item gets the "...last" suffix added to its first
                // entry.
                if (outputList.Last() != sortUniqList[i])
                {
                    outputList[outputList.Count - 1] += "..." + previous; // Add last auto incremented item from series
                }
            }

            return outputList;
        }

        /// <summary>
        /// Рассчитывает точку вставки семейства.
        /// </summary>
        /// <param name="pointRevitLink">Точка из связанного файла.</param>
        /// <param name="familyInstanceLocationPoint">Координаты вставляемого объекта.</param>
        /// <param name="angle">Угол поворота.</param>
        /// <returns>Точка вставки объекта в модели.</returns>
        public static XYZ GetInsertPoint(XYZ pointRevitLink, XYZ familyInstanceLocationPoint, double angle)
        {
            // Rotates the local X and Y offset by the angle (in radians) around Z and adds it to
            // the linked point; Z offsets are added without rotation. Example: offset (1,0,0) at
            // angle π/2 gives linked point + (0,1,0).
            double x1 = pointRevitLink.X;
            double y1 = pointRevitLink.Y;
            double z1 = pointRevitLink.Z + familyInstanceLocationPoint.Z;
            double x = x1 + (familyInstanceLocationPoint.X * Math.Cos(angle)) - (familyInstanceLocationPoint.Y * Math.Sin(angle));
            double y = y1 + (familyInstanceLocationPoint.X * Math.Sin(angle)) + (familyInstanceLocationPoint.Y * Math.Cos(angle));
            return new XYZ(x, y, z1);
        }

        public static char GetLastSeparator(string word)
        {
            char lastSeparator = '\0';
            char[] separators = new char[] {
                '—', // em-dash (long)
                '–', // en-dash (long)
                '−', // minus (long)
                '-', // hyphen-minus (short)
                '_', // low line (short)
                '.', // period
                ',', // comma
                ';', // semicolon
                ':'  // colon
            };
            // Scans from the end, so the separator closest to the numeric suffix is returned, even
            // if another separator from the set appears earlier in the name.
            for (int i = word.Length - 1; i >= 0; i--)
            {
                if (separators.Contains(word[i]))
                {
                    lastSeparator = word[i];
                    break;
                }
            }
            return lastSeparator;
        }

        /// <summary>
        /// Метод для расчета длины между двумя точками в плоскости XY
        /// </summary>
        /// <param name="point1">Координаты первой точки</param>
        /// <param name="point2">Координаты второй точки</param>
        /// <returns></returns>
        public static double GetLengthBetweenTwoPoints(XYZ point1, XYZ point2)
        {
            // Height is ignored: only the horizontal distance is returned. Example: (0,0,0) to
            // (3,4,10) gives 5.
            return Math.Sqrt((Math.Pow((point2.X - point1.X), 2)) + (Math.Pow((point2.Y - point1.Y), 2)));
        }

        /// <summary>
        /// Получить имена параметров из хранилища
        /// </summary>
        /// <param name="projectInformation"></param>
        /// <returns></returns>
        public static FamilyParameterData GetParameterNamesFromExtensibleStorage(Element projectInformation)
        {
            // Reading the list throws if the query fails; a missing schema or entity returns an
            // empty list, which keeps every default name.
            List<string> listStrings = GetExtensibleStorageListString(
                projectInformation, // Элемент
                "44bf8d44-4a4a-4fde-ada8-cd7d802648c4", // Guid схемы
                "Param_Names_Storage_list"); // Имя записи схемы

            var paramsOutput = new FamilyParameterData()
            {
                Units = "ADSK_Единица измерения",
                Manufacturer = "ADSK_Завод-изготовитель",
                Name = "ADSK_Наименование",
                TypeMark = "ADSK_Марка",

                LoadName = "CYNENIA_Имя нагрузки",
                NumberOfTheSupplyCircuit = "CYNENIA_Номер питающей цепи",
                NumberOfTheOutgoingCircuit = "CYNENIA_Номер отходящей цепи",
                ElectricalPower = "ADSK_Номинальная мощность",
                CoefficientPower = "ADSK_Коэффициент мощности",
                NumOfPoles = "ADSK_Количество фаз",
                Voltage = "ADSK_Напряжение",
                SpaceArea = "CYNENIA_Площадь",
                RelativeElevation = "CYNENIA_Отметка от уровня",
                Elevation = "CYNENIA_Отметка от нуля",
                GroupName = "CYNENIA_Имя сборки (группы)",
                SpaceName = "CYNENIA_Имя пространства",
                LevelName = "CYNENIA_Имя уровня",
                ProductCode = "ADSK_Код изделия",
                InfoAboutLamps = MainConstants.ParNameCyneniaInfoAboutLamps,

                CableMark = "CYNENIA_Марка проводника",
                CableLength = "CYNENIA_Длина проводника",
                CableNumberAndCrossSectionOfConductors = "CYNENIA_Количество жил и сечение проводника",

                Quantity = "CYNENIA_Количество",
                CleanFloorElevation = "CYNENIA_Отметка от чистого пола",
                KnkCircuitNumber = "CYNENIA_КНК_Номер цепи",
                KnkVolumeOfCombustibleMass = "CYNENIA_КНК_Объём горючей массы (л/м)",
                KnkCableTrayOccupancy = "CYNENIA_КНК_Заполняемость лотка (%)",
                SpaceNumber = "CYNENIA_Номер пространства",
                KnkWeightSectionMass = "CYNENIA_КНК_Масса участка (кг/м)",

                Grouping = "ADSK_Группирование",
                Sorting = MainConstants.ParNameCyneniaSorting,
                LayoutMethod = "CYNENIA_Способ прокладки",

                IdRevitLink = "CYNENIA_Id связанного файла Revit",
                IdSource = "CYNENIA_Id исходного элемента",
                Journal = "CYNENIA_Отчёт о копировании",
                TaskTransfer = "CYNENIA_Транслировать в качестве задания",
                NameRevitLink = "CYNENIA_Имя связанного файла Revit",

                Position = "ADSK_Позиция",
                Mass = "ADSK_Масса_Текст",
                Note = "ADSK_Примечание",
                QuantityText = "CYNENIA_Количество",
                Bundle = "ADSK_Комплект",


            };

            // The stored list holds key and value pairs, with each key followed by its parameter
            // name. Keys that are not found leave the defaults set above.
            for (int i = 0; i < listStrings.Count; i++)
            {
                switch (listStrings[i])
                {
                    case "Param_name_0_for_Param_Names_Storage":
                        paramsOutput.Units = listStrings[i + 1];
                        break;

                    case "Param_name_1_for_Param_Names_Storage":
                        paramsOutput.Manufacturer = listStrings[i + 1];
                        break;

                    case "Param_name_2_for_Param_Names_Storage":
                        paramsOutput.Name = listStrings[i + 1];
                        break;

                    case "Param_name_3_for_Param_Names_Storage":
                        paramsOutput.TypeMark = listStrings[i + 1];
                        break;

                    case "Param_name_4_for_Param_Names_Storage":
                        paramsOutput.LoadName = listStrings[i + 1];
                        break;

                    case "Param_name_5_for_Param_Names_Storage":
                        paramsOutput.NumberOfTheSupplyCircuit = listStrings[i + 1];
                        break;

                    case "Param_name_6_for_Param_Names_Storage":
                        paramsOutput.NumberOfTheOutgoingCircuit = listStrings[i + 1];
                        break;

                    case "Param_name_7_for_Param_Names_Storage":
                        paramsOutput.ElectricalPower = listStrings[i + 1];
                        break;

                    case "Param_name_8_for_Param_Names_Storage":
                        paramsOutput.CoefficientPower = listStrings[i + 1];
                        break;

                    case "Param_name_9_for_Param_Names_Storage":
                        paramsOutput.NumOfPoles = listStrings[i + 1];
                        break;

                    case "Param_name_10_for_Param_Names_Storage":
                        paramsOutput.Voltage = listStrings[i + 1];
                        break;

                    case "Param_name_11_for_Param_Names_Storage":
                        paramsOutput.SpaceArea = listStrings[i + 1];
                        break;

                    case "Param_name_12_for_Param_Names_Storage":
                        paramsOutput.RelativeElevation = listStrings[i + 1];
                        break;

                    case "Param_name_13_for_Param_Names_Storage":
                        paramsOutput.Elevation = listStrings[i + 1];
                        break;

                    case "Param_name_14_for_Param_Names_Storage":
                        paramsOutput.GroupName = listStrings[i + 1];
                        break;

                    case "Param_name_15_for_Param_Names_Storage":
                        paramsOutput.SpaceName = listStrings[i + 1];
                        break;

                    case "Param_name_16_for_Param_Names_Storage":
                        paramsOutput.LevelName = listStrings[i + 1];
                        break;

                    case "Param_name_17_for_Param_Names_Storage":
                        paramsOutput.ProductCode = listStrings[i + 1];
                        break;

                    case "Param_name_18_for_Param_Names_Storage":
                        paramsOutput.InfoAboutLamps = listStrings[i + 1];
                        break;

                    case "Param_name_19_for_Param_Names_Storage":
                        paramsOutput.CableMark = listStrings[i + 1];
                        break;

                    case "Param_name_20_for_Param_Names_Storage":
                        paramsOutput.CableLength = listStrings[i + 1];
                        break;

                    case "Param_name_21_for_Param_Names_Storage":
                        paramsOutput.CableNumberAndCrossSectionOfConductors = listStrings[i + 1];
                        break;


                    case "Param_name_22_for_Param_Names_Storage":
                        paramsOutput.Quantity = listStrings[i + 1];
                        break;

                    case "Param_name_23_for_Param_Names_Storage":
                        paramsOutput.CleanFloorElevation = listStrings[i + 1];
                        break;

                    case "Param_name_24_for_Param_Names_Storage":
                        paramsOutput.KnkCircuitNumber = listStrings[i + 1];
                        break;

                    case "Param_name_25_for_Param_Names_Storage":
                        paramsOutput.KnkVolumeOfCombustibleMass = listStrings[i + 1];
                        break;

                    case "Param_name_26_for_Param_Names_Storage":
                        paramsOutput.KnkCableTrayOccupancy = listStrings[i + 1];
                        break;

                    case "Param_name_27_for_Param_Names_Storage":
                        paramsOutput.SpaceNumber = listStrings[i + 1];
                        break;

                    case "Param_name_28_for_Param_Names_Storage":
                        paramsOutput.KnkWeightSectionMass = listStrings[i + 1];
                        break;


                    case "Param_name_29_for_Param_Names_Storage":
                        paramsOutput.Grouping = listStrings[i + 1];
                        break;

                    case "Param_name_30_for_Param_Names_Storage":
                        paramsOutput.LayoutMethod = listStrings[i + 1];
                        break;


                    case "Param_name_31_for_Param_Names_Storage":
                        paramsOutput.IdRevitLink = listStrings[i + 1];
                        break;

                    case "Param_name_32_for_Param_Names_Storage":
                        paramsOutput.IdSource = listStrings[i + 1];
                        break;

                    case "Param_name_33_for_Param_Names_Storage":
                        paramsOutput.Journal = listStrings[i + 1];
                        break;

                    case "Param_name_34_for_Param_Names_Storage":
                        paramsOutput.TaskTransfer = listStrings[i + 1];
                        break;

                    case "Param_name_35_for_Param_Names_Storage":
                        paramsOutput.NameRevitLink = listStrings[i + 1];
                        break;


                    case "Param_name_36_for_Param_Names_Storage":
                        paramsOutput.Position = listStrings[i + 1];
                        break;

                    case "Param_name_37_for_Param_Names_Storage":
                        paramsOutput.Mass = listStrings[i + 1];
                        break;

                    case "Param_name_38_for_Param_Names_Storage":
                        paramsOutput.Note = listStrings[i + 1];
                        break;

                    case "Param_name_39_for_Param_Names_Storage":
                        paramsOutput.QuantityText = listStrings[i + 1];
                        break;
                    case "Param_name_40_for_Param_Names_Storage":
                        paramsOutput.Bundle = listStrings[i + 1];
                        break;

                    default:
                        break;
                }
            }

            return paramsOutput;
        }

        public static string GetPathDll()
        {
            string pathDLLFolder = Assembly.GetExecutingAssembly().Location;
            return pathDLLFolder;
        }

        /// <summary>
        /// Greedy nearest-neighbour ordering starting from startPoint. The passed list is emptied
        /// as points are taken, so callers lose their copy.
        /// </summary>
        public static List<XYZ> GetShortestPath(XYZ startPoint, List<XYZ> points)
        {
            var shortestPath = new List<XYZ>();
            var currentPoint = startPoint;

            while (points.Count > 0)
            {
                XYZ nearestPoint = null;
                double shortestDistance = double.MaxValue;

                foreach (var point in points)
                {
                    double distance = currentPoint.DistanceTo(point);
                    // On equal distances the earlier point in the list wins because only strictly
                    // shorter distances replace it.
                    if (distance >= shortestDistance)
                    {
                        continue;
                    }

                    shortestDistance = distance;
                    nearestPoint = point;
                        
                } 

                // nearestPoint stays null only when every distance is NaN or MaxValue; then the
                // loop stops instead of spinning forever.
                if (nearestPoint != null)
                {
                    shortestPath.Add(nearestPoint);
                    currentPoint = nearestPoint;
                    // Remove uses XYZ equality, so when duplicates exist the first matching point
                    // is removed.
                    points.Remove(nearestPoint);
                }
                else
                {
                    break;
                }
            }

            return shortestPath;
        }

        public static List<string> GetSortUniqList(this List<string> unsortedList)
        {
            // Sorting uses natural order, so "A-2" comes before "A-10", which lets consecutive
            // numbers end up next to each other for grouping.
            return unsortedList.Distinct().OrderBy(e => e, new NaturalStringComparer()).ToList();
        }

        public static void SetCulture()
        {
            // Texts and number formats follow the Russian culture, whatever the system's one is.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
        }

        public static string GetMiratiaFolder()
        {
            string roamingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string dirPath = Path.Combine(roamingPath, "Miratia");
            var folder = new DirectoryInfo(dirPath);
            if (folder.Exists) return dirPath;
            folder.Create();
            return dirPath;
        }

        /// <summary>
        /// Преобразует точку в соответствии с матрицей трансформации точки.
        /// </summary>
        /// <param name="transform">Матрица трансформации.</param>
        /// <param name="point">Точка для трансформации.</param>
        /// <returns>Преобразованная точка.</returns>
        public static XYZ GetTransformPoint(Transform transform, XYZ point)
        {
            XYZ vx = transform.BasisX;
            XYZ vy = transform.BasisY;
            XYZ vz = transform.BasisZ;
            XYZ origin = transform.Origin;
            // Builds a 3x4 matrix from the basis vectors and origin and multiplies it by the
            // homogeneous point (x, y, z, 1). The result is BasisX·x + BasisY·y + BasisZ·z +
            // Origin.
            double[,] am = new double[,] 
                { { vx.X, vy.X, vz.X, origin.X },
                { vx.Y, vy.Y, vz.Y, origin.Y },
                { vx.Z, vy.Z, vz.Z, origin.Z } };
            double[,] ap = new double[,] { { point.X }, { point.Y }, { point.Z }, { 1 } };
            double[,] ar = new double[3, 1];
            for (int i = 0; i < 3; ++i)
            {
                for (int j = 0; j < 1; ++j)
                {
                    for (int k = 0; k < 4; ++k)
                    {
                        ar[i, j] = ar[i, j] + am[i, k] * ap[k, j];
                    }
                }
            }
            double newX = ar[0, 0];
            double newY = ar[1, 0];
            double newZ = ar[2, 0];
            var resultPoint = new XYZ(newX, newY, newZ);
            return resultPoint;
        }

        public static List<List<CellData>> GetViewScheduleData(View view)
        {
            // Returns null for views that are not schedules. Hidden fields are skipped so the
            // column count matches the visible headings.
            if (view is ViewSchedule schedule)
            {
                var order = schedule.Definition.GetFieldOrder();
                var headerTexts = new List<string>();
                foreach (var fieldId in order)
                {
                    var field = schedule.Definition.GetField(fieldId);
                    if (field.IsHidden) continue;
                    var text = field.ColumnHeading;
                    headerTexts.Add(text);
                }

                var table = new List<List<CellData>>();
                var section = schedule.GetTableData().GetSectionData(SectionType.Body);
                int rowCount = section.LastRowNumber;
                if (section is { })
                {
                    for (int r = 0; r <= rowCount; r++)
                    {
                        var row = new List<CellData>();
                        for (int c = 0; c < headerTexts.Count; c++)
                        {
                            var cell = new CellData()
                            {
                                Value = schedule.GetCellText(SectionType.Body, r, c),
                                FontHorizontalAlignment = section.GetTableCellStyle(r, c).FontHorizontalAlignment,
                                Width = section.GetColumnWidth(c)
                            };
                            // Empty cell text is stored as an empty string so consumers never see
                            // null values.
                            cell.Value ??= string.Empty;
                            row.Add(cell);
                        }

                        table.Add(row);
                    }
                }

                // When the schedule hides its own header row, the field headings are added as a
                // left-aligned first row so the exported table still has titles.
                if (schedule.Definition.ShowHeaders == false)
                {
                    var headerRow = new List<CellData>();
                    for (int i = 0; i < headerTexts.Count; i++)
                    {
                        headerRow.Add(new CellData()
                        {
                            Value = headerTexts[i],
                            FontHorizontalAlignment = HorizontalAlignmentStyle.Left,
                            Width = section.GetColumnWidth(i)
                        });
                    }

                    table.Insert(0, headerRow);
                }

                return table;
            }

            return null;
        }

        /// <summary>
        /// Вставка текстовой заметки в проект
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="insertionPoint"></param>
        /// <param name="text"></param>
        /// <param name="textSize"></param>
        /// <returns></returns>
        public static TextNote InsertTextNote(Document doc, XYZ insertionPoint, string text, double textSize)
        {
            // Ensures the five standard CYNENIA text types exist, creating any that are missing from
            // the first text type in the document. This is done before choosing the one that
            // matches textSize.
            var fec = new FilteredElementCollector(doc).OfClass(typeof(TextNoteType));
            var textNoteTypeId03 = fec.FirstOrDefault(t => t.Name == "CYNENIA_0.3")?.Id;
            var textNoteTypeId18 = fec.FirstOrDefault(t => t.Name == "CYNENIA_1.8")?.Id;
            var textNoteTypeId25 = fec.FirstOrDefault(t => t.Name == "CYNENIA_2.5")?.Id;
            var textNoteTypeId35 = fec.FirstOrDefault(t => t.Name == "CYNENIA_3.5")?.Id;
            var textNoteTypeId500 = fec.FirstOrDefault(t => t.Name == "CYNENIA_5.0")?.Id;
            if (textNoteTypeId03 is null)
            {
                textNoteTypeId03 = CreateTextNoteType(doc, "CYNENIA_0.3", "Arial Narrow", 0.3).Id;
            }

            if (textNoteTypeId18 is null)
            {
                textNoteTypeId18 = CreateTextNoteType(doc, "CYNENIA_1.8", "Arial Narrow", 1.8).Id;
            }

            if (textNoteTypeId25 is null)
            {
                textNoteTypeId25 = CreateTextNoteType(doc, "CYNENIA_2.5", "Arial Narrow", 2.5).Id;
            }

            if (textNoteTypeId35 is null)
            {
                textNoteTypeId35 = CreateTextNoteType(doc, "CYNENIA_3.5", "Arial Narrow", 3.5).Id;
            }

            if (textNoteTypeId500 is null)
            {
                textNoteTypeId500 = CreateTextNoteType(doc, "CYNENIA_5.0", "Arial Narrow", 5).Id;
            }
            
            // Only the listed sizes produce a note; any other value returns null after the types
            // are ensured. Sizes 2.51 and 5.01 act as variants with different alignment.
            switch (textSize)
            {
                case 0.3:
                    var optionsText03 = new TextNoteOptions(textNoteTypeId03)
                    {
                        HorizontalAlignment = HorizontalTextAlignment.Center,
                        VerticalAlignment = VerticalTextAlignment.Middle,
                        Rotation = 0,
                    };
                    return TextNote.Create(doc, doc.ActiveView.Id, insertionPoint, text, optionsText03);
                case 1.8:
                    var optionsText18 = new TextNoteOptions(textNoteTypeId18)
                    {
                        HorizontalAlignment = HorizontalTextAlignment.Center,
                        VerticalAlignment = VerticalTextAlignment.Middle,
                        Rotation = 0,
                    };
                    return TextNote.Create(doc, doc.ActiveView.Id, insertionPoint, text, optionsText18);
                case 2.5:
                    var optionsText25 = new TextNoteOptions(textNoteTypeId25)
                    {
                        HorizontalAlignment = HorizontalTextAlignment.Left,
                        VerticalAlignment = VerticalTextAlignment.Top,
                        Rotation = 0,
                    };
                    return TextNote.Create(doc, doc.ActiveView.Id, insertionPoint, text, optionsText25);
                case 2.51:
                    var optionsText25b = new TextNoteOptions(textNoteTypeId18)
                    {
                        HorizontalAlignment = HorizontalTextAlignment.Left,
                        VerticalAlignment = VerticalTextAlignment.Top,
                        Rotation = 0,
                    };
                    return TextNote.Create(doc, doc.ActiveView.Id, insertionPoint, text, optionsText25b);
                case 3.5:
                    var optionsText35 = new TextNoteOptions(textNoteTypeId35)
                    {
                        HorizontalAlignment = HorizontalTextAlignment.Center,
                        VerticalAlignment = VerticalTextAlignment.Middle,
                        Rotation = 0,
                    };
                    return TextNote.Create(doc, doc.ActiveView.Id, insertionPoint, text, optionsText35);
                case 5.01:
                    var optionsText500 = new TextNoteOptions(textNoteTypeId500)
                    {
                        HorizontalAlignment = HorizontalTextAlignment.Right,
                        VerticalAlignment = VerticalTextAlignment.Middle,
                        Rotation = 0,
                    };
                    return TextNote.Create(doc, doc.ActiveView.Id, insertionPoint, text, optionsText500);
            }

            return null;
        }

        public static bool IsConsecutiveNumber(string previous, string current)
        {
            try
            {
                int previousNumber = int.Parse(previous);
                int currentNumber = int.Parse(current);

                return currentNumber - previousNumber == 1;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Метод предназначенный для чтения информации из Extensible Storage.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="guid"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string ReadExtensibleStorage(Element element, string guid, string fieldName)
        {
            // No checks are made here: a missing schema, entity or field throws to the caller.
            Schema schema = Schema.Lookup(new Guid(guid));
            Entity entity = element.GetEntity(schema);
            Field field = schema.GetField(fieldName);
            string index = entity.Get<string>(field);
            return index;
        }

        public static IList<int> ReadExtensibleStorage(Element element, string schemaGuid, string fieldName, bool old)
        {
            Schema schema = Schema.Lookup(new Guid(schemaGuid));
            Entity entity = element.GetEntity(schema);
            Field field = schema.GetField(fieldName);
            IList<int> index = entity.Get<IList<int>>(field);
            return index;
        }

        /// <summary>
        /// Читает схему из элемента.
        /// </summary>
        /// <param name="element">Элемент.</param>
        /// <param name="schemaGuid">Guid схемы.</param>
        /// <param name="settings">Настройки для чтения.</param>
        /// <returns>Листы прочитанной схемы.</returns>
        public static List<ExtensibleStorageData> ReadExtensibleStorage(Element element, string schemaGuid,
            List<ExtensibleStorageData> settings)
        {
            var schema = Schema.Lookup(new Guid(schemaGuid));
            var entity = element.GetEntity(schema);
            var result = new List<ExtensibleStorageData>();
            foreach (var setting in settings)
            {
                var field = schema.GetField(setting.FiledName);
                setting.FiledSettings = entity.Get<IList<string>>(field);
            }

            return result;
        }

        /// <summary>
        /// Метод для чтения текстового файла линия за линией
        /// </summary>
        /// <param name="filePathTxt"></param>
        /// <returns></returns>
        public static ArrayList ReadTxt(string filePathTxt)
        {
            // Reads with the system ANSI code page, not UTF-8, so the file must be saved in that
            // encoding.
            StreamReader streamReader = new StreamReader(filePathTxt, System.Text.Encoding.Default);
            string line = string.Empty;
            ArrayList textFile = new ArrayList();
            while (line != null)
            {
                line = streamReader.ReadLine();
                if (line != null)
                {
                    textFile.Add(line);
                }
            }

            streamReader.Close();
            return textFile;
        }

        /// <summary>
        /// Метод предназначенный для удаления информации из Extensible Storage.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="schemaGuid"></param>
        public static void RemoveExtensibleStorage(Element element, string schemaGuid)
        {
            // Removal errors, such as a missing schema or an invalid guid, are ignored.
            try
            {
                Schema schemaToRemove = Schema.Lookup(new Guid(schemaGuid));
                element.DeleteEntity(schemaToRemove);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Метод сброса настроек полутонов
        /// </summary>
        /// <param name="uIDoc"></param>
        /// <exception cref="Exception"></exception>
        public static void ResetHalftoneSettings(UIDocument uIDoc)
        {
            try
            {
                Document doc = uIDoc.Document;
                List<View> openViews = GetActivateViews(uIDoc);
                using (Transaction t = new Transaction(doc))
                {
                    t.Start("Сброс настроек полутонов");
                    foreach (View view in openViews)
                    {
                        // Clears overrides for every categorized element in each open plan,
                        // ceiling or 3D view. Elements that reject overrides are skipped.
                        var elements = new FilteredElementCollector(doc, view.Id)
                            .ToElements().Where(e => e.Category is not null)
                            .ToList();

                        foreach (Element element in elements)
                        {
                            try
                            {
                                view.SetElementOverrides(element.Id, new OverrideGraphicSettings());
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }

                    t.Commit();
                }
            }
            catch (Exception _)
            {
                throw;
            }
        }

        public static void SaveToTextFile(UIDocument uiDoc, string caption, string commandName, string report)
        {
            // The report goes to My Documents, and a timestamp in the name keeps earlier reports
            // from being overwritten.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var path = Path.Combine(folder,
                $"CYNENIA_{commandName}_Report_{uiDoc.Document.Title}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.txt");

            using (StreamWriter sw = new StreamWriter(path, false))
            {
                sw.WriteLine(report);
            }

            TaskDialog taskDialog = new TaskDialog(caption)
            {
                MainInstruction = "Отчёт сохранён",
                MainContent = "Открыть папку с файлом?",
                CommonButtons = TaskDialogCommonButtons.No | TaskDialogCommonButtons.Yes,
                DefaultButton = TaskDialogResult.No
            };

            if (taskDialog.Show() == TaskDialogResult.Yes)
            {
                System.Diagnostics.Process.Start("explorer.exe", folder);
            }
        }

        /// <summary>
        /// Выбор файла по расширению
        /// </summary>
        /// <param name="fileType">pdf</param>
        /// <param name="expansion">pdf</param>
        /// <returns></returns>
        public static string SelectFile(string fileType, string expansion)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog { Multiselect = false };
            dlg.Filter =
                $"{fileType}(.{expansion})|*.{expansion}";

            // If the dialog is cancelled, FileName is an empty string and FileNames is empty.
            dlg.ShowDialog();
            return dlg.FileName;
        }

        public static List<string> SelectFiles(string fileType, string expansion)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog { Multiselect = true };
            dlg.Filter =
                $"{fileType}(.{expansion})|*.{expansion}";

            dlg.ShowDialog();
            return dlg.FileNames.Select(x => x.ToString()).ToList();
        }

        /// <summary>
        /// Метод предназначенный для установки настроек полутонов
        /// </summary>
        /// <param name="uIDoc"></param>
        /// <param name="selectedIds"></param>
        /// <param name="mode"></param>
        /// <exception cref="Exception"></exception>
        public static void SetHalftoneSettings(UIDocument uIDoc, List<ElementId> selectedIds, int mode)
        {
            try
            {
                Document doc = uIDoc.Document;
                using (Transaction t = new Transaction(doc))
                {
                    t.Start("Установка настроек полутонов");
                    List<View> openViews = GetActivateViews(uIDoc);
                    foreach (View view in openViews)
                    {
                        var colorMagenta = new Autodesk.Revit.DB.Color(255, 0, 255);
                        var magentaOverride = new OverrideGraphicSettings();
                        magentaOverride.SetProjectionLineColor(colorMagenta);
                        magentaOverride.SetHalftone(false);

                        var color = new Autodesk.Revit.DB.Color(0, 0, 0);

                        var blackOverride = new OverrideGraphicSettings();
                        blackOverride.SetProjectionLineColor(color);
                        blackOverride.SetProjectionLineWeight(1);
                        blackOverride.SetHalftone(true);
                        var elements = new FilteredElementCollector(doc, view.Id)
                            .WhereElementIsNotElementType()
                            .ToElements().Where(e => e.Category is not null).ToList();
                        // Mode 1 resets the selected elements and colours them magenta, leaving
                        // the others untouched. Mode 2 also turns every unselected element black
                        // and halftone. Any other mode changes nothing.
                        switch (mode)
                        {
                            case 1:
                                foreach (Element element in elements)
                                {
                                    try
                                    {
                                        if (!selectedIds.Contains(element.Id))
                                        {
                                            continue;
                                        }

                                        view.SetElementOverrides(element.Id, new OverrideGraphicSettings());
                                        view.SetElementOverrides(element.Id, magentaOverride);
                                    }
                                    catch
                                    {
                                        // ignored
                                    }
                                }

                                break;

                            case 2:
                                foreach (Element element in elements)
                                {
                                    try
                                    {
                                        if (selectedIds.Contains(element.Id))
                                        {
                                            view.SetElementOverrides(element.Id, magentaOverride);
                                        }
                                        else
                                        {
                                            view.SetElementOverrides(element.Id, blackOverride);
                                        }
                                    }
                                    catch
                                    {
                                        // ignored
                                    }
                                }

                                break;
                        }
                    }

                    t.Commit();
                }
            }
            catch (Exception _)
            {
                throw;
            }
        }

        public static void SetInstanceParamVaryBetweenGroupsBehavior(Document doc, Guid guid,
            bool allowVaryBetweenGroups = true)
        {
            // Returns quietly when the guid is not a shared parameter in this document. The
            // definition is only changed when its current setting differs.
            var sharedParameterElement = SharedParameterElement.Lookup(doc, guid);
            if (sharedParameterElement is null)
            {
                return;
            }

            var internalDefinition = sharedParameterElement.GetDefinition();
            if (internalDefinition.VariesAcrossGroups != allowVaryBetweenGroups)
            {
                internalDefinition.SetAllowVaryBetweenGroups(doc, allowVaryBetweenGroups);
            }
        }

        /// <summary>
        /// Записывает список целых чисел как поле схемы указанного элемента.
        /// </summary>
        /// <param name="element">Элемент, в который записывается схема.</param>
        /// <param name="schemaGuid">Guid схемы.</param>
        /// <param name="schemaName">Имя схемы.</param>
        /// <param name="fieldName">Имя поля схемы.</param>
        /// <param name="list">Список целых чисел, записываемых в схему.</param>
        public static void WriteExtensibleStorage(Autodesk.Revit.DB.Document doc, Element element, string schemaGuid,
            string schemaName,
            string fieldName, IList<int> list, bool old = false)
        {
            // The schema is looked up by guid and built only if absent, and a new entity replaces any
            // stored one. The write runs in its own transaction, so the caller must not already
            // have one open.
            Schema schema = Schema.Lookup(new Guid(schemaGuid));
            if (schema is null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(new Guid(schemaGuid));
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.AddArrayField(fieldName, typeof(int));
                schemaBuilder.SetSchemaName(schemaName);
                schema = schemaBuilder.Finish();
            }
            Field field = schema.GetField(fieldName);
            Entity entity = new Entity(schema);
            entity.Set(field, list);
            using (Transaction ts = new Transaction(doc))
            {
                ts.Start("Write " + schemaName);
                element.SetEntity(entity);
                ts.Commit();
            }
        }

        /// <summary>
        /// Записывает JSON структуру в поле схемы указанного элемента.
        /// </summary>
        /// <param name="element">Элемент, в который записывается схема.</param>
        /// <param name="guid">Guid схемы.</param>
        /// <param name="schemaName">Имя схемы.</param>
        /// <param name="fieldName">Имя поля схемы.</param>
        public static void WriteExtensibleStorage(Document doc, Element element, string json, string guid,
            string schemaName,
            string fieldName)
        {
            // Same pattern as the integer list write, but it stores one string field holding the
            // JSON.
            Schema schema = Schema.Lookup(new Guid(guid));
            if (schema is null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(new Guid(guid));
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.AddSimpleField(fieldName, typeof(string));
                schemaBuilder.SetSchemaName(schemaName);
                schema = schemaBuilder.Finish();
            }
            Field field = schema.GetField(fieldName);
            Entity entity = new Entity(schema);
            entity.Set(field, json);
            using (Transaction ts = new Transaction(doc))
            {
                ts.Start("Write" + schemaName);
                element.SetEntity(entity);
                ts.Commit();
            }
        }

        private static void GetParameterDefinition(Document doc, DefinitionFile sharedParametersFile,
            SharedParameterData sharedParameter,
            out Definition definition,
            out Guid guid,
            out InstanceBinding instanceBinding)
        {
            // The first group in the shared parameter file that contains the name supplies the
            // definition; First throws if no group has it.
            definition = sharedParametersFile.Groups.Select(x => x.Definitions[sharedParameter.NameParam])
                .First(g => g != null);
            ExternalDefinition externalDefinition = definition as ExternalDefinition;
            guid = externalDefinition.GUID;
            CategorySet categories = doc.Application.Create.NewCategorySet();
            // The binding is created for every category listed in the settings for this parameter.
            foreach (BuiltInCategory builtInCategory in sharedParameter.ListBuiltInCategory)
            {
                Category category = doc.Settings.Categories.get_Item(builtInCategory);
                categories.Insert(category);
            }

            instanceBinding = doc.Application.Create.NewInstanceBinding(categories);
        }
    }
}
