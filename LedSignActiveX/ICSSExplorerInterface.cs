/*
 * Dual COM interface through which a host sets sign pixel size, zoom multiple and an adapter
 * pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;

namespace LedSignActiveX
{
	[InterfaceType (ComInterfaceType.InterfaceIsDual)]

	public interface ICSSExplorerInterface
	{
		void setLedSignPixelSize(int iWidth, int iHeight);
		void setZoom(int iMultiple);
		void setAdapterDllPtr(IntPtr i_AdapterDllPtr);
	}
}
