// Stand-in of Revit's API (Autodesk.Revit.DB): points, vectors, transforms and curves with real math.
// XYZ keeps reference equality, as in Revit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public XYZ Add(XYZ o) => new XYZ(X + o.X, Y + o.Y, Z + o.Z);
        public XYZ Subtract(XYZ o) => new XYZ(X - o.X, Y - o.Y, Z - o.Z);
        public XYZ Multiply(double k) => new XYZ(X * k, Y * k, Z * k);
        public XYZ Divide(double k) => new XYZ(X / k, Y / k, Z / k);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public XYZ Normalize() { var l = GetLength(); return l < 1e-12 ? new XYZ(0, 0, 0) : Divide(l); }
        public double DistanceTo(XYZ o) => Subtract(o).GetLength();
        public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, 1e-9);
        public bool IsAlmostEqualTo(XYZ o, double tolerance) => DistanceTo(o) <= tolerance;

        public double AngleTo(XYZ o)
        {
            var d = DotProduct(o) / (GetLength() * o.GetLength());
            return Math.Acos(Math.Max(-1, Math.Min(1, d)));
        }

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator *(XYZ a, double k) => a.Multiply(k);
        public static XYZ operator /(XYZ a, double k) => a.Divide(k);

        public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
    }

    public class Transform
    {
        private Transform() { }

        public static Transform Identity => new Transform { Origin = XYZ.Zero, BasisX = XYZ.BasisX, BasisY = XYZ.BasisY, BasisZ = XYZ.BasisZ };

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public static Transform CreateTranslation(XYZ v) { var t = Identity; t.Origin = v; return t; }

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
        {
            var t = Identity;
            t.BasisX = Rotate(XYZ.BasisX, axis, angle);
            t.BasisY = Rotate(XYZ.BasisY, axis, angle);
            t.BasisZ = Rotate(XYZ.BasisZ, axis, angle);
            t.Origin = point - t.OfVector(point);
            return t;
        }

        private static XYZ Rotate(XYZ v, XYZ axis, double angle)
        {
            var k = axis.Normalize();
            return v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
        }

        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);

        public Transform Multiply(Transform right)
        {
            var t = Identity;
            t.BasisX = OfVector(right.BasisX); t.BasisY = OfVector(right.BasisY); t.BasisZ = OfVector(right.BasisZ);
            t.Origin = OfPoint(right.Origin);
            return t;
        }

        public Transform Inverse
        {
            get
            {
                // Columns BasisX/Y/Z; the inverse of a 3x3 matrix via the cofactors.
                XYZ a = BasisX, b = BasisY, c = BasisZ;
                var det = a.DotProduct(b.CrossProduct(c));
                var r0 = b.CrossProduct(c) / det;
                var r1 = c.CrossProduct(a) / det;
                var r2 = a.CrossProduct(b) / det;
                var t = Identity;
                t.BasisX = new XYZ(r0.X, r1.X, r2.X);
                t.BasisY = new XYZ(r0.Y, r1.Y, r2.Y);
                t.BasisZ = new XYZ(r0.Z, r1.Z, r2.Z);
                t.Origin = t.OfVector(Origin).Negate();
                return t;
            }
        }
    }

    public abstract class GeometryObject { }

    /// <summary>A point in a geometry; ZaltaLor's MethodsLibrary names the type in an alias only.</summary>
    public class Point : GeometryObject { }

    public class IntersectionResult
    {
        public XYZ XYZPoint { get; set; }
        public double Distance { get; set; }
    }

    public class IntersectionResultArray : List<IntersectionResult>
    {
        public int Size => Count;
    }

    public abstract class Curve : GeometryObject
    {
        public bool IsBound { get; protected set; } = true;
        public abstract double Length { get; }
        public abstract XYZ GetEndPoint(int index);

        /// <summary>Point at a parameter: normalized 0..1, or raw 0..Length.</summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateTransformed(Transform transform);
        /// <summary>
        /// This always gives 17 points at equal parameter steps, whatever the curve's size, unlike
        /// Revit, which tessellates to a display tolerance.
        /// </summary>
        public virtual IList<XYZ> Tessellate() => Enumerable.Range(0, 17).Select(i => Evaluate(i / 16.0, true)).ToList();

        /// <summary>
        /// This projects onto the tessellated polyline, so on an arc the point and distance are
        /// approximate. Revit projects onto the exact curve and also reports the parameter.
        /// </summary>
        public IntersectionResult Project(XYZ point)
        {
            var pts = Tessellate();
            IntersectionResult best = null;
            for (var i = 0; i + 1 < pts.Count; i++)
            {
                var a = pts[i]; var b = pts[i + 1]; var ab = b - a; var len = ab.GetLength();
                var t = len < 1e-12 ? 0 : Math.Max(0, Math.Min(1, (point - a).DotProduct(ab) / (len * len)));
                var p = a + ab * t;
                var d = p.DistanceTo(point);
                if (best == null || d < best.Distance)
                    best = new IntersectionResult { XYZPoint = p, Distance = d };
            }
            return best;
        }

        public double Distance(XYZ point) => Project(point).Distance;

        public SetComparisonResult Intersect(Curve other) => Intersect(other, out _);

        public SetComparisonResult Intersect(Curve other, out IntersectionResultArray results)
        {
            // Revit reports two lines that lie on one line and share a stretch as Equal.
            if (this is Line la && other is Line lb && Line.SharedStretch(la, lb) > 1e-6)
            {
                results = null;
                return SetComparisonResult.Equal;
            }
            results = new IntersectionResultArray();
            // Crossing points of curves other than lines come from their tessellations, so they
            // are approximate, unlike in Revit.
            var a = Tessellate(); var b = other.Tessellate();
            for (var i = 0; i + 1 < a.Count; i++)
                for (var j = 0; j + 1 < b.Count; j++)
                {
                    var p = Line.SegmentIntersection(a[i], a[i + 1], b[j], b[j + 1]);
                    if (p != null && !results.Any(r => r.XYZPoint.IsAlmostEqualTo(p, 1e-6)))
                        results.Add(new IntersectionResult { XYZPoint = p });
                }
            if (results.Count == 0)
            {
                results = null;
                return SetComparisonResult.Disjoint;
            }
            return SetComparisonResult.Overlap;
        }
    }

    public class Line : Curve
    {
        private XYZ _p0, _p1;

        public static Line CreateBound(XYZ start, XYZ end)
        {
            // Revit refuses any curve shorter than its short-curve tolerance, which is far larger
            // than 1e-9, so this stub makes lines that Revit would refuse.
            if (start.DistanceTo(end) < 1e-9)
                throw new Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
            return new Line { _p0 = start, _p1 = end };
        }

        public XYZ Origin => _p0;
        public XYZ Direction => (_p1 - _p0).Normalize();
        public override double Length => _p0.DistanceTo(_p1);
        /// <summary>
        /// Any index other than 0 gives the end point here, unlike Revit, which throws for an index
        /// that is not 0 or 1.
        /// </summary>
        public override XYZ GetEndPoint(int index) => index == 0 ? _p0 : _p1;
        public override XYZ Evaluate(double parameter, bool normalized) => _p0 + (_p1 - _p0) * (normalized ? parameter : parameter / Length);
        public override Curve CreateTransformed(Transform t) => new Line { _p0 = t.OfPoint(_p0), _p1 = t.OfPoint(_p1), IsBound = IsBound };
        public override IList<XYZ> Tessellate() => new List<XYZ> { _p0, _p1 };

        /// <summary>Length that two collinear lines have in common (0 when not collinear).</summary>
        internal static double SharedStretch(Line a, Line b)
        {
            var d = a.Direction;
            if (d.CrossProduct(b.Direction).GetLength() > 1e-9 || d.CrossProduct(b._p0 - a._p0).GetLength() > 1e-6)
                return 0;
            double t0 = (b._p0 - a._p0).DotProduct(d), t1 = (b._p1 - a._p0).DotProduct(d);
            return Math.Min(a.Length, Math.Max(t0, t1)) - Math.Max(0, Math.Min(t0, t1));
        }

        internal static XYZ SegmentIntersection(XYZ a, XYZ b, XYZ c, XYZ d)
        {
            // Closest points of two segments; they intersect when those points meet.
            var u = b - a; var v = d - c; var w = a - c;
            double uu = u.DotProduct(u), uv = u.DotProduct(v), vv = v.DotProduct(v), uw = u.DotProduct(w), vw = v.DotProduct(w);
            var den = uu * vv - uv * uv;
            double s, t;
            if (Math.Abs(den) < 1e-12)
            {
                s = 0; t = vv < 1e-12 ? 0 : vw / vv;
            }
            else
            {
                s = (uv * vw - vv * uw) / den;
                t = (uu * vw - uv * uw) / den;
            }
            if (s < -1e-9 || s > 1 + 1e-9 || t < -1e-9 || t > 1 + 1e-9)
                return null;
            var p = a + u * s; var q = c + v * t;
            return p.DistanceTo(q) < 1e-6 ? p : null;
        }
    }

    public class Arc : Curve
    {
        private XYZ _x, _y;
        private double _a0, _a1;

        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) =>
            new Arc { Center = center, Radius = radius, _a0 = startAngle, _a1 = endAngle, _x = xAxis.Normalize(), _y = yAxis.Normalize(), Normal = xAxis.CrossProduct(yAxis).Normalize() };

        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            var a = end0 - pointOnArc; var b = end1 - pointOnArc;
            var n = a.CrossProduct(b);
            var c = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(n) / (2 * n.DotProduct(n));
            var normal = (pointOnArc - end0).CrossProduct(end1 - pointOnArc).Normalize();
            var x = (end0 - c).Normalize();
            var y = normal.CrossProduct(x);
            var e = end1 - c;
            var sweep = Math.Atan2(e.DotProduct(y), e.DotProduct(x));
            if (sweep <= 0) sweep += 2 * Math.PI;
            return Create(c, c.DistanceTo(end0), 0, sweep, x, y);
        }

        public XYZ Center { get; private set; }
        public double Radius { get; private set; }
        public XYZ Normal { get; private set; }

        private XYZ At(double angle) => Center + (_x * Math.Cos(angle) + _y * Math.Sin(angle)) * Radius;
        public override double Length => Radius * Math.Abs(_a1 - _a0);
        public override XYZ GetEndPoint(int index) => At(index == 0 ? _a0 : _a1);
        /// <summary>
        /// A raw parameter is taken here as a length along the arc, unlike Revit, where an arc's
        /// raw parameter is an angle in radians.
        /// </summary>
        public override XYZ Evaluate(double parameter, bool normalized) => At(_a0 + (_a1 - _a0) * (normalized ? parameter : parameter / Length));

        public override Curve CreateTransformed(Transform t) =>
            new Arc { Center = t.OfPoint(Center), Radius = Radius, _a0 = _a0, _a1 = _a1, _x = t.OfVector(_x), _y = t.OfVector(_y), Normal = t.OfVector(Normal) };
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
    }

    public class Outline
    {
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }

        public bool Contains(XYZ p, double tolerance) =>
            p.X >= MinimumPoint.X - tolerance && p.Y >= MinimumPoint.Y - tolerance && p.Z >= MinimumPoint.Z - tolerance &&
            p.X <= MaximumPoint.X + tolerance && p.Y <= MaximumPoint.Y + tolerance && p.Z <= MaximumPoint.Z + tolerance;

        public bool Intersects(Outline o, double tolerance) =>
            MinimumPoint.X <= o.MaximumPoint.X + tolerance && o.MinimumPoint.X <= MaximumPoint.X + tolerance &&
            MinimumPoint.Y <= o.MaximumPoint.Y + tolerance && o.MinimumPoint.Y <= MaximumPoint.Y + tolerance &&
            MinimumPoint.Z <= o.MaximumPoint.Z + tolerance && o.MinimumPoint.Z <= MaximumPoint.Z + tolerance;
    }
}
