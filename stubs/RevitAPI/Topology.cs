// Stand-in for the Revit API, written for this project: faces are bilinear patches over UV [0,1] x [0,1].
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Face
    {
        private readonly XYZ m_p00, m_p10, m_p11, m_p01;

        /// <summary>
        /// Revit's Face is abstract and cannot be constructed directly; this stub builds one from
        /// four corners with a single loop of four straight edges.
        /// </summary>
        public Face(XYZ p00, XYZ p10, XYZ p11, XYZ p01)
        {
            m_p00 = p00;
            m_p10 = p10;
            m_p11 = p11;
            m_p01 = p01;
            XYZ[] corners = { p00, p10, p11, p01 };
            EdgeArray loop = new EdgeArray();
            for (int i = 0; i < corners.Length; i++)
                loop.Add(new Edge(this, new Curve(new[] { corners[i], corners[(i + 1) % corners.Length] })));
            EdgeLoops = new EdgeArrayArray { loop };
        }

        public EdgeArrayArray EdgeLoops { get; }

        /// <summary>
        /// A fixed [0,1] box whatever the face; Revit's GetBoundingBox returns the face's own UV
        /// parameter range.
        /// </summary>
        public BoundingBoxUV GetBoundingBox() => new BoundingBoxUV { Min = new UV(0, 0), Max = new UV(1, 1) };

        public Transform ComputeDerivatives(UV point)
        {
            double u = point.U, v = point.V;
            return new Transform
            {
                Origin = m_p00.Multiply((1 - u) * (1 - v)) + m_p10.Multiply(u * (1 - v)) + m_p11.Multiply(u * v) + m_p01.Multiply((1 - u) * v),
                BasisX = (m_p10 - m_p00).Multiply(1 - v) + (m_p11 - m_p01).Multiply(v),
                BasisY = (m_p01 - m_p00).Multiply(1 - u) + (m_p11 - m_p10).Multiply(u)
            };
        }

        public XYZ ComputeNormal(UV point)
        {
            Transform derivatives = ComputeDerivatives(point);
            XYZ normal = XYZ.Cross(derivatives.BasisX, derivatives.BasisY);
            return normal.Multiply(1.0 / normal.DistanceTo(new XYZ(0, 0, 0)));
        }
    }

    public class HermiteFace : Face
    {
        private readonly double[][] m_params;

        public HermiteFace(XYZ p00, XYZ p10, XYZ p11, XYZ p01, double[] uParams, double[] vParams) : base(p00, p10, p11, p01)
        {
            m_params = new[] { uParams, vParams };
        }

        public DoubleArray get_Params(int index)
        {
            DoubleArray result = new DoubleArray();
            result.AddRange(m_params[index]);
            return result;
        }
    }

    public class Edge
    {
        // The edge's curve as each face that holds it runs it.
        internal readonly Dictionary<Face, Curve> m_curves = new Dictionary<Face, Curve>();

        internal Edge(Face face, Curve curve)
        {
            m_curves[face] = curve;
        }

        public Curve AsCurveFollowingFace(Face faceForDir) => m_curves[faceForDir];
    }

    public class Solid
    {
        /// <summary>
        /// Faces whose edges have the same end points come to share one Edge object.
        /// </summary>
        public Solid(IList<Face> faces)
        {
            Faces = new FaceArray();
            List<Edge> edges = new List<Edge>();
            foreach (Face face in faces)
            {
                Faces.Add(face);
                foreach (EdgeArray loop in face.EdgeLoops)
                {
                    for (int i = 0; i < loop.Count; i++)
                    {
                        Curve curve = loop[i].AsCurveFollowingFace(face);
                        Edge shared = edges.Find(edge => SameEnds(edge, curve));
                        if (shared == null)
                        {
                            edges.Add(loop[i]);
                            continue;
                        }
                        shared.m_curves[face] = curve;
                        loop[i] = shared;
                    }
                }
            }
        }

        public FaceArray Faces { get; }

        private static bool SameEnds(Edge edge, Curve curve)
        {
            foreach (Curve other in edge.m_curves.Values)
            {
                XYZ a = other.GetEndPoint(0), b = other.GetEndPoint(1);
                XYZ c = curve.GetEndPoint(0), d = curve.GetEndPoint(1);
                return a.DistanceTo(c) + b.DistanceTo(d) < 1e-9 || a.DistanceTo(d) + b.DistanceTo(c) < 1e-9;
            }
            return false;
        }
    }

    public class EdgeArray : List<Edge>
    {
    }

    public class EdgeArrayArray : List<EdgeArray>
    {
    }

    public class FaceArray : List<Face>
    {
    }

    public class DoubleArray : List<double>
    {
    }
}
