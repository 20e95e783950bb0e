// Plain stand-in for the ggp geometry kernel, written for this project: the kernel cannot be had here.
// It declares the kernel types the module names and the entry points it calls. Every kernel object
// is allocated with Marshal.AllocHGlobal, so the module frees it with Marshal.FreeHGlobal.
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace ggp
{
    internal struct dv { public double x, y, z; }
    internal struct fk { public double min, max; }
    internal struct tj { public dv point; }
    internal unsafe struct sl { public CPolygon* pPolygon; }
    internal unsafe struct sq { public CEllipse3d* pEllipse; }
    internal unsafe struct sr { public CPlane* pPlane; }
    internal unsafe struct ss { public CNurbsCurve3d* pCurve; }
    internal unsafe struct tc { public CEllipse2d* pEllipse; }

    // A 2D line in the face's UV space.
    internal struct CCurve2d { public double startU, startV, endU, endV; }
    internal unsafe struct CSurface { public CCurve3d* pCurve; public dv direction; public fk range; }
    // A pipe: its radius and the length of its path.
    internal struct CBody { public double radius, length; }

    internal struct fi { }
    internal struct CCurve3d { }
    internal struct CEllipse2d { }
    internal struct CEllipse3d { }
    internal struct CGeometry { }
    internal struct CNurbsCurve3d { }
    internal struct CPlane { }
    internal struct CPolygon { }
    internal struct CTopolTrackBase { }
    internal struct CTopolTrackBoolOperate { internal struct StruTopolTrackForOneOutBody { } }
}

internal partial class Module1
{
    internal static unsafe ggp.CSurface* BuildSurfaceFromCurve(ggp.CCurve3d* pCurve, ggp.dv* pDirection, ggp.fk* pRange, bool bFlag)
    {
        ggp.CSurface* pSurface = (ggp.CSurface*)Marshal.AllocHGlobal(sizeof(ggp.CSurface));
        pSurface->pCurve = pCurve;
        pSurface->direction = *pDirection;
        pSurface->range = *pRange;
        return pSurface;
    }

    internal static unsafe ggp.CBody* CreatePipeBody(Curve pCurve, double radius)
    {
        ggp.CBody* pBody = (ggp.CBody*)Marshal.AllocHGlobal(sizeof(ggp.CBody));
        pBody->radius = radius;
        pBody->length = pCurve.Length * 304.803706413;
        return pBody;
    }

    internal static unsafe bool AreDvEqual(ggp.dv* v1, ggp.dv* v2)
    {
        return v1->x == v2->x && v1->y == v2->y && v1->z == v2->z;
    }

    internal static unsafe ggp.CCurve2d* CreateLine2d(UV start, UV end)
    {
        ggp.CCurve2d* pLine = (ggp.CCurve2d*)Marshal.AllocHGlobal(sizeof(ggp.CCurve2d));
        pLine->startU = start.U;
        pLine->startV = start.V;
        pLine->endU = end.U;
        pLine->endV = end.V;
        return pLine;
    }
}
