using System.Runtime.InteropServices;

namespace GeometryGenerator
{
	internal class GeometryPrivateFuncs
	{
		// 40 bytes: the stride the module indexes it by.
		[StructLayout(LayoutKind.Sequential, Size = 40)]
		internal struct DegeneratePointInfo
		{
		}
	}
}
