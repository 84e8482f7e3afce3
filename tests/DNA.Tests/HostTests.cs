/*
 * Exercises Tools calls that travel through the host's native exports into the callbacks that Host
 * registers. These cover commands and queued expressions printed to the console, coordinate
 * translation, saving and walking the entities. Results are read from captured console text,
 * returned values or the written file.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using static DNA.Tests.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using CoordinateSystem = DNA.Tools.CoordinateSystem;

namespace DNA.Tests
{
	// Calls that reach the host's binaries, through the native stand-in
	public class HostTests
	{
		private static Database Db => Tools.Database;

		[Fact]
		public void RunCommandWithTypedArguments()
		{
			ObjectId id = AddLine(0, 0, 1, 0);
			Application.SetSystemVariable("CMDECHO", 0);
			// Each argument is printed invariantly: the id, 1.5, 2, 3, a 3D point as (1,2,3) and a
			// 2D one as (4,5).
			Assert.Equal("Command: _MOVE " + id + " 1.5 2 3 (1,2,3) (4,5)\n", CommandLine(() => Tools.RunCommand(true, "_MOVE", id, 1.5, 2, (short)3, P(1, 2, 3), new Point2d(4, 5))));
			// CMDECHO still reads the 0 that was set before the call.
			Assert.Equal((short)0, Application.GetSystemVariable("CMDECHO"));
			// A float argument is refused with an exception.
			Assert.Throws<InvalidOperationException>(() => Tools.RunCommand(false, "_MOVE", 1.5f));
			// With no command name, nothing is printed.
			Assert.Equal("", CommandLine(() => Tools.RunCommand(false)));
			// Nothing is sent from the application's context
			Application.DocumentManager.IsApplicationContext = true;
			Assert.Equal("", CommandLine(() => Tools.ZoomAll()));
			Application.DocumentManager.IsApplicationContext = false;
		}

		[Fact]
		public void QueuedExpressionArrivesIntact()
		{
			// The host starts with its document; 16 characters leave no padding after the bytes, where a NUL could hide
			Assert.NotNull(Tools.Document);
			Assert.Equal("(princ \"queued\")\n", CommandLine(() => Tools.Queueexpr("(princ \"queued\")")));
		}

		[Fact]
		public void ZoomOptions()
		{
			string lines = CommandLine(() =>
			{
				Tools.ZoomExtents();
				Tools.ZoomCenter(P(1, 2), 3);
				Tools.ZoomWindow(P(0, 0), P(5, 5));
				Tools.ZoomAll();
				Tools.ZoomPrevious();
			});
			// Each option sends ._ZOOM with its letter, and the center point prints with all three
			// coordinates.
			Assert.Equal("Command: ._ZOOM _E\nCommand: ._ZOOM _C (1,2,0) 3\nCommand: ._ZOOM _W (0,0,0) (5,5,0)\nCommand: ._ZOOM _A\nCommand: ._ZOOM _P\n", lines);
		}

		[Fact]
		public void RedrawEntityAndViewport()
		{
			ObjectId id = AddLine(0, 0, 1, 0);
			// Every RedrawMode value is passed, and only the absence of exceptions is checked.
			foreach (Tools.RedrawMode mode in Enum.GetValues(typeof(Tools.RedrawMode)))
			{
				Tools.Editor.ReDraw(id, mode);
			}
			Tools.Editor.ReDraw();
		}

		[Fact]
		public void SaveAsR14ListsEntities()
		{
			ObjectId id = AddLine(0, 0, 1, 0);
			string file = Path.Combine(Path.GetTempPath(), "dna-tests-r14.dwg");
			Db.SaveAsR14(file);
			// The save callback writes one line per entity: the type name, the id, and "layer"
			// followed by the layer name.
			Assert.Contains("Line " + id + " layer 0", File.ReadAllLines(file));
		}

		[Fact]
		public void TranslateBetweenWcsAndUcs()
		{
			WithUcs(MovedAndTurnedUcs, () =>
			{
				// With the same UCS as in DrawingTests, WCS (10, 1) is UCS (1, 0).
				Assert.Equal(P(1, 0), P(10, 1).TranslateCoordinates(CoordinateSystem.WCS, CoordinateSystem.UCS));
				Assert.Equal(P(10, 1), P(1, 0).TranslateCoordinates(CoordinateSystem.UCS, CoordinateSystem.WCS));
				// A displacement ignores the origin
				Assert.Equal(Vector3d.XAxis, Vector3d.YAxis.TranslateCoordinates(CoordinateSystem.WCS, CoordinateSystem.UCS));
				Assert.Equal(Vector3d.YAxis, Vector3d.XAxis.TranslateCoordinates(CoordinateSystem.UCS, CoordinateSystem.WCS));
			});
		}

		[Fact]
		public void SetFocusToMainWindow()
		{
			Application.MainWindow.SetFocusToWindow();
		}

		[Fact]
		public void WalkEntitiesInOrderAdded()
		{
			// Earlier tests' entities are erased so that the walk starts and ends with the two
			// made here.
			foreach (ObjectId old in Tools.GetAllObjectsInModelSpace(Db).Concat(Tools.GetAllObjectsInPaperSpace(Db)).Select(o => o.ObjectId))
			{
				old.Erase();
			}
			ObjectId first = AddLine(0, 0, 1, 0), second = new DBPoint(P(0, 0)).AddToPaperSpace();
			Assert.Equal(first, Db.EntFirst());
			// The walk spans both spaces, so the paper space point follows the model space line.
			Assert.Equal(second, Db.EntNext(first));
			Assert.Equal(second, Db.EntLast());
			// Past the last entity, the walk gives Null.
			Assert.True(Db.EntNext(second).IsNull);
		}
	}
}
