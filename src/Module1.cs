/*
 * Finds which of the four parameter-space edges of a Hermite face a set of sample points runs
 * along, and returns that edge as a 2D line in UV space. ComputeFaceBoundary builds the four edge
 * splines in points scaled by 1000, or takes them from the caller's dictionary, and counts the
 * samples near each edge. matchBoundaryIterative settles ties, and generateGGPBoundary turns the
 * winning edge into a line oriented like the input curve. The rest are small pointer helpers over
 * native memory whose first 8 bytes hold a pointer. Vectors there are three pointers (first, last,
 * end), grown by InsertIntoVector with AllocHGlobal and freed through ReleaseVector and Deallocate
 * with FreeHGlobal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

internal partial class Module1
{
    /// <summary>
    /// Returns null unless enough samples lie near one edge. Edge codes are 1 for u-min, 2 for
    /// u-max, 3 for v-min and 4 for v-max, and generateGGPBoundary uses the same codes.
    /// pDictBoundaries may be null, in which case the splines are built again on every call.
    /// </summary>
    internal static unsafe ggp.CCurve2d* ComputeFaceBoundary(IList<XYZ> pSamplePts, Curve pCurve, Autodesk.Revit.DB.Face pFace, Dictionary<Autodesk.Revit.DB.Face, GeometryGenerator.FaceBoundaryies> pDictBoundaries)
    {
        // The test is on the exact runtime type, so a subclass of HermiteFace is rejected as well
        // as any other face kind.
        if (pFace.GetType() != typeof(HermiteFace))
            return null;
        HermiteFace hermiteFace = pFace as HermiteFace;
        // The UV bounding box gives the four constant-parameter lines that form the candidate
        // edges.
        BoundingBoxUV boundingBox = pFace.GetBoundingBox();
        double dUMax = boundingBox.Max.U;
        double dVMax = boundingBox.Max.V;
        double dUMin = boundingBox.Min.U;
        double dVMin = boundingBox.Min.V;
        List<double> uParams = new List<double>();
        List<double> vParams = new List<double>();
        // The bounds are added explicitly, and only knots strictly inside them (by more than
        // 0.0001) are kept between them. For example, bounds [0, 1] with knots {0, 0.5, 1} give
        // {0, 0.5, 1}, with no near-duplicate end values.
        uParams.Add(dUMin);
        foreach (double dParam in hermiteFace.get_Params(0))
        {
            if (dParam - dUMin > 0.0001 && dParam - dUMax < -0.0001)
                uParams.Add(dParam);
        }
        uParams.Add(dUMax);
        vParams.Add(dVMin);
        foreach (double dParam in hermiteFace.get_Params(1))
        {
            if (dParam - dVMin > 0.0001 && dParam - dVMax < -0.0001)
                vParams.Add(dParam);
        }
        vParams.Add(dVMax);
        GeometryGenerator.FaceBoundaryies faceBoundaryies;
        // The dictionary entry is stored before the splines are filled in, so a later call with
        // the same face reuses this same object once this branch has finished.
        if (pDictBoundaries == null || !pDictBoundaries.ContainsKey(pFace))
        {
            faceBoundaryies = new GeometryGenerator.FaceBoundaryies();
            if (pDictBoundaries != null)
                pDictBoundaries[pFace] = faceBoundaryies;
            List<XYZ> minPts = null;
            List<XYZ> maxPts = null;
            // In the returned Transform, Origin is the surface point, BasisX is the u-derivative
            // and BasisY is the v-derivative. Each is read at two opposite corners only.
            Transform derivMin = hermiteFace.ComputeDerivatives(new UV(dUMin, dVMin));
            Transform derivMax = hermiteFace.ComputeDerivatives(new UV(dUMax, dVMax));
            // A zero v-derivative at the corner is taken as a collapsed u-edge. Its point list
            // stays null, so that edge spline is left null.
            if (!derivMin.BasisY.IsZeroLength())
                minPts = new List<XYZ>();
            if (!derivMax.BasisY.IsZeroLength())
                maxPts = new List<XYZ>();
            // Each u-edge is sampled at every v knot kept above, at the fixed u bound.
            foreach (double dParam in vParams)
            {
                if (minPts != null)
                {
                    Transform deriv = hermiteFace.ComputeDerivatives(new UV(dUMin, dParam));
                    // Points are scaled by 1000, the same factor applied later to the sample
                    // points and to the curve start before any distance is compared.
                    minPts.Add(deriv.Origin.Multiply(1000.0));
                }
                if (maxPts != null)
                {
                    Transform deriv = hermiteFace.ComputeDerivatives(new UV(dUMax, dParam));
                    maxPts.Add(deriv.Origin.Multiply(1000.0));
                }
            }
            if (minPts != null)
            {
                // If HermiteSpline.Create throws, for example on too few or coincident points, the
                // edge is recorded as null instead of failing the whole call.
                try
                {
                    faceBoundaryies.m_pUMin = HermiteSpline.Create(minPts, false);
                }
                catch (Exception)
                {
                    faceBoundaryies.m_pUMin = null;
                }
                // Resetting is needed because the lists below are assigned only when the
                // derivative is nonzero. Without it, a zero u-derivative would reuse the u-edge
                // points for a v-edge.
                minPts = null;
            }
            if (maxPts != null)
            {
                try
                {
                    faceBoundaryies.m_pUMax = HermiteSpline.Create(maxPts, false);
                }
                catch (Exception)
                {
                    faceBoundaryies.m_pUMax = null;
                }
                maxPts = null;
            }
            // The same corner test is applied to the u-derivative for the two v-edges, which are
            // sampled along the u knots.
            if (!derivMin.BasisX.IsZeroLength())
                minPts = new List<XYZ>();
            if (!derivMax.BasisX.IsZeroLength())
                maxPts = new List<XYZ>();
            foreach (double dParam in uParams)
            {
                if (minPts != null)
                {
                    Transform deriv = hermiteFace.ComputeDerivatives(new UV(dParam, dVMin));
                    minPts.Add(deriv.Origin.Multiply(1000.0));
                }
                if (maxPts != null)
                {
                    Transform deriv = hermiteFace.ComputeDerivatives(new UV(dParam, dVMax));
                    maxPts.Add(deriv.Origin.Multiply(1000.0));
                }
            }
            if (minPts != null)
            {
                try
                {
                    faceBoundaryies.m_pVMin = HermiteSpline.Create(minPts, false);
                }
                catch (Exception)
                {
                    faceBoundaryies.m_pVMin = null;
                }
            }
            if (maxPts != null)
            {
                try
                {
                    faceBoundaryies.m_pVMax = HermiteSpline.Create(maxPts, false);
                }
                catch (Exception)
                {
                    faceBoundaryies.m_pVMax = null;
                }
            }
            // An edge shorter than 0.0001 in scaled units is dropped as degenerate, so it can
            // never win the counts below.
            if (faceBoundaryies.m_pUMin != null && faceBoundaryies.m_pUMin.Length < 0.0001)
                faceBoundaryies.m_pUMin = null;
            if (faceBoundaryies.m_pUMax != null && faceBoundaryies.m_pUMax.Length < 0.0001)
                faceBoundaryies.m_pUMax = null;
            if (faceBoundaryies.m_pVMin != null && faceBoundaryies.m_pVMin.Length < 0.0001)
                faceBoundaryies.m_pVMin = null;
            if (faceBoundaryies.m_pVMax != null && faceBoundaryies.m_pVMax.Length < 0.0001)
                faceBoundaryies.m_pVMax = null;
        }
        else
            faceBoundaryies = pDictBoundaries[pFace];
        double dTolUMin = 0.0;
        double dTolVMax = 0.0;
        double dTolVMin = 0.0;
        double dTolUMax = 0.0;
        int nUMinCount = 0;
        int nUMaxCount = 0;
        int nVMinCount = 0;
        int nVMaxCount = 0;
        // The factors 0.001 and 1000 cancel, so each tolerance is the edge's own scaled length. A
        // missing edge keeps a tolerance of 0.
        if (faceBoundaryies.m_pUMin != null)
            dTolUMin = faceBoundaryies.m_pUMin.Length * 0.001 * 1000.0;
        if (faceBoundaryies.m_pUMax != null)
            dTolUMax = faceBoundaryies.m_pUMax.Length * 0.001 * 1000.0;
        if (faceBoundaryies.m_pVMin != null)
            dTolVMin = faceBoundaryies.m_pVMin.Length * 0.001 * 1000.0;
        if (faceBoundaryies.m_pVMax != null)
            dTolVMax = faceBoundaryies.m_pVMax.Length * 0.001 * 1000.0;
        // Capping keeps long edges strict. An edge of scaled length 0.4 uses 0.4, while one of
        // length 250 uses 1.0.
        if (dTolUMin > 1.0)
            dTolUMin = 1.0;
        if (dTolUMax > 1.0)
            dTolUMax = 1.0;
        if (dTolVMin > 1.0)
            dTolVMin = 1.0;
        if (dTolVMax > 1.0)
            dTolVMax = 1.0;
        // Each loop counts the samples, scaled like the edges, that lie strictly closer than that
        // edge's tolerance. A null edge counts zero.
        foreach (XYZ xyz in pSamplePts)
        {
            XYZ ptScaled = xyz.Multiply(1000.0);
            if (faceBoundaryies.m_pUMin != null && faceBoundaryies.m_pUMin.Distance(ptScaled) < dTolUMin)
                nUMinCount++;
        }
        foreach (XYZ xyz in pSamplePts)
        {
            XYZ ptScaled = xyz.Multiply(1000.0);
            if (faceBoundaryies.m_pUMax != null && faceBoundaryies.m_pUMax.Distance(ptScaled) < dTolUMax)
                nUMaxCount++;
        }
        foreach (XYZ xyz in pSamplePts)
        {
            XYZ ptScaled = xyz.Multiply(1000.0);
            if (faceBoundaryies.m_pVMin != null && faceBoundaryies.m_pVMin.Distance(ptScaled) < dTolVMin)
                nVMinCount++;
        }
        foreach (XYZ xyz in pSamplePts)
        {
            XYZ ptScaled = xyz.Multiply(1000.0);
            if (faceBoundaryies.m_pVMax != null && faceBoundaryies.m_pVMax.Distance(ptScaled) < dTolVMax)
                nVMaxCount++;
        }
        // nBestCount is the count on the edge currently chosen. matchedNum is the count on the
        // opposite edge of the same pair, and it feeds the final rejection test.
        int nBoundaryType = 0;
        int nBestCount = 0;
        int matchedNum = 0;
        int nMatch;
        // Between the two u-edges, the one with more nearby samples wins outright.
        if (nUMinCount > nUMaxCount)
        {
            nBestCount = nUMinCount;
            matchedNum = nUMaxCount;
            nBoundaryType = 1;
        }
        else if (nUMinCount < nUMaxCount)
        {
            nBestCount = nUMaxCount;
            matchedNum = nUMinCount;
            nBoundaryType = 2;
        }
        else if (nUMinCount > 0)
        {
            if (pSamplePts.Count < 10 && pSamplePts.Count == nUMinCount || pSamplePts.Count > 9 && pSamplePts.Count * 0.8 < nUMinCount)
            {
                // The tolerances are halved first, and matchBoundaryIterative keeps halving them
                // until one edge catches more points.
                nMatch = matchBoundaryIterative(pSamplePts, faceBoundaryies.m_pUMin, faceBoundaryies.m_pUMax, dTolUMin * 0.5, dTolUMax * 0.5);
                nBoundaryType = nMatch == 2 ? 2 : 1;
                // Both U edges hold the same count, so the other one is the losing edge of the pair.
                nBestCount = nUMinCount;
                matchedNum = nUMinCount;
            }
        }
        // A v-min edge takes over only with a strictly larger count than the current best.
        if (nVMinCount > nBestCount)
        {
            nBestCount = nVMinCount;
            matchedNum = nVMaxCount;
            nBoundaryType = 3;
        }
        else if (nVMinCount == nBestCount && (pSamplePts.Count < 10 && pSamplePts.Count == nVMinCount || pSamplePts.Count > 9 && pSamplePts.Count * 0.8 < nVMinCount))
        {
            // A type of 0 has no current edge to compare against, so nMatch is 0 and the type is
            // unchanged.
            switch (nBoundaryType)
            {
                case 1:
                    nMatch = matchBoundaryIterative(pSamplePts, faceBoundaryies.m_pUMin, faceBoundaryies.m_pVMin, dTolUMin * 0.5, dTolVMin * 0.5);
                    break;
                case 2:
                    nMatch = matchBoundaryIterative(pSamplePts, faceBoundaryies.m_pUMax, faceBoundaryies.m_pVMin, dTolUMax * 0.5, dTolVMin * 0.5);
                    break;
                default:
                    nMatch = 0;
                    break;
            }
            nBoundaryType = nMatch == 2 ? 3 : nBoundaryType;
        }
        // v-max is handled the same way as v-min, against whichever edge has been chosen by now.
        if (nVMaxCount > nBestCount)
        {
            nBestCount = nVMaxCount;
            matchedNum = nVMinCount;
            nBoundaryType = 4;
        }
        else if (nVMaxCount == nBestCount && (pSamplePts.Count < 10 && pSamplePts.Count == nVMaxCount || pSamplePts.Count > 9 && pSamplePts.Count * 0.8 < nVMaxCount))
        {
            switch (nBoundaryType)
            {
                case 1:
                    nMatch = matchBoundaryIterative(pSamplePts, faceBoundaryies.m_pUMin, faceBoundaryies.m_pVMax, dTolUMin * 0.5, dTolVMax * 0.5);
                    break;
                case 2:
                    nMatch = matchBoundaryIterative(pSamplePts, faceBoundaryies.m_pUMax, faceBoundaryies.m_pVMax, dTolUMax * 0.5, dTolVMax * 0.5);
                    break;
                case 3:
                    nMatch = matchBoundaryIterative(pSamplePts, faceBoundaryies.m_pVMin, faceBoundaryies.m_pVMax, dTolVMin * 0.5, dTolVMax * 0.5);
                    break;
                default:
                    nMatch = 0;
                    break;
            }
            nBoundaryType = nMatch == 2 ? 4 : nBoundaryType;
        }
        // With fewer than 10 samples, every sample must lie near the chosen edge. An empty list
        // gives 0 == 0 with type 0, and generateGGPBoundary then returns null.
        if (pSamplePts.Count < 10)
        {
            if (nBestCount == pSamplePts.Count)
                return generateGGPBoundary(pFace, pCurve, faceBoundaryies, nBoundaryType, dUMin, dUMax, dVMin, dVMax);
            return null;
        }
        // With 10 or more samples, over 80% must be near the chosen edge and under about 30% near
        // its opposite. For 20 samples, a best count of 17 (> 16) and an opposite count of 5 (< 6)
        // is accepted.
        if (nBestCount > pSamplePts.Count * 0.8 && matchedNum < pSamplePts.Count * 0.29999999999999993)
            return generateGGPBoundary(pFace, pCurve, faceBoundaryies, nBoundaryType, dUMin, dUMax, dVMin, dVMax);
        return null;
    }

    /// <summary>
    /// The tolerance is first raised to the minimum, then grown: below 0.001 it gains 0.001,
    /// otherwise it grows by a quarter. With a minimum of 0.0005, a value of 0.0002 becomes 0.0015,
    /// while 0.004 becomes 0.005.
    /// </summary>
    internal static unsafe void MagnifyTolerance(double dMiniTolerance, double* dTolerance)
    {
        if (*dTolerance < dMiniTolerance)
            *dTolerance = dMiniTolerance;
        double dCurrent = *dTolerance;
        *dTolerance = dCurrent >= 0.001 ? dCurrent * 1.25 : dCurrent + 0.001;
    }

    internal static unsafe ggp.CSurface* CreateSurfaceFromCurve(ggp.dv* pt, ggp.CCurve3d* pCurve, ggp.fk* rangeV)
    {
        // The point and the curve are passed to BuildSurfaceFromCurve in the opposite order from
        // this method's parameters.
        return BuildSurfaceFromCurve(pCurve, pt, rangeV, true);
    }

    internal static unsafe ggp.CBody* CreateBodyFromCurve(Curve pCurve)
    {
        // Any curve that is not an arc gets a pipe of radius 3.0.
        double radius = 3.0;
        Arc arc = pCurve as Arc;
        // When the scaled arc radius is below 3.0, the pipe uses 90% of it, so that the pipe
        // radius stays below the arc's. A scaled radius of 2 gives 1.8.
        if (arc != null && arc.Radius * 304.803706413 < 3.0)
            radius = arc.Radius * 0.9 * 304.803706413;
        return CreatePipeBody(pCurve, radius);
    }

    internal static unsafe bool AreSoIteratorsDistinct(NativeLayouts.so* self, NativeLayouts.so* right)
    {
        // Two iterators are compared only by the 8-byte pointer stored at their start.
        return *(long*)self != *(long*)right;
    }

    internal static unsafe NativeLayouts.sp* AdvanceSpIterator(NativeLayouts.sp* self)
    {
        *(long*)self += 8L;
        return self;
    }

    internal static unsafe ggp.fi* GetFiFromSpFirst(NativeLayouts.sp* self)
    {
        return *(ggp.fi**)self;
    }

    internal static unsafe ggp.fi* GetFiFromSpSecond(NativeLayouts.sp* self)
    {
        return *(ggp.fi**)self;
    }

    internal static unsafe ggp.fi* GetFiElementAtSn(NativeLayouts.sn* self, ulong index)
    {
        // Returns the address of slot index in the block whose address is stored at the start of
        // self, using an 8-byte stride. No bounds are checked.
        return (ggp.fi*)((long)(index * 8ul) + *(long*)self);
    }

    internal static unsafe NativeLayouts.sp* CopySnToSp(NativeLayouts.sn* self, NativeLayouts.sp* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static unsafe void ReleaseSnStorage(NativeLayouts.sn* self)
    {
        // Frees the storage through ReleaseVector, which also nulls its three pointers.
        ReleaseVector(self);
    }

    internal static unsafe ggp.CEllipse3d* GetEllipse3dFromSq(ggp.sq* self)
    {
        return *(ggp.CEllipse3d**)self;
    }

    internal static unsafe ggp.CPlane* GetPlaneFromSr(ggp.sr* self)
    {
        return *(ggp.CPlane**)self;
    }

    internal static unsafe ggp.CPlane* GetPlaneHandleFromSr(ggp.sr* self)
    {
        return *(ggp.CPlane**)self;
    }

    internal static unsafe ggp.CNurbsCurve3d* GetNurbsCurve3dFromSs(ggp.ss* self)
    {
        return *(ggp.CNurbsCurve3d**)self;
    }

    internal static unsafe bool AreStIteratorsDistinct(NativeLayouts.st* self, NativeLayouts.st* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe NativeLayouts.st* AdvanceStIterator(NativeLayouts.st* self)
    {
        *(long*)self += 40L;
        return self;
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* GetDegeneratePointFromSt(NativeLayouts.st* self)
    {
        return *(GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo**)self;
    }

    internal static unsafe bool AreSuIteratorsDistinct(NativeLayouts.su* self, NativeLayouts.su* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe NativeLayouts.sv* AdvanceSvIterator(NativeLayouts.sv* self)
    {
        *(long*)self += 8L;
        return self;
    }

    internal static unsafe ggp.CCurve3d** GetCurve3dArrayFromSv(NativeLayouts.sv* self)
    {
        return *(ggp.CCurve3d***)self;
    }

    internal static unsafe ggp.CTopolTrackBase** GetTopolTrackAtSy(NativeLayouts.sy* self, ulong index)
    {
        return (ggp.CTopolTrackBase**)((long)(index * 8ul) + *(long*)self);
    }

    internal static unsafe ggp.CTopolTrackBase** GetTopolTrackElementSy(NativeLayouts.sy* self, ulong index)
    {
        return (ggp.CTopolTrackBase**)((long)(index * 8ul) + *(long*)self);
    }

    internal static unsafe void ReleaseSyStorage(NativeLayouts.sy* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe void ReleaseSzStorage(NativeLayouts.sz* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe bool AreRlIteratorsDistinct(NativeLayouts.FixedBlock8_43* self, NativeLayouts.FixedBlock8_43* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe NativeLayouts.FixedBlock8_59* CopyRtToTa(NativeLayouts.FixedBlock16_02* self, NativeLayouts.FixedBlock8_59* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static unsafe bool AreEmIteratorsDistinct(NativeLayouts.FixedBlock8_35* self, NativeLayouts.FixedBlock8_35* right)
    {
        return *(long*)self != *(long*)right;
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* GetDegeneratePointAtSj(NativeLayouts.sj* self, ulong index)
    {
        // Element address is the storage start plus index * 40.
        return (GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo*)((long)(index * 40ul) + *(long*)self);
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* GetDegeneratePointElementSj(NativeLayouts.sj* self, ulong index)
    {
        return (GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo*)((long)(index * 40ul) + *(long*)self);
    }

    internal static unsafe NativeLayouts.st* CopySjToSt(NativeLayouts.sj* self, NativeLayouts.st* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static unsafe void ReleaseSjStorage(NativeLayouts.sj* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe ggp.CEllipse2d* GetEllipse2dFromTc(ggp.tc* self)
    {
        return *(ggp.CEllipse2d**)self;
    }

    internal static unsafe ggp.tc* ClearTc(ggp.tc* self)
    {
        *(long*)self = 0L;
        return self;
    }

    internal static unsafe NativeLayouts.sv* CopyTeToSv(NativeLayouts.te* self, NativeLayouts.sv* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static unsafe void ReleaseTeStorage(NativeLayouts.te* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe ggp.CPolygon* GetPolygonFromSl(ggp.sl* self)
    {
        return *(ggp.CPolygon**)self;
    }

    internal static unsafe ggp.CPolygon* GetPolygonHandleFromSl(ggp.sl* self)
    {
        return *(ggp.CPolygon**)self;
    }

    internal static unsafe void ReleaseTfStorage(NativeLayouts.tf* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe NativeLayouts.rv* AdvanceRvIterator(NativeLayouts.rv* self, long offset)
    {
        *(long*)self += offset * 8L;
        return self;
    }

    internal static unsafe double* GetDoublePointerFromRv(NativeLayouts.rv* self)
    {
        return *(double**)self;
    }

    internal static unsafe void ReleaseFgStorage(NativeLayouts.fg* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe NativeLayouts.rv* InsertDoubleIntoRv(NativeLayouts.py* self, NativeLayouts.rv* result, NativeLayouts.qz where, double* value)
    {
        // Inserts exactly one 8-byte double at where. The address of the new element is written
        // into result.
        InsertDoublesIntoPy(self, result, where, 1ul, value);
        return result;
    }

    internal static unsafe double* GetDoublePointerFromPy(NativeLayouts.py* self)
    {
        return *(double**)self;
    }

    internal static unsafe NativeLayouts.rv* CopyPyToRv(NativeLayouts.py* self, NativeLayouts.rv* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static unsafe void ReleasePyStorage(NativeLayouts.py* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe NativeLayouts.rv* InsertDoubleIntoRvAlt(NativeLayouts.py* self, NativeLayouts.rv* result, NativeLayouts.qz where, double* value)
    {
        InsertDoublesIntoPy(self, result, where, 1ul, value);
        return result;
    }

    internal static unsafe NativeLayouts.rx* CopyTiToRx(NativeLayouts.ti* self, NativeLayouts.rx* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static unsafe void ReleaseTiStorage(NativeLayouts.ti* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe ggp.dv* CastTjToDv(ggp.tj* self)
    {
        return (ggp.dv*)self;
    }

    internal static unsafe void NoOpTj(ggp.tj* self)
    {
    }

    internal static unsafe ggp.dv* GetDvAtFj(NativeLayouts.fj* self, ulong index)
    {
        // The 24-byte stride matches the element size that InsertDvIntoFj passes to
        // InsertIntoVector.
        return (ggp.dv*)((long)(index * 24ul) + *(long*)self);
    }

    internal static unsafe NativeLayouts.rw* InsertDvIntoRw(NativeLayouts.fj* self, NativeLayouts.rw* result, NativeLayouts.ra where, ggp.dv* value)
    {
        // The new element's address is written into result, which is also returned.
        InsertDvIntoFj(self, result, where, value);
        return result;
    }

    internal static unsafe void ReleasePxStorage(NativeLayouts.px* self)
    {
        ReleaseVector(self);
    }

    internal static unsafe bool AreDvDistinct(ggp.dv* v1, ggp.dv* v2)
    {
        // The result is the negation of AreDvEqual for the same two pointers.
        return !AreDvEqual(v1, v2);
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* IdentityDegeneratePointPtr(GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* value)
    {
        return value;
    }

    internal static unsafe ggp.fi* IdentityFiPtr(ggp.fi* value)
    {
        return value;
    }

    internal static unsafe bool IsSoEqual(NativeLayouts.so* self, NativeLayouts.so* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe NativeLayouts.so* AdvanceSoIterator(NativeLayouts.so* self)
    {
        *(long*)self += 8L;
        return self;
    }

    internal static unsafe ggp.fi* GetFiFromSo(NativeLayouts.so* self)
    {
        return *(ggp.fi**)self;
    }

    internal static unsafe NativeLayouts.sp* ConstructSpFromFi(NativeLayouts.sp* self, ggp.fi* element, NativeLayouts._Container_base0* container)
    {
        *(ggp.fi**)self = element;
        return self;
    }

    internal static unsafe ggp.fi** CastTnToFiPtrPtr(NativeLayouts.tn* self)
    {
        return (ggp.fi**)self;
    }

    internal static unsafe ggp.fi** CastTnToFiPtrPtrAlt(NativeLayouts.tn* self)
    {
        return (ggp.fi**)self;
    }

    internal static unsafe NativeLayouts.tp* CastTnToTp(NativeLayouts.tn* self)
    {
        return (NativeLayouts.tp*)self;
    }

    internal static unsafe NativeLayouts.tq* CastTnToTq(NativeLayouts.tn* self)
    {
        return (NativeLayouts.tq*)self;
    }

    internal static unsafe void NoOpSnInsert(NativeLayouts.sn* self, ggp.fi* first, ggp.fi* last)
    {
    }

    internal static unsafe bool IsStEqual(NativeLayouts.st* self, NativeLayouts.st* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* GetDegeneratePointFromStAlt(NativeLayouts.st* self)
    {
        return *(GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo**)self;
    }

    internal static unsafe NativeLayouts.st* ConstructStFromDegeneratePoint(NativeLayouts.st* self, GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* element, NativeLayouts._Container_base0* container)
    {
        *(GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo**)self = element;
        return self;
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* GetDegeneratePointFromTs(NativeLayouts.ts* self)
    {
        return *(GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo**)self;
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo** CastTtToDegeneratePointPtrPtr(NativeLayouts.FixedBlock24_133* self)
    {
        return (GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo**)self;
    }

    internal static unsafe GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo** CastTtToDegeneratePointPtrPtrAlt(NativeLayouts.FixedBlock24_133* self)
    {
        return (GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo**)self;
    }

    internal static unsafe NativeLayouts.tu* CastTtToTu(NativeLayouts.FixedBlock24_133* self)
    {
        return (NativeLayouts.tu*)self;
    }

    internal static unsafe NativeLayouts.tv* CastTtToTv(NativeLayouts.FixedBlock24_133* self)
    {
        return (NativeLayouts.tv*)self;
    }

    internal static unsafe bool IsSuEqual(NativeLayouts.su* self, NativeLayouts.su* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe NativeLayouts.su* AdvanceSuIterator(NativeLayouts.su* self)
    {
        *(long*)self += 8L;
        return self;
    }

    internal static unsafe ggp.CCurve3d** GetCurve3dArrayFromSu(NativeLayouts.su* self)
    {
        return *(ggp.CCurve3d***)self;
    }

    internal static unsafe NativeLayouts.sv* ConstructSvFromCurve3dArray(NativeLayouts.sv* self, ggp.CCurve3d** element, NativeLayouts._Container_base0* container)
    {
        *(ggp.CCurve3d***)self = element;
        return self;
    }

    internal static unsafe ggp.CCurve3d*** CastTxToCurve3dArrayPtrPtr(NativeLayouts.tx* self)
    {
        return (ggp.CCurve3d***)self;
    }

    internal static unsafe ggp.CCurve3d*** CastTxToCurve3dArrayPtrPtrAlt(NativeLayouts.tx* self)
    {
        return (ggp.CCurve3d***)self;
    }

    internal static unsafe NativeLayouts.ty* CastTxToTy(NativeLayouts.tx* self)
    {
        return (NativeLayouts.ty*)self;
    }

    internal static unsafe NativeLayouts.tz* CastTxToTz(NativeLayouts.tx* self)
    {
        return (NativeLayouts.tz*)self;
    }

    internal static unsafe void NoOpTx(NativeLayouts.tx* self)
    {
    }

    internal static unsafe ggp.CTopolTrackBase*** CastUbToTopolTrackPtrPtr(NativeLayouts.ub* self)
    {
        return (ggp.CTopolTrackBase***)self;
    }

    internal static unsafe ggp.CTopolTrackBase*** CastUbToTopolTrackPtrPtrAlt(NativeLayouts.ub* self)
    {
        return (ggp.CTopolTrackBase***)self;
    }

    internal static unsafe NativeLayouts.uc* CastUbToUc(NativeLayouts.ub* self)
    {
        return (NativeLayouts.uc*)self;
    }

    internal static unsafe NativeLayouts.ud* CastUbToUd(NativeLayouts.ub* self)
    {
        return (NativeLayouts.ud*)self;
    }

    internal static unsafe void NoOpUb(NativeLayouts.ub* self)
    {
    }

    internal static unsafe void EraseSyRange(NativeLayouts.sy* self, ggp.CTopolTrackBase** first, ggp.CTopolTrackBase** last)
    {
    }

    internal static unsafe NativeLayouts.uf* AssignUf(NativeLayouts.uf* self, NativeLayouts.uf* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe ggp.CTopolTrackBoolOperate.StruTopolTrackForOneOutBody** CastUhToOutBodyPtrPtr(NativeLayouts.uh* self)
    {
        return (ggp.CTopolTrackBoolOperate.StruTopolTrackForOneOutBody**)self;
    }

    internal static unsafe ggp.CTopolTrackBoolOperate.StruTopolTrackForOneOutBody** CastUhToOutBodyPtrPtrAlt(NativeLayouts.uh* self)
    {
        return (ggp.CTopolTrackBoolOperate.StruTopolTrackForOneOutBody**)self;
    }

    internal static unsafe NativeLayouts.uf* CastUhToUf(NativeLayouts.uh* self)
    {
        return (NativeLayouts.uf*)self;
    }

    internal static unsafe NativeLayouts.uf* CastUhToUfAlt(NativeLayouts.uh* self)
    {
        return (NativeLayouts.uf*)self;
    }

    internal static unsafe NativeLayouts.rd* CopySzToRd(NativeLayouts.sz* self, NativeLayouts.rd* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static unsafe NativeLayouts.ui* AssignUi(NativeLayouts.ui* self, NativeLayouts.ui* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.ui* CastUjToUi(NativeLayouts.FixedBlock16_23* self)
    {
        return (NativeLayouts.ui*)self;
    }

    internal static unsafe void ReleaseUjStorage(NativeLayouts.FixedBlock16_23* self)
    {
        // Deallocate ignores the count and size arguments and frees through FreeHGlobal.
        Deallocate(*(void**)self, 1ul, 56ul);
    }

    internal static unsafe NativeLayouts.uk* AssignUk(NativeLayouts.uk* self, NativeLayouts.uk* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.uk* CastUlToUk(NativeLayouts.FixedBlock16_22* self)
    {
        return (NativeLayouts.uk*)self;
    }

    internal static unsafe void ReleaseUlStorage(NativeLayouts.FixedBlock16_22* self)
    {
        Deallocate(*(void**)self, 1ul, 48ul);
    }

    internal static unsafe NativeLayouts.un* AssignUn(NativeLayouts.un* self, NativeLayouts.un* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.un* CastUoToUn(NativeLayouts.FixedBlock16_17* self)
    {
        return (NativeLayouts.un*)self;
    }

    internal static unsafe void ReleaseUoStorage(NativeLayouts.FixedBlock16_17* self)
    {
        Deallocate(*(void**)self, 1ul, 56ul);
    }

    internal static unsafe NativeLayouts.up* AssignUp(NativeLayouts.up* self, NativeLayouts.up* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.up* CastUqToUp(NativeLayouts.FixedBlock16_19* self)
    {
        return (NativeLayouts.up*)self;
    }

    internal static unsafe void ReleaseUqStorage(NativeLayouts.FixedBlock16_19* self)
    {
        Deallocate(*(void**)self, 1ul, 48ul);
    }

    internal static unsafe NativeLayouts.ur* AssignUr(NativeLayouts.ur* self, NativeLayouts.ur* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.fg** CastUtToFgPtrPtr(NativeLayouts.ut* self)
    {
        return (NativeLayouts.fg**)self;
    }

    internal static unsafe NativeLayouts.ur* CastUtToUr(NativeLayouts.ut* self)
    {
        return (NativeLayouts.ur*)self;
    }

    internal static unsafe NativeLayouts.ur* CastUtToUrAlt(NativeLayouts.ut* self)
    {
        return (NativeLayouts.ur*)self;
    }

    internal static unsafe NativeLayouts.uu* AssignUu(NativeLayouts.uu* self, NativeLayouts.uu* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.uu* CastUvToUu(NativeLayouts.FixedBlock16_20* self)
    {
        return (NativeLayouts.uu*)self;
    }

    internal static unsafe void ReleaseUvStorage(NativeLayouts.FixedBlock16_20* self)
    {
        Deallocate(*(void**)self, 1ul, 72ul);
    }

    internal static unsafe NativeLayouts.FixedBlock8_59* ConstructTaFromNode(NativeLayouts.FixedBlock8_59* self, NativeLayouts.FixedBlock64_76* node, NativeLayouts.FixedBlock16_114* list)
    {
        *(NativeLayouts.FixedBlock64_76**)self = node;
        return self;
    }

    internal static unsafe bool IsRlEqual(NativeLayouts.FixedBlock8_43* self, NativeLayouts.FixedBlock8_43* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe NativeLayouts.FixedBlock8_43* AdvanceRlIterator(NativeLayouts.FixedBlock8_43* self)
    {
        // Moves to the in-order successor node through AdvanceTreeIterator.
        AdvanceTreeIterator((NativeLayouts.FixedBlock8_95*)self);
        return self;
    }

    internal static unsafe NativeLayouts.uy* AssignUy(NativeLayouts.uy* self, NativeLayouts.uy* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.FixedBlock64_76** CastUzToUwPtrPtr(NativeLayouts.FixedBlock16_21* self)
    {
        return (NativeLayouts.FixedBlock64_76**)self;
    }

    internal static unsafe NativeLayouts.FixedBlock16_114* CastUzToUx(NativeLayouts.FixedBlock16_21* self)
    {
        return (NativeLayouts.FixedBlock16_114*)self;
    }

    internal static unsafe NativeLayouts.uy* CastUzToUy(NativeLayouts.FixedBlock16_21* self)
    {
        return (NativeLayouts.uy*)self;
    }

    internal static unsafe void ReleaseUzStorage(NativeLayouts.FixedBlock16_21* self)
    {
        Deallocate(*(void**)self, 1ul, 64ul);
    }

    internal static unsafe NativeLayouts.FixedBlock64_76** GetUwPtrFromRt(NativeLayouts.FixedBlock16_02* self)
    {
        return *(NativeLayouts.FixedBlock64_76***)self;
    }

    internal static unsafe NativeLayouts.va* AssignVa(NativeLayouts.va* self, NativeLayouts.va* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.va* CastVbToVa(NativeLayouts.FixedBlock16_18* self)
    {
        return (NativeLayouts.va*)self;
    }

    internal static unsafe void ReleaseVbStorage(NativeLayouts.FixedBlock16_18* self)
    {
        Deallocate(*(void**)self, 1ul, 48ul);
    }

    internal static unsafe NativeLayouts.FixedBlock32_68* GetGtFromGs(NativeLayouts.FixedBlock8_87* self)
    {
        return *(NativeLayouts.FixedBlock32_68**)self;
    }

    internal static unsafe bool IsEmEqual(NativeLayouts.FixedBlock8_35* self, NativeLayouts.FixedBlock8_35* right)
    {
        return *(long*)self == *(long*)right;
    }

    internal static unsafe NativeLayouts.FixedBlock8_35* ConstructEmFromNode(NativeLayouts.FixedBlock8_35* self, NativeLayouts.FixedBlock32_68* node, NativeLayouts.FixedBlock16_106* list)
    {
        *(NativeLayouts.FixedBlock32_68**)self = node;
        return self;
    }

    internal static unsafe NativeLayouts.vc* AssignVc(NativeLayouts.vc* self, NativeLayouts.vc* other, NativeLayouts._Nil nil)
    {
        return other;
    }

    internal static unsafe NativeLayouts.FixedBlock32_68** CastGvToGtPtrPtr(NativeLayouts.FixedBlock16_30* self)
    {
        return (NativeLayouts.FixedBlock32_68**)self;
    }

    internal static unsafe NativeLayouts.FixedBlock16_106* CastGvToGu(NativeLayouts.FixedBlock16_30* self)
    {
        return (NativeLayouts.FixedBlock16_106*)self;
    }

    internal static unsafe NativeLayouts.vc* CastGvToVc(NativeLayouts.FixedBlock16_30* self)
    {
        return (NativeLayouts.vc*)self;
    }

    internal static unsafe NativeLayouts.gw* CastGvToGw(NativeLayouts.FixedBlock16_30* self)
    {
        return (NativeLayouts.gw*)self;
    }

    internal static unsafe void ReleaseGvStorage(NativeLayouts.FixedBlock16_30* self)
    {
        Deallocate(*(void**)self, 1ul, 32ul);
    }

    internal static unsafe void NoOpSjInsert(NativeLayouts.sj* self, GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* first, GeometryGenerator.GeometryPrivateFuncs.DegeneratePointInfo* last)
    {
    }

    /// <summary>
    /// Picks the curve that more of the points lie near. While both catch the same nonzero
    /// number, both tolerances are halved and the points counted again. Returns 1 or 2 for the
    /// curve that wins and 0 when neither catches any point.
    /// </summary>
    internal static unsafe int matchBoundaryIterative(IList<XYZ> pts, HermiteSpline pCurve1, HermiteSpline pCurve2, double dTol1, double dTol2)
    {
        // Each pass recounts with the current tolerances. If equal nonzero counts persist, halving
        // eventually underflows both tolerances to 0. No distance is then below them, both counts
        // become 0, and the method returns 0, so the loop ends.
        while (true)
        {
            int nCount1 = 0;
            int nCount2 = 0;
            foreach (XYZ xyz in pts)
            {
                XYZ ptScaled = xyz.Multiply(1000.0);
                // Both curves are tested on the same scaled point. One point can count for both
                // curves.
                if (pCurve1.Distance(ptScaled) < dTol1)
                    nCount1++;
                if (pCurve2.Distance(ptScaled) < dTol2)
                    nCount2++;
            }
            if (nCount1 > nCount2)
                return 1;
            if (nCount1 < nCount2)
                return 2;
            // Equal counts of zero mean neither curve catches any point at this tolerance.
            if (nCount1 == 0)
                return 0;
            dTol1 *= 0.5;
            dTol2 *= 0.5;
        }
    }

    /// <summary>
    /// Returns the chosen edge as a UV line, run the way pCurve runs along it, or null when no
    /// edge was chosen.
    /// </summary>
    internal static unsafe ggp.CCurve2d* generateGGPBoundary(Autodesk.Revit.DB.Face pFace, Curve pCurve, GeometryGenerator.FaceBoundaryies pBoundaries, int nBoundaryType, double dUMin, double dUMax, double dVMin, double dVMax)
    {
        HermiteSpline pEdge;
        UV uvStart;
        UV uvEnd;
        // Each edge line runs from the lower to the upper value of the parameter that varies along
        // it. Type 0 or any unknown value returns null.
        switch (nBoundaryType)
        {
            case 1:
                pEdge = pBoundaries.m_pUMin;
                uvStart = new UV(dUMin, dVMin);
                uvEnd = new UV(dUMin, dVMax);
                break;
            case 2:
                pEdge = pBoundaries.m_pUMax;
                uvStart = new UV(dUMax, dVMin);
                uvEnd = new UV(dUMax, dVMax);
                break;
            case 3:
                pEdge = pBoundaries.m_pVMin;
                uvStart = new UV(dUMin, dVMin);
                uvEnd = new UV(dUMax, dVMin);
                break;
            case 4:
                pEdge = pBoundaries.m_pVMax;
                uvStart = new UV(dUMin, dVMax);
                uvEnd = new UV(dUMax, dVMax);
                break;
            default:
                return null;
        }
        // The edge splines are in the scaled units, so the curve's start point is scaled too.
        XYZ ptStart = pCurve.GetEndPoint(0).Multiply(1000.0);
        // If the curve starts nearer the edge spline's end than its start, the UV line is
        // reversed. For example, a curve starting at the v-max end of the u-min edge gives a line
        // from (uMin, vMax) to (uMin, vMin).
        if (ptStart.DistanceTo(pEdge.GetEndPoint(1)) < ptStart.DistanceTo(pEdge.GetEndPoint(0)))
            return CreateLine2d(uvEnd, uvStart);
        return CreateLine2d(uvStart, uvEnd);
    }

    internal static unsafe void Deallocate(void* p, ulong count, ulong size)
    {
        // The count and size are not used; the pointer must come from AllocHGlobal, as
        // InsertIntoVector's storage does. A null pointer is allowed, because FreeHGlobal does
        // nothing for IntPtr.Zero.
        Marshal.FreeHGlobal((IntPtr)p);
    }

    /// <summary>
    /// Frees the storage of a vector (first, last and end pointers) and sets the three pointers
    /// to null.
    /// </summary>
    internal static unsafe void ReleaseVector(void* self)
    {
        byte** pVector = (byte**)self;
        // Byte capacity is end minus first. Deallocate ignores it.
        Deallocate(pVector[0], (ulong)(pVector[2] - pVector[0]), 1ul);
        // Nulling all three pointers leaves an empty vector, so a second release or a later insert
        // starts from zero capacity.
        pVector[0] = null;
        pVector[1] = null;
        pVector[2] = null;
    }

    /// <summary>
    /// Inserts count copies of the size-byte element at value before where, growing the storage
    /// by half when it is full, and returns the address of the first inserted element. value may
    /// point into the vector itself.
    /// </summary>
    internal static unsafe void* InsertIntoVector(void* self, void* where, ulong count, void* value, ulong size)
    {
        byte** pVector = (byte**)self;
        // The offset is taken before any reallocation, because the where pointer becomes invalid
        // once the storage moves.
        ulong nOffset = (ulong)((byte*)where - pVector[0]);
        ulong nUsed = (ulong)(pVector[1] - pVector[0]);
        ulong nCapacity = (ulong)(pVector[2] - pVector[0]);
        ulong nAdded = count * size;
        // The value is copied to the stack first because it may point inside this vector. A
        // reallocation or the shift below would otherwise change or free it before it is copied
        // in.
        byte* pValue = stackalloc byte[(int)size];
        Buffer.MemoryCopy(value, pValue, size, size);
        if (nUsed + nAdded > nCapacity)
        {
            // The growth adds half the current capacity, rounded down to whole elements, or just
            // what is needed if that is more. With 8-byte elements, 40 bytes used out of 40 and
            // one element added: 40 + 16 = 56 beats 48, giving 7 slots. An empty vector gets
            // exactly nAdded bytes.
            ulong nNewCapacity = Math.Max(nUsed + nAdded, nCapacity + nCapacity / size / 2 * size);
            byte* pStorage = (byte*)Marshal.AllocHGlobal((IntPtr)(long)nNewCapacity);
            // All used bytes move to the new block before the old one is freed.
            Buffer.MemoryCopy(pVector[0], pStorage, nNewCapacity, nUsed);
            Deallocate(pVector[0], nCapacity / size, size);
            pVector[0] = pStorage;
            pVector[1] = pStorage + nUsed;
            pVector[2] = pStorage + nNewCapacity;
        }
        byte* pWhere = pVector[0] + nOffset;
        // The tail is shifted up by the inserted size. Buffer.MemoryCopy handles the overlap of
        // source and destination here.
        Buffer.MemoryCopy(pWhere, pWhere + nAdded, nUsed - nOffset, nUsed - nOffset);
        for (ulong i = 0; i < count; i++)
            Buffer.MemoryCopy(pValue, pWhere + i * size, size, size);
        pVector[1] += nAdded;
        // The returned address is in the current storage, which may have moved during the call.
        return pWhere;
    }

    /// <summary>
    /// The first 8 bytes of where are taken as the insertion address, and each element is 8 bytes.
    /// </summary>
    internal static unsafe void InsertDoublesIntoPy(NativeLayouts.py* self, NativeLayouts.rv* result, NativeLayouts.qz where, ulong count, double* value)
    {
        *(void**)result = InsertIntoVector(self, *(void**)&where, count, value, 8ul);
    }

    /// <summary>
    /// Inserts a single 24-byte element at the address held in where.
    /// </summary>
    internal static unsafe void InsertDvIntoFj(NativeLayouts.fj* self, NativeLayouts.rw* result, NativeLayouts.ra where, ggp.dv* value)
    {
        *(void**)result = InsertIntoVector(self, *(void**)&where, 1ul, value, 24ul);
    }

    /// <summary>
    /// Moves a tree iterator to the next node in order. A node holds _Left at offset 0, _Parent
    /// at 8, _Right at 16 and _Isnil at byte 25; the head node is nil.
    /// </summary>
    internal static unsafe void AdvanceTreeIterator(NativeLayouts.FixedBlock8_95* self)
    {
        // Node links are read by raw byte offsets, so the layout described above must match the
        // native node exactly.
        byte* pNode = *(byte**)self;
        byte* pRight = *(byte**)(pNode + 16);
        // A non-nil right child means the successor lies in the right subtree.
        if (pRight[25] == 0)
        {
            // The leftmost node of the right subtree.
            pNode = pRight;
            while ((*(byte**)pNode)[25] == 0)
                pNode = *(byte**)pNode;
        }
        else
        {
            // Climb while the node is its parent's right child.
            byte* pParent;
            // Climbing stops at the first ancestor reached from its left subtree, or at the nil
            // head. The head is the end position after the last node.
            while ((pParent = *(byte**)(pNode + 8))[25] == 0 && pNode == *(byte**)(pParent + 16))
                pNode = pParent;
            pNode = pParent;
        }
        *(byte**)self = pNode;
    }
}
