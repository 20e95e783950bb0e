/*
 * Holds an unmanaged geometry pointer and releases it with Marshal.FreeHGlobal on Dispose or
 * finalization.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace GeometryGenerator
{
	public partial class GGPGeoObject : IDisposable
	{
		private unsafe ggp.CGeometry* m_pGeometryData;

		/// <summary>
		/// The object takes over the pointer, which must come from Marshal.AllocHGlobal for the
		/// later release to be valid.
		/// </summary>
		internal unsafe GGPGeoObject(ggp.CGeometry* pGeometry)
		{
			m_pGeometryData = pGeometry;
		}

		~GGPGeoObject()
		{
			Dispose(false);
		}

		private void DestroyGeometry()
		{
			FreeGeometry();
		}

		private unsafe void FreeGeometry()
		{
			// Frees the geometry once; later calls find the field null.
			if (m_pGeometryData != null)
			{
				Marshal.FreeHGlobal((IntPtr)m_pGeometryData);
				m_pGeometryData = null;
			}
		}

		/// <summary>
		/// Returns null after disposal.
		/// </summary>
		public unsafe void* GetGeometry()
		{
			return m_pGeometryData;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
		{
			if (bDisposing)
			{
				DestroyGeometry();
			}
			else
			{
				FreeGeometry();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Freeing is already done here, so the finalizer is not needed.
			GC.SuppressFinalize(this);
		}
	}
}
