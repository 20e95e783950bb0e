/*
 * Drives the module's helpers through raw pointers and stack memory, laying out native structures
 * by hand where the module expects them. Memory the module returns is freed with
 * Marshal.FreeHGlobal, matching the stub kernel's allocation. The vector tests rebuild every
 * insert position after each call, because growth can move the storage.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using GeometryGenerator;
using Xunit;

public unsafe class ModuleTests
{
    [Theory]
    [InlineData(0.0001, 0.0004, 0.0014)]
    [InlineData(0.0001, 0.002, 0.0025)]
    [InlineData(0.002, 0.0004, 0.0025)]
    public void MagnifyToleranceRaisesToTheMinimumThenGrows(double dMinimum, double dTolerance, double dExpected)
    {
        // Cases 2 and 3 both end at 0.0025: the third first lifts 0.0004 to its minimum 0.002, so
        // both grow from 0.002.
        Module1.MagnifyTolerance(dMinimum, &dTolerance);
        Assert.Equal(dExpected, dTolerance, 12);
    }

    [Fact]
    public void BodyRadiusIsNinetyPercentOfASmallArcsScaledRadiusElseThree()
    {
        XYZ origin = new XYZ(0, 0, 0);
        Curve[] curves =
        {
            Arc.Create(origin, 2 / 304.803706413, 0, Math.PI, new XYZ(1, 0, 0), new XYZ(0, 1, 0)),
            Arc.Create(origin, 3 / 304.803706413, 0, Math.PI, new XYZ(1, 0, 0), new XYZ(0, 1, 0)),
            HermiteSpline.Create(new[] { origin, new XYZ(0.001, 0, 0) }, false)
        };
        double[] radii = new double[curves.Length];
        for (int i = 0; i < curves.Length; i++)
        {
            ggp.CBody* pBody = Module1.CreateBodyFromCurve(curves[i]);
            radii[i] = pBody->radius;
            Marshal.FreeHGlobal((IntPtr)pBody);
        }
        // Scaling 2 / 304.803706413 back by the same factor gives 2, and ninety percent of that is
        // 1.8.
        Assert.Equal(1.8, radii[0], 9);
        // The arc of scaled radius 3 and the straight spline both come out at 3.
        Assert.Equal(new[] { 3.0, 3.0 }, radii[1..]);
    }

    [Fact]
    public void SurfaceCarriesItsCurveDirectionAndRange()
    {
        // A made-up address that is only compared, never read, so it needs no allocation.
        ggp.CCurve3d* pCurve = (ggp.CCurve3d*)0x1000;
        ggp.dv direction = new ggp.dv { x = 0, y = 0, z = 1 };
        ggp.fk range = new ggp.fk { min = -2, max = 5 };
        ggp.CSurface* pSurface = Module1.CreateSurfaceFromCurve(&direction, pCurve, &range);
        Assert.True(pSurface->pCurve == pCurve);
        Assert.Equal(1.0, pSurface->direction.z);
        Assert.Equal((-2.0, 5.0), (pSurface->range.min, pSurface->range.max));
        Marshal.FreeHGlobal((IntPtr)pSurface);
    }

    /// <summary>
    /// Builds an insert position as the vector's first pointer plus index elements; it must be
    /// called after the previous insert, because growth can move the storage.
    /// </summary>
    private static NativeLayouts.qz At(NativeLayouts.py* self, int index)
    {
        NativeLayouts.qz where;
        *(double**)&where = *(double**)self + index;
        return where;
    }

    [Fact]
    public void VectorsGrowTakeInsertsAnywhereAndRelease()
    {
        // A zeroed py is an empty vector with all three pointers null, so the first insert
        // allocates.
        NativeLayouts.py doubles = default;
        NativeLayouts.rv result;
        double dValue = 1.0;
        // The inserts run: 1 at 0 gives [1], 2 at 1 gives [1, 2], and three 0.5s at 0 give [0.5,
        // 0.5, 0.5, 1, 2], after which the result points at the first element.
        Module1.InsertDoubleIntoRv(&doubles, &result, At(&doubles, 0), &dValue);
        dValue = 2.0;
        Module1.InsertDoubleIntoRvAlt(&doubles, &result, At(&doubles, 1), &dValue);
        dValue = 0.5;
        Module1.InsertDoublesIntoPy(&doubles, &result, At(&doubles, 0), 3ul, &dValue);
        Assert.True(Module1.GetDoublePointerFromRv(&result) == Module1.GetDoublePointerFromPy(&doubles));
        // The value may lie in the vector that grows to take it.
        double* pFirst = Module1.GetDoublePointerFromPy(&doubles);
        // Copies element 4, the value 2, four times at the end; the value pointer lies inside the
        // vector, and the assertion shows the copies still read 2 after it grows.
        Module1.InsertDoublesIntoPy(&doubles, &result, At(&doubles, 5), 4ul, pFirst + 4);
        double* pData = Module1.GetDoublePointerFromPy(&doubles);
        // Slot 1 points just past the last element, so the difference is the count, 9.
        Assert.Equal(new[] { 0.5, 0.5, 0.5, 1, 2, 2, 2, 2, 2 }, new Span<double>(pData, (int)(((double**)&doubles)[1] - pData)).ToArray());
        Assert.True(Module1.GetDoublePointerFromRv(&result) == pData + 5);
        Module1.ReleasePyStorage(&doubles);
        // Release leaves all three pointers zero, so the vector reads as empty again.
        Assert.True(((long*)&doubles)[0] == 0 && ((long*)&doubles)[1] == 0 && ((long*)&doubles)[2] == 0);

        NativeLayouts.fj points = default;
        NativeLayouts.rw at;
        for (int i = 0; i < 3; i++)
        {
            ggp.dv point = new ggp.dv { x = i, y = 10 * i, z = 100 * i };
            NativeLayouts.ra where;
            *(long*)&where = *(long*)&points;
            // Each point goes in at the current first element, so the points end in reverse order:
            // index 0 holds the last, (2, 20, 200), and index 2 the first, all zeros.
            Module1.InsertDvIntoRw(&points, &at, where, &point);
        }
        Assert.Equal((2.0, 20.0, 200.0), (Module1.GetDvAtFj(&points, 0)->x, Module1.GetDvAtFj(&points, 0)->y, Module1.GetDvAtFj(&points, 0)->z));
        Assert.Equal(0.0, Module1.GetDvAtFj(&points, 2)->z);
        // Frees the point vector through the px overload, since both types are 24 bytes.
        Module1.ReleasePxStorage((NativeLayouts.px*)&points);
    }

    [Fact]
    public void DvPointsAreDistinctUnlessEqual()
    {
        ggp.dv a = new ggp.dv { x = 1, y = 2, z = 3 };
        ggp.dv b = a;
        // Comparison is exact per coordinate, so moving z by 0.5 makes the points distinct.
        Assert.False(Module1.AreDvDistinct(&a, &b));
        b.z = 3.5;
        Assert.True(Module1.AreDvDistinct(&a, &b));
    }

    [Fact]
    public void AdvanceRlIteratorWalksATreeInOrderToItsHead()
    {
        // Nodes 1 to 4 under root 2, with 3 the left child of 4; node 0 is the nil head.
        const int nNodeSize = 40;
        // Five 40-byte nodes on the stack; clearing them leaves every marker byte zero, so only
        // the head gets marked.
        byte* pNodes = stackalloc byte[5 * nNodeSize];
        new Span<byte>(pNodes, 5 * nNodeSize).Clear();
        byte* Node(int key) => pNodes + key * nNodeSize;
        void Link(int key, int left, int parent, int right)
        {
            *(byte**)Node(key) = Node(left);
            *(byte**)(Node(key) + 8) = Node(parent);
            *(byte**)(Node(key) + 16) = Node(right);
            *(int*)(Node(key) + 32) = key;
        }
        // The head's left, parent and right links hold the leftmost node 1, the root 2 and the
        // rightmost node 4, and every missing child links back to the head.
        Link(0, 1, 2, 4);
        // The nonzero byte at offset 25 marks node 0 as the head, which is how the walk tells it
        // apart from a real child.
        Node(0)[25] = 1;
        Link(1, 0, 2, 0);
        Link(2, 1, 0, 4);
        Link(3, 0, 4, 0);
        Link(4, 3, 2, 0);
        NativeLayouts.FixedBlock8_43 it;
        *(byte**)&it = Node(1);
        int[] keys = new int[4];
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i] = *(int*)(*(byte**)&it + 32);
            // From 1 there is no right child, so it climbs to 2; from 2 it goes right to 4 and
            // then left down to 3; from 3 it climbs to 4; from 4 it climbs past the root to the
            // head.
            Module1.AdvanceRlIterator(&it);
        }
        Assert.Equal(new[] { 1, 2, 3, 4 }, keys);
        // Advancing past the last node lands on the head.
        Assert.True(*(byte**)&it == Node(0));
    }

    [Fact]
    public void DisposedObjectReleasesItsGeometry()
    {
        ggp.CGeometry* pGeometry = (ggp.CGeometry*)Marshal.AllocHGlobal(16);
        GGPGeoObject geoObject = new GGPGeoObject(pGeometry);
        Assert.True(geoObject.GetGeometry() == pGeometry);
        geoObject.Dispose();
        Assert.True(geoObject.GetGeometry() == null);
    }

    [Fact]
    public void GetInstanceHandsBackOneSharedBuilder()
    {
        Assert.Same(BrepBuilder.GetInstance(), BrepBuilder.GetInstance());
    }
}
