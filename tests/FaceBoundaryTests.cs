using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using GeometryGenerator;
using Xunit;

public unsafe class FaceBoundaryTests
{
    // A face over x in [0, 1] and y in [0, height], so its UV point is (x, y / height).
    private static HermiteFace Square(double dHeight = 1.0)
    {
        double[] grid = { 0.0, 0.5, 1.0 };
        return new HermiteFace(new XYZ(0, 0, 0), new XYZ(1, 0, 0), new XYZ(1, dHeight, 0), new XYZ(0, dHeight, 0), grid, grid);
    }

    private static List<XYZ> Along(int nCount, double ax, double ay, double bx, double by)
    {
        List<XYZ> pts = new List<XYZ>();
        for (int i = 0; i < nCount; i++)
        {
            double t = (i + 0.5) / nCount;
            pts.Add(new XYZ(ax + (bx - ax) * t, ay + (by - ay) * t, 0));
        }
        return pts;
    }

    // The returned UV line as start U, start V, end U, end V; null for no boundary.
    private static double[] Boundary(IList<XYZ> pts, Face face, Dictionary<Face, FaceBoundaryies> dict = null, double ax = 0, double ay = 0, double bx = 1, double by = 0)
    {
        Curve curve = HermiteSpline.Create(new[] { new XYZ(ax, ay, 0), new XYZ(bx, by, 0) }, false);
        ggp.CCurve2d* pLine = Module1.ComputeFaceBoundary(pts, curve, face, dict);
        if (pLine == null)
            return null;
        double[] result = { pLine->startU, pLine->startV, pLine->endU, pLine->endV };
        Marshal.FreeHGlobal((IntPtr)pLine);
        return result;
    }

    [Theory]
    [InlineData(0, 1, 0, 0)]
    [InlineData(1, 0, 1, 1)]
    [InlineData(1, 0, 0, 0)]
    [InlineData(0, 1, 1, 1)]
    public void PointsOnOneEdgeGiveThatEdgeRunTheCurvesWay(double ax, double ay, double bx, double by)
    {
        Assert.Equal(new[] { ax, ay, bx, by }, Boundary(Along(5, ax, ay, bx, by), Square(), null, ax, ay, bx, by));
    }

    [Fact]
    public void NoBoundaryForAPlainFaceStrayPointsOrNoPoints()
    {
        Face plain = new Face(new XYZ(0, 0, 0), new XYZ(1, 0, 0), new XYZ(1, 1, 0), new XYZ(0, 1, 0));
        Assert.Null(Boundary(Along(5, 0, 0, 1, 0), plain));
        Assert.Null(Boundary(Along(5, 0.2, 0.5, 0.8, 0.5), Square()));
        Assert.Null(Boundary(new List<XYZ>(), Square()));
    }

    [Fact]
    public void TenOrMorePointsNeedOverEightyPercentOnTheEdgeAndUnderThirtyOnItsOpposite()
    {
        List<XYZ> pts = Along(9, 0, 0, 1, 0);
        pts.Add(new XYZ(0.5, 0.5, 0));
        Assert.Equal(new[] { 0.0, 0, 1, 0 }, Boundary(pts, Square()));
        pts[0] = new XYZ(0.5, 0.4, 0);
        Assert.Null(Boundary(pts, Square()));
        // On a face 0.0004 high every point also lies near the opposite edge.
        Assert.Null(Boundary(Along(10, 0, 0, 1, 0), Square(0.0004)));
    }

    [Fact]
    public void ATieGoesToTheEdgeThePointsLieNearer()
    {
        // At a corner both edges catch every point until their tolerances are halved twice.
        List<XYZ> nearUMin = new List<XYZ> { new XYZ(0.0001, 0.0003, 0), new XYZ(0.0002, 0.0004, 0) };
        List<XYZ> nearVMin = new List<XYZ> { new XYZ(0.0003, 0.0001, 0), new XYZ(0.0004, 0.0002, 0) };
        Assert.Equal(new[] { 0.0, 0, 0, 1 }, Boundary(nearUMin, Square()));
        Assert.Equal(new[] { 0.0, 0, 1, 0 }, Boundary(nearVMin, Square()));
        // On a strip 0.0004 wide both U edges catch every point and no V edge catches any.
        HermiteFace strip = new HermiteFace(new XYZ(0, 0, 0), new XYZ(0.0004, 0, 0), new XYZ(0.0004, 1, 0), new XYZ(0, 1, 0), new[] { 0.0, 1 }, new[] { 0.0, 1 });
        Assert.Equal(new[] { 0.0, 0, 0, 1 }, Boundary(Along(5, 0.0001, 0, 0.0001, 1), strip, null, 0.0001, 0, 0.0001, 1));
    }

    [Fact]
    public void TheDictionaryKeepsTheFacesEdgesForLaterCalls()
    {
        HermiteFace face = Square();
        Dictionary<Face, FaceBoundaryies> dict = new Dictionary<Face, FaceBoundaryies>();
        Assert.NotNull(Boundary(Along(5, 0, 0, 1, 0), face, dict));
        FaceBoundaryies edges = dict[face];
        Assert.All(new[] { edges.m_pUMin, edges.m_pUMax, edges.m_pVMin, edges.m_pVMax }, Assert.NotNull);
        edges.m_pVMin = null;
        Assert.Null(Boundary(Along(5, 0, 0, 1, 0), face, dict));
    }
}
