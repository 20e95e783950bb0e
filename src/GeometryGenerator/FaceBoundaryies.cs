/*
 * Holds a face's four edge splines, which callers cache per face in a dictionary.
 */
using Autodesk.Revit.DB;

namespace GeometryGenerator
{
	public class FaceBoundaryies
	{
		public HermiteSpline m_pUMin;
		public HermiteSpline m_pUMax;
		public HermiteSpline m_pVMin;
		public HermiteSpline m_pVMax;
	}
}
