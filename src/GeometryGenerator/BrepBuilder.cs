/*
 * Keeps one lazily created shared builder that numbers a Revit solid's edges and checks how edges
 * and edge loops are oriented against a face. Edges get indices in the order they are first met
 * while walking faces, then loops, then edges. Clear and both disposal paths empty the edge, face
 * and handled-face collections.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace GeometryGenerator
{
	public class BrepBuilder : IDisposable
	{
		private static BrepBuilder s_pInstance = null;
		private unsafe NativeLayouts.cm* m_pBodyCluster;

		/// <summary>
		/// The first call creates the instance, and every later call returns that same object.
		/// </summary>
		public static BrepBuilder GetInstance()
		{
			if (s_pInstance == null)
				s_pInstance = new BrepBuilder();
			return s_pInstance;
		}

		private readonly Dictionary<Face, int> m_mapFaceIndex = new Dictionary<Face, int>();
		private readonly SortedSet<int> m_setHandledFace = new SortedSet<int>();
		private readonly Dictionary<Edge, int> m_edgeIndex = new Dictionary<Edge, int>();
		/// <summary>
		/// Starts at 9000; SetTopologyMaxFaceCount replaces it with any value, unchecked.
		/// </summary>
		private int m_iTopoMaxFaceCount = 9000;

		public BrepBuilder()
		{
		}

		public void SetTopologyMaxFaceCount(int iMaxFaceCount)
		{
			m_iTopoMaxFaceCount = iMaxFaceCount;
		}

		public void Clear()
		{
			m_edgeIndex.Clear();
			m_mapFaceIndex.Clear();
			m_setHandledFace.Clear();
		}

		private void indexSolidEdges(Solid solid, Dictionary<Edge, int> dict)
		{
			foreach (Face face in solid.Faces)
			{
				foreach (EdgeArray loop in face.EdgeLoops)
				{
					foreach (Edge edge in loop)
					{
						// An edge shared by two faces is met twice, so the check keeps indices
						// contiguous from 0.
						if (!dict.ContainsKey(edge))
						{
							dict.Add(edge, dict.Count);
						}
					}
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool checkEdgeRevesity(Curve origin, Edge edge, Face face)
		{
			Curve faceCurve = edge.AsCurveFollowingFace(face);
			XYZ p0 = origin.GetEndPoint(0);
			XYZ p1 = origin.GetEndPoint(1);

			XYZ n0 = faceCurve.GetEndPoint(0);
			XYZ n1 = faceCurve.GetEndPoint(1);

			// True when the face-following curve runs opposite to origin: for origin
			// (0,0,0)→(1,0,0) and face curve (1,0,0)→(0,0,0), 1 > 0 gives true.
			return p0.DistanceTo(n0) > p0.DistanceTo(n1) || p1.DistanceTo(n0) < p1.DistanceTo(n1);
		}

		/// <summary>
		/// Returns 1 if the loop is counterclockwise about the face normal at the centre of its UV
		/// box, -1 if clockwise, and 0 if the loop is open or any step throws.
		/// </summary>
		private int checkLoopClockwise(EdgeArray loop, Face face)
		{
			int iRev = 0;
			List<Curve> listCurves = new List<Curve>();
			foreach (Edge edge in loop)
			{
				listCurves.Add(edge.AsCurveFollowingFace(face));
			}
			try
			{
				CurveLoop curveLoop = CurveLoop.Create(listCurves);
				if (curveLoop.IsOpen())
					return iRev;
				BoundingBoxUV b = face.GetBoundingBox();
				UV center = (b.Max + b.Min) * 0.5;
				XYZ normal = face.ComputeNormal(center);
				int iOrientation = 1;

				if (!curveLoop.IsCounterclockwise(normal))
					iOrientation = -1 * iOrientation;
				iRev = iOrientation;
			}
			catch (Exception)
			{
			}
			return iRev;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
		{
			if (bDisposing)
			{
				Clear();
			}
			else
			{
				Clear();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
