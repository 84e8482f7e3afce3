// Stand-in for AutoCAD's API (Autodesk.AutoCAD.Runtime): the managed side of the native stand-in
// (stubs/acad/acad.c), which forwards the host's exports here once the host has started.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Runtime
{
	internal static class Host
	{
		private const int RTNORM = 5100;

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int Command(IntPtr resbuf);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int Expression([MarshalAs(UnmanagedType.LPWStr)] string expression);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int Translate(IntPtr point, IntPtr fromRb, IntPtr toRb, int disp, IntPtr result);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate IntPtr EntityWalk(IntPtr entity);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Auto)]
		private delegate int SaveAs(IntPtr db, string fileName);

		[DllImport("acad", CallingConvention = CallingConvention.Cdecl)]
		private static extern void acadRegister(Command cmd, Expression queueExpr, Translate trans, EntityWalk next, EntityWalk last, SaveAs save);

		// The callbacks are held in these fields, so that the collector keeps them while the native side calls them

		// The command and its arguments reach the command line
		private static readonly Command command = resbuf =>
		{
			Console.WriteLine("Command: " + string.Join(" ", ((ResultBuffer)Target(resbuf)).AsArray().Select(v => Convert.ToString(v.Value, CultureInfo.InvariantCulture))));
			return RTNORM;
		};

		private static readonly Expression queueExpr = expression =>
		{
			Console.WriteLine(expression);
			return RTNORM;
		};

		// A point or a displacement from one system to another: the UCS is the editor's, WCS and DCS are WCS
		private static readonly Translate translate = (point, fromRb, toRb, disp, result) =>
		{
			double[] xyz = new double[3];
			Marshal.Copy(point, xyz, 0, 3);
			Matrix3d mat = System(toRb).Inverse() * System(fromRb);
			Marshal.Copy(disp == 0 ? new Point3d(xyz).TransformBy(mat).ToArray() : new Vector3d(xyz).TransformBy(mat).ToArray(), 0, result, 3);
			return RTNORM;
		};

		private static IEnumerable<IntPtr> Entities => HostApplicationServices.WorkingDatabase.Entities.Select(e => e.ObjectId.Ptr);

		// The entity after the given one, or the first for none; zero at the end
		private static readonly EntityWalk next = entity => entity == IntPtr.Zero ? Entities.FirstOrDefault() : Entities.SkipWhile(e => e != entity).Skip(1).FirstOrDefault();
		private static readonly EntityWalk last = entity => Entities.LastOrDefault();

		// The drawing's entities as text, one a line
		private static readonly SaveAs saveAs = (db, fileName) =>
		{
			File.WriteAllLines(fileName, ((Database)Target(db)).Entities.Select(e => e.GetType().Name + " " + e.ObjectId + " layer " + e.Layer));
			return 0;
		};

		internal static void Start() => acadRegister(command, queueExpr, translate, next, last, saveAs);

		// Hands a managed object across to the native side, and back
		internal static IntPtr Handle(object obj) => GCHandle.ToIntPtr(GCHandle.Alloc(obj));
		private static object Target(IntPtr handle) => GCHandle.FromIntPtr(handle).Target;

		private static Matrix3d System(IntPtr rb) => Convert.ToInt32(((ResultBuffer)Target(rb)).AsArray()[0].Value) == 1 ? Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem : Matrix3d.Identity;
	}
}
