using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using GeometryGenerator;

internal static class Program
{
    private static unsafe void Main()
    {
        // A 2 x 1 face in the XY plane, with one interior grid parameter each way.
        double[] grid = { 0.0, 0.5, 1.0 };
        HermiteFace face = new HermiteFace(new XYZ(0, 0, 0), new XYZ(2, 0, 0), new XYZ(2, 1, 0), new XYZ(0, 1, 0), grid, grid);

        // Points along the face's edge x = 2, and a curve that runs that edge downwards.
        List<XYZ> points = new List<XYZ>();
        for (int i = 0; i <= 4; i++)
            points.Add(new XYZ(2, i / 4.0, 0));
        Curve curve = HermiteSpline.Create(new[] { new XYZ(2, 1, 0), new XYZ(2, 0, 0) }, false);
        ggp.CCurve2d* pBoundary = Module1.ComputeFaceBoundary(points, curve, face, new Dictionary<Face, FaceBoundaryies>());
        Console.WriteLine(pBoundary == null ? "No boundary" : $"UV boundary: ({pBoundary->startU}, {pBoundary->startV}) -> ({pBoundary->endU}, {pBoundary->endV})");
        Marshal.FreeHGlobal((IntPtr)pBoundary);

        // A small quarter arc, 0.005 ft in radius.
        Arc arc = Arc.Create(new XYZ(0, 0, 0), 0.005, 0, Math.PI / 2, new XYZ(1, 0, 0), new XYZ(0, 1, 0));
        ggp.CBody* pBody = Module1.CreateBodyFromCurve(arc);
        Console.WriteLine($"Pipe body radius: {pBody->radius:F4}");
        using (GGPGeoObject geoObject = new GGPGeoObject((ggp.CGeometry*)pBody))
            Console.WriteLine($"Wrapped body: {(geoObject.GetGeometry() != null ? "held" : "empty")}");
    }
}
