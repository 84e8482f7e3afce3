/*
 * Shared shortcuts for the test classes: points, lines in model space and captured console text.
 * It also sets a UCS or paper space for a while, and finally blocks undo the setting even when an
 * assertion throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DNA.Tests
{
	static class Helpers
	{
		// Moved to (10, 0, 0) and turned a quarter about Z: its X axis is the WCS Y axis
		public static readonly Matrix3d MovedAndTurnedUcs = Matrix3d.Displacement(new Vector3d(10, 0, 0)) * Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, Point3d.Origin);

		public static Point3d P(double x, double y, double z = 0) => new Point3d(x, y, z);

		public static ObjectId AddLine(double x1, double y1, double x2, double y2) => new Line(P(x1, y1), P(x2, y2)).AddToModelSpace();

		public static Line GetLine(ObjectId id) => (Line)Tools.GetEntity(id);

		// What the action writes to the command line
		public static string CommandLine(Action action)
		{
			TextWriter before = Console.Out;
			StringWriter text = new StringWriter();
			Console.SetOut(text);
			try
			{
				action();
			}
			finally
			{
				// Restored even on failure, so later output is not swallowed.
				Console.SetOut(before);
			}
			return text.ToString();
		}

		public static void WithUcs(Matrix3d ucs, Action action)
		{
			Tools.Editor.CurrentUserCoordinateSystem = ucs;
			try
			{
				action();
			}
			finally
			{
				// Resets to identity, not to the previous UCS, so nested calls end with the WCS.
				Tools.Editor.CurrentUserCoordinateSystem = Matrix3d.Identity;
			}
		}

		public static void InPaperSpace(Action action)
		{
			// The editor uses the paper-space UCS only while TileMode is false.
			Tools.Database.TileMode = false;
			try
			{
				action();
			}
			finally
			{
				Tools.Database.TileMode = true;
			}
		}

		// The model space entities that the action adds
		public static List<Entity> Added(Action action)
		{
			// Ids are taken before the action runs, and only model space is compared, so
			// paper-space additions are not reported.
			HashSet<ObjectId> before = new HashSet<ObjectId>(Tools.GetAllObjectsInModelSpace(Tools.Database).Select(o => o.ObjectId));
			action();
			return Tools.GetAllObjectsInModelSpace(Tools.Database).Where(o => !before.Contains(o.ObjectId)).Cast<Entity>().ToList();
		}
	}
}
