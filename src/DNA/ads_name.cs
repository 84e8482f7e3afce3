using System;
using System.Runtime.InteropServices;

namespace DNA
{
	// An entity's name as AutoCAD's C interface passes it
	[StructLayout(LayoutKind.Sequential)]
	public struct ads_name
	{
		public IntPtr a;
		public IntPtr b;
	}
}
