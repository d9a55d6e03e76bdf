// Stand-in of Revit's API (Autodesk.Revit.DB): references to picked elements, Revit links and
// element transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }
        public Reference(ElementId elementId, ElementId linkedElementId = null, XYZ globalPoint = null)
        {
            ElementId = elementId;
            LinkedElementId = linkedElementId ?? ElementId.InvalidElementId;
            GlobalPoint = globalPoint;
        }

        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; } = ElementId.InvalidElementId;
        public XYZ GlobalPoint { get; set; }
    }

    public class RevitLinkType : ElementType
    {
        public static bool IsLoaded(Document doc, ElementId typeId) => (doc.GetElement(typeId) as RevitLinkType)?.Loaded ?? false;
        public bool Loaded { get; set; } = true;
        /// <summary>The linked file and its model (stand-in store).</summary>
        public string PathName { get; set; }
        public Document LinkDocument { get; set; }

        /// <summary>Opens the file as a linked model; a file that is already linked is refused.</summary>
        public static LinkLoadResult Create(Document doc, ModelPath path, RevitLinkOptions options)
        {
            doc.CheckModifiable();
            var file = System.IO.Path.GetFullPath(path.UserVisiblePath);
            if (doc.Elements.OfType<RevitLinkType>().Any(t => t.PathName == file))
                throw new Exceptions.ArgumentException("The model is already linked.");
            var linked = doc.Application.OpenDocumentFile(file);
            linked.IsLinked = true;
            var type = doc.AddElement(new RevitLinkType { Name = System.IO.Path.GetFileName(file), PathName = file, LinkDocument = linked, Category = doc.GetCategory(BuiltInCategory.OST_RvtLinks) });
            return new LinkLoadResult { ElementId = type.Id };
        }

        /// <summary>Saves the linked model when the callback says so (its published location with it).</summary>
        public bool SavePositions(ISaveSharedCoordinatesCallback callback)
        {
            if (callback.GetSaveModifiedLinksOption(this) != SaveModifiedLinksOptions.SaveLinks)
                return false;
            LinkDocument.Save();
            return true;
        }
    }

    public class LinkLoadResult { public ElementId ElementId { get; internal set; } }
    /// <summary>
    /// The isRelative argument is dropped in this stub, while Revit uses it to decide whether the
    /// link's path is stored relative to the host model.
    /// </summary>
    public class RevitLinkOptions { public RevitLinkOptions(bool isRelative) { } }

    public class ModelPath { internal ModelPath(string path) { UserVisiblePath = path; } internal string UserVisiblePath { get; } }

    public static class ModelPathUtils
    {
        public static ModelPath ConvertUserVisiblePathToModelPath(string path) => new ModelPath(path);
    }

    public enum SaveModifiedLinksOptions
    {
        SaveLinks,
    }

    public interface ISaveSharedCoordinatesCallback
    {
        SaveModifiedLinksOptions GetSaveModifiedLinksOption(RevitLinkType link);
    }

    public interface ICentralLockedCallback
    {
        bool ShouldWaitForLockAvailability();
    }

    /// <summary>A place of the model in the shared coordinates: Transform maps the model's own coordinates to them.</summary>
    public class ProjectLocation : Instance { }

    /// <summary>An element of a linked model: the link instance and the element's id in the link.</summary>
    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId, ElementId linkedElementId) { HostElementId = hostElementId; LinkedElementId = linkedElementId; }
        public ElementId HostElementId { get; }
        public ElementId LinkedElementId { get; }
    }

    public class RevitLinkInstance : Instance
    {
        /// <summary>The linked model (stand-in store).</summary>
        public Document LinkDocument { get; set; }
        public Document GetLinkDocument() => LinkDocument;

        /// <summary>Places a link of the type origin to origin.</summary>
        public static RevitLinkInstance Create(Document doc, ElementId typeId)
        {
            doc.CheckModifiable();
            var type = (RevitLinkType)doc.GetElement(typeId);
            return (RevitLinkInstance)doc.AddElement(new RevitLinkInstance { Name = type.Name, TypeId = typeId, LinkDocument = type.LinkDocument, Category = type.Category });
        }
    }

    public class Instance : Element
    {
        public Transform Transform { get; set; } = Transform.Identity;
        public Transform GetTotalTransform() => Transform;
    }

    public static class ElementTransformUtils
    {
        public static void RotateElement(Document doc, ElementId id, Line axis, double angle)
        {
            doc.CheckModifiable();
            doc.GetElement(id).Location?.Rotate(axis, angle);
        }

        /// <summary>
        /// This stub copies the one element's fields and connectors and returns only that copy's
        /// id. Revit's CopyElement returns a collection because it can also create copies of
        /// dependent elements.
        /// </summary>
        public static ICollection<ElementId> CopyElement(Document doc, ElementId id, XYZ translation)
        {
            doc.CheckModifiable();
            var copy = Clone(doc, doc.GetElement(id), doc);
            copy.Location?.Move(translation);
            return new List<ElementId> { copy.Id };
        }

        public static ICollection<ElementId> CopyElements(Document doc, ICollection<ElementId> ids, XYZ translation) =>
            ids.SelectMany(id => CopyElement(doc, id, translation)).ToList();

        private static Element Clone(Document source, Element e, Document destination)
        {
            var copy = (Element)Activator.CreateInstance(e.GetType(), true);
            copy.Name = e.Name;
            copy.Category = e.Category == null ? null : destination.GetCategory(e.Category.BuiltInCategory);
            copy.TypeId = e.TypeId;
            copy.LevelId = e.LevelId;
            copy.OwnerViewId = e.OwnerViewId;
            if (e.Location is LocationPoint lp)
                copy.Location = new LocationPoint(lp.Point, lp.Rotation);
            else if (e.Location is LocationCurve lc)
                copy.Location = new LocationCurve(lc.Curve);
            if (e is FamilyInstance fi && copy is FamilyInstance ci)
            {
                ci.FacingOrientation = fi.FacingOrientation;
                ci.HandOrientation = fi.HandOrientation;
                ci.Mirrored = fi.Mirrored;
                ci.MEPModel = new MEPModel(ci);
                foreach (var c in fi.MEPModel?.ConnectorManager.Connectors ?? new ConnectorSet())
                    ci.MEPModel.ConnectorManager.Add(c.Origin, c.Domain, c.ConnectorType);
            }
            source.CopyParameters(e, copy);
            return destination.AddElement(copy);
        }
    }

    public class CopyPasteOptions
    {
    }
}
