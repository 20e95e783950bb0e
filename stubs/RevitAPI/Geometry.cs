// Stand-in for the Revit API, written for this project: points, UV pairs, boxes and transforms.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);

        public double DistanceTo(XYZ source) => Math.Sqrt(Dot(this - source, this - source));

        public bool IsZeroLength() => DistanceTo(new XYZ(0, 0, 0)) < 1e-9;

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        /// <summary>
        /// Revit's XYZ gives dot and cross products as the instance methods DotProduct and
        /// CrossProduct; these static Dot and Cross exist only in this stub.
        /// </summary>
        internal static double Dot(XYZ a, XYZ b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        internal static XYZ Cross(XYZ a, XYZ b) => new XYZ(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }

    public class UV
    {
        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }
        public double V { get; }

        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);

        public static UV operator *(UV a, double value) => new UV(a.U * value, a.V * value);
    }

    public class BoundingBoxUV
    {
        public UV Min { get; set; }
        public UV Max { get; set; }
    }

    public class Transform
    {
        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
    }
}
