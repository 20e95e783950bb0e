// Stand-in for the Revit API, written for this project: every curve is a polyline through its points.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Curve
    {
        internal readonly List<XYZ> m_points;

        internal Curve(IList<XYZ> points)
        {
            m_points = new List<XYZ>(points);
        }

        /// <summary>
        /// Any index other than 0 gives the last point here, while Revit's GetEndPoint throws for
        /// an index that is not 0 or 1.
        /// </summary>
        public XYZ GetEndPoint(int index) => index == 0 ? m_points[0] : m_points[m_points.Count - 1];

        public double Length
        {
            get
            {
                double dLength = 0.0;
                for (int i = 1; i < m_points.Count; i++)
                    dLength += m_points[i - 1].DistanceTo(m_points[i]);
                return dLength;
            }
        }

        public double Distance(XYZ point)
        {
            double dMin = point.DistanceTo(m_points[0]);
            for (int i = 1; i < m_points.Count; i++)
            {
                XYZ a = m_points[i - 1];
                XYZ ab = m_points[i] - a;
                double dSquare = XYZ.Dot(ab, ab);
                double t = dSquare > 0.0 ? Math.Clamp(XYZ.Dot(point - a, ab) / dSquare, 0.0, 1.0) : 0.0;
                dMin = Math.Min(dMin, point.DistanceTo(a + ab.Multiply(t)));
            }
            return dMin;
        }
    }

    public class HermiteSpline : Curve
    {
        private HermiteSpline(IList<XYZ> points) : base(points)
        {
        }

        public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic)
        {
            if (controlPoints.Count < 2)
                throw new ArgumentException("A spline needs at least two points.", nameof(controlPoints));
            HermiteSpline spline = new HermiteSpline(controlPoints);
            if (periodic)
                spline.m_points.Add(controlPoints[0]);
            return spline;
        }
    }

    public class Arc : Curve
    {
        private Arc(IList<XYZ> points, double radius) : base(points)
        {
            Radius = radius;
        }

        public double Radius { get; }

        /// <summary>
        /// Revit's Arc.Create throws when xAxis or yAxis is not unit length or the two are not
        /// perpendicular; this stub checks neither and scales whatever vectors it gets.
        /// </summary>
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            const int nSegments = 128;
            List<XYZ> points = new List<XYZ>();
            for (int i = 0; i <= nSegments; i++)
            {
                double dAngle = startAngle + (endAngle - startAngle) * i / nSegments;
                points.Add(center + xAxis.Multiply(radius * Math.Cos(dAngle)) + yAxis.Multiply(radius * Math.Sin(dAngle)));
            }
            return new Arc(points, radius);
        }
    }

    public class CurveLoop
    {
        private List<Curve> m_curves;

        public static CurveLoop Create(IList<Curve> curves) => new CurveLoop { m_curves = new List<Curve>(curves) };

        public bool IsOpen()
        {
            for (int i = 0; i < m_curves.Count; i++)
            {
                if (m_curves[i].GetEndPoint(1).DistanceTo(m_curves[(i + 1) % m_curves.Count].GetEndPoint(0)) > 1e-9)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The sign of the loop's area vector (the sum of p[i] x p[i+1] over its points) along the normal.
        /// </summary>
        public bool IsCounterclockwise(XYZ normal)
        {
            List<XYZ> points = new List<XYZ>();
            foreach (Curve curve in m_curves)
                points.AddRange(curve.m_points);
            XYZ area = new XYZ(0, 0, 0);
            for (int i = 0; i < points.Count; i++)
                area = area + XYZ.Cross(points[i], points[(i + 1) % points.Count]);
            return XYZ.Dot(area, normal) > 0.0;
        }
    }
}
