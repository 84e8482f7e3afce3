// Stand-in for AutoCAD's API (Autodesk.AutoCAD.Windows): a window is known by its handle.
using System;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Windows
{
	public class Window
	{
		internal Window()
		{
			Handle = Host.Handle(this);
		}

		public IntPtr Handle { get; }
	}
}
