// Stand-in of Revit's API (Autodesk.Revit.DB): solids with their faces and edges, as element
// geometry holds them (an element's get_Geometry returns what its Geometry store holds).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Solid : GeometryObject
    {
        public double Volume { get; set; }
        public FaceArray Faces { get; set; } = new FaceArray();
        public EdgeArray Edges { get; set; } = new EdgeArray();
    }

    public abstract class Face : GeometryObject
    {
        public double Area { get; set; }
        public Reference Reference { get; set; }
    }

    /// <summary>A flat face through Origin with its normal and its first in-plane direction.</summary>
    public class PlanarFace : Face
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ FaceNormal { get; set; } = XYZ.BasisZ;
        public XYZ XVector { get; set; } = XYZ.BasisX;

        /// <summary>The foot of the perpendicular from the point onto the face's plane.</summary>
        public IntersectionResult Project(XYZ point)
        {
            var n = FaceNormal.Normalize();
            var distance = (point - Origin).DotProduct(n);
            return new IntersectionResult { XYZPoint = point - n * distance, Distance = System.Math.Abs(distance) };
        }
    }

    public class FaceArray : List<Face>
    {
        public bool IsEmpty => Count == 0;
        public void Append(Face face) => Add(face);
    }

    public class Edge : GeometryObject { }

    public class EdgeArray : List<Edge>
    {
        public bool IsEmpty => Count == 0;
        public void Append(Edge edge) => Add(edge);
    }
}
