/*
 * Runs the Tools helpers against one shared drawing database and the active document's editor.
 * Nothing here clears the database between tests, so assertions look only at ids a test makes
 * itself or at what Helpers.Added reports as new in model space. Command-line text is checked by
 * capturing Console output, which Editor.WriteMessage writes to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using static DNA.Tests.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace DNA.Tests
{
	// Calls that run through the drawing database and the active document
	public class DrawingTests
	{
		private static Database Db => Tools.Database;

		[Fact]
		public void MessagesReachTheCommandLine()
		{
			// WriteMessage passes its text unchanged, while WriteMessageWithReturn adds the
			// newline after "two".
			Assert.Equal("one\ntwo\n", CommandLine(() =>
			{
				Tools.WriteMessage("one\n");
				Tools.WriteMessageWithReturn("two");
			}));
		}

		[Fact]
		public void TextAndGraphicsScreen()
		{
			Tools.Editor.TextScr();
			Tools.Editor.GraphScr();
		}

		[Fact]
		public void BlockAttributes()
		{
			// The tag "Name", the key "NAME" and the lookup "name" differ in case, so matching
			// must ignore case for "Pump" to come back.
			Tools.DefineNewBlockRec("TAGGED").AppendEntity(new AttributeDefinition { Tag = "Name", TextString = "none", Position = P(1, 2) });
			ObjectId named = Tools.InsertBlockReference("0", "TAGGED", P(10, 20), new Scale3d(1, 1, 1), 0, new Hashtable { { "NAME", "Pump" } });
			Assert.Equal("Pump", Tools.GetAttributeValueInBlock(named, "name"));
			ObjectId attId = ((BlockReference)Tools.GetEntity(named)).AttributeCollection.Cast<ObjectId>().Single();
			// With scale 1 and no rotation: (10, 20) + (1, 2) = (11, 22).
			Assert.Equal(P(11, 22), ((AttributeReference)Tools.GetEntity(attId)).Position);
			// Scaled twice and turned a quarter: the attribute's place turns and scales with the block
			ObjectId turned = Tools.InsertBlockReference("0", "TAGGED", P(10, 20), new Scale3d(2, 2, 2), Math.PI / 2);
			// (1, 2) scaled by 2 is (2, 4), turned a quarter is (-4, 2), and plus (10, 20) gives
			// (6, 22).
			attId = ((BlockReference)Tools.GetEntity(turned)).AttributeCollection.Cast<ObjectId>().Single();
			Assert.Equal(P(6, 22), ((AttributeReference)Tools.GetEntity(attId)).Position);

			ObjectId plain = Tools.InsertBlockReference("0", "TAGGED", P(0, 0), new Scale3d(1, 1, 1), 0);
			Assert.Equal("none", Tools.GetAttributeValueInBlock(plain, "NAME"));
			// Updating after insertion must replace the definition's default, "none".
			Tools.UpdateAttributesInBlock(plain, new Hashtable { { "NAME", "Valve" } });
			Assert.Equal("Valve", Tools.GetAttributeValueInBlock(plain, "NAME"));

			// An unknown block name yields ObjectId.Null rather than an exception.
			Assert.True(Tools.InsertBlockReference("0", "NO_SUCH_BLOCK", P(0, 0), new Scale3d(1, 1, 1), 0).IsNull);
		}

		[Fact]
		public void BlockDefinitions()
		{
			BlockTableRecord rec = Tools.DefineNewBlockRec("PARTS");
			ObjectId first = rec.AppendEntity(new Line(P(0, 0), P(1, 0)));
			Assert.Equal(new[] { first }, Tools.CollectBlockEnts(rec));
			// Defined again: the same record, emptied
			Assert.Same(rec, Tools.DefineNewBlockRec("parts"));
			// The old line is erased, not merely detached, so its id still opens an object.
			Assert.Empty(Tools.CollectBlockEnts(rec));
			Assert.True(Tools.GetEntity(first).IsErased);

			// Each call makes a new anonymous record with a distinct name, which the block table
			// lookup then finds.
			BlockTableRecord a = Tools.DefineNewAnonymousBlockRec(), b = Tools.DefineNewAnonymousBlockRec();
			Assert.StartsWith("*U", a.Name);
			Assert.NotEqual(a.Name, b.Name);
			Assert.True(Tools.SymbolTableRecExists(typeof(BlockTableRecord), b.Name, Db));
		}

		[Fact]
		public void SelectionSetTransformedCopies()
		{
			ObjectId a = AddLine(0, 0, 1, 0), b = AddLine(0, 1, 1, 1);
			// TransformBy adds moved copies: by (0, 5, 0), the starts (0, 0) and (0, 1) become (0,
			// 5) and (0, 6), while the originals stay put.
			List<Entity> copies = Added(() => SelectionSet.FromObjectIds(new[] { a, b }).TransformBy(Matrix3d.Displacement(new Vector3d(0, 5, 0))));
			Assert.Equal(new[] { P(0, 5), P(0, 6) }, copies.Cast<Line>().Select(l => l.StartPoint));
			Assert.Equal(P(0, 0), GetLine(a).StartPoint);
			Assert.Empty(Added(() => SelectionSet.FromObjectIds(new ObjectId[0]).TransformBy(Matrix3d.Identity)));
		}

		[Fact]
		public void MoveRotateScaleMirrorCopyErase()
		{
			ObjectId id = AddLine(0, 0, 1, 0);
			// The line (0, 0)-(1, 0) moved by (1, 1) becomes (1, 1)-(2, 1).
			id.Move(P(0, 0), P(1, 1));
			Line line = GetLine(id);
			// The angle is in degrees: 90 turns the end (2, 1) about (1, 1) to (1, 2), and scaling
			// by 2 about that base gives (1, 3) and leaves the start where it is.
			line.Rotate(P(1, 1), 90);
			line.Scale(P(1, 1), 2);
			Assert.Equal(P(1, 1), line.StartPoint);
			Assert.Equal(P(1, 3), line.EndPoint);

			// Across the Y axis the end (1, 3) goes to (-1, 3) on a new entity, and false keeps
			// the source.
			Assert.Equal(P(-1, 3), GetLine(id.Mirror(P(0, 0), P(0, 1), false)).EndPoint);
			Assert.False(line.IsErased);
			ObjectId copy = line.Copy();
			Assert.NotEqual(id, copy);
			Assert.Equal(P(1, 3), GetLine(copy).EndPoint);
			// Across the X axis the end goes to (1, -3), and true erases the source.
			Assert.Equal(P(1, -3), GetLine(line.Mirror(P(0, 0), P(1, 0), true)).EndPoint);
			Assert.True(line.IsErased);
			copy.Erase();
			Assert.True(GetLine(copy).IsErased);
		}

		[Fact]
		public void OffsetLine()
		{
			// Single requires exactly one resulting id, and a distance of 2 puts the offset on the
			// +Y side of (0, 0)-(10, 0).
			Line offset = GetLine(AddLine(0, 0, 10, 0).Offset(2).Single());
			Assert.Equal(P(0, 2), offset.StartPoint);
			Assert.Equal(P(10, 2), offset.EndPoint);
		}

		[Fact]
		public void RectangularAndPolarArrays()
		{
			ObjectId id = new DBPoint(P(1, 1)).AddToModelSpace();
			// Two rows 10 apart in Y and three columns 5 apart in X: from (1, 1), X runs 1, 6, 11
			// and Y runs 1, 11, listed row by row.
			List<Entity> grid = Added(() => id.ArrayRectangular(2, 3, 10, 5));
			Assert.Equal(new[] { P(1, 1), P(6, 1), P(11, 1), P(1, 11), P(6, 11), P(11, 11) }, grid.Cast<DBPoint>().Select(p => p.Position));
			// The copy at the first place stands in for the original
			Assert.True(Tools.GetEntity(id).IsErased);

			DBPoint point = new DBPoint(P(1, 0));
			point.AddToModelSpace();
			// Four items over a full turn are 90 degrees apart. The original at (1, 0) counts as
			// one of them, so three copies are added and the original is kept.
			List<Entity> ring = Added(() => point.ArrayPolar(Point3d.Origin, 4, 2 * Math.PI));
			Assert.Equal(new[] { P(0, 1), P(-1, 0), P(0, -1) }, ring.Cast<DBPoint>().Select(p => p.Position));
			Assert.False(point.IsErased);
		}

		[Fact]
		public void AddToSpaces()
		{
			// AddToCurrentSpace follows TileMode, so inside InPaperSpace the owner is paper space.
			Assert.Equal(Db.ModelSpaceId(), Tools.GetEntity(new Line().AddToModelSpace()).OwnerId);
			Assert.Equal(Db.PaperSpaceId(), Tools.GetEntity(new Line().AddToPaperSpace()).OwnerId);
			InPaperSpace(() => Assert.Equal(Db.PaperSpaceId(), Tools.GetEntity(new Line().AddToCurrentSpace()).OwnerId));
			// Ids come back in argument order, and the entities go to model space.
			ObjectIdCollection ids = Tools.AddEntities(new Line(), new DBPoint(P(0, 0)));
			Assert.IsType<DBPoint>(Tools.GetEntity(ids[1]));
			Assert.Equal(Db.ModelSpaceId(), Tools.GetEntity(ids[1]).OwnerId);
		}

		[Fact]
		public void OpenObjects()
		{
			ObjectId model = AddLine(0, 0, 1, 1), paper = new DBPoint(P(2, 2)).AddToPaperSpace();
			Assert.IsType<Line>(Tools.GetEntity(model));
			// Opening an id twice gives the same instance, so edits through one reference show in
			// the other.
			Assert.Same(Tools.GetEntity(paper), Tools.GetDBObject(paper));
			Assert.Equal(new[] { model, paper }, Tools.GetDBObjectCollection(new[] { model, paper }).Select(o => o.ObjectId));
			Assert.Contains(Tools.GetAllObjectsInModelSpace(Db), o => o.ObjectId == model);
			Assert.DoesNotContain(Tools.GetAllObjectsInModelSpace(Db), o => o.ObjectId == paper);
			Assert.Contains(Tools.GetAllObjectsInPaperSpace(Db), o => o.ObjectId == paper);
		}

		[Fact]
		public void XData()
		{
			ObjectId id = AddLine(0, 0, 1, 0);
			// The 1001 group names the application, and setting it must register that name in the
			// RegApp table.
			id.SetXData("DNA_TEST", new ResultBuffer(new TypedValue(1001, "DNA_TEST"), new TypedValue(1000, "hello")));
			Assert.True(Tools.SymbolTableRecExists(typeof(RegAppTableRecord), "DNA_TEST"));
			// Item 0 is the application name, so the data value is item 1.
			Assert.Equal(new TypedValue(1000, "hello"), id.GetXData("DNA_TEST").AsArray()[1]);
			// An application with no data on the entity gives null, not an empty buffer.
			Assert.Null(id.GetXData("OTHER_APP"));
		}

		[Fact]
		public void XRecord()
		{
			ObjectId id = AddLine(0, 0, 1, 0);
			id.SetXRecord("KEY", new ResultBuffer(new TypedValue(1, "first")));
			// A second write to a key reports on the command line and keeps the first value.
			Assert.Contains("already has XRecord", CommandLine(() => id.SetXRecord("KEY", new ResultBuffer(new TypedValue(1, "second")))));
			Assert.Equal(new[] { new TypedValue(1, "first") }, id.GetXRecord("KEY").AsArray());
			// A missing key, or an entity with no XRecords, gives an empty buffer rather than
			// null.
			Assert.Empty(id.GetXRecord("MISSING").AsArray());
			Assert.Empty(AddLine(0, 0, 1, 0).GetXRecord("KEY").AsArray());
		}

		[Fact]
		public void AngleFromUcsXAxisAndIntersectionOfLineIds()
		{
			WithUcs(MovedAndTurnedUcs, () =>
			{
				// Here the UCS X axis is the WCS Y axis, so a segment along WCS Y measures 0.
				Assert.Equal(0, Tools.AngleFromXAxis(P(1, 1), P(1, 3)), 9);
				// Along WCS X is along UCS -Y, which gives 3π/2 rather than a negative angle.
				Assert.Equal(3 * Math.PI / 2, Tools.AngleFromXAxis(P(0, 0), P(1, 0)), 9);
			});
			// The point (2, 0) lies past the first line's end, so the lines are taken as
			// unbounded.
			Assert.Equal(P(2, 0), Tools.GetIntersectPoint(AddLine(0, 0, 1, 0), AddLine(2, -1, 2, 1)));
		}

		[Fact]
		public void PointEntityAndPdmode()
		{
			Application.SetSystemVariable("PDMODE", 0);
			// With PDMODE at 0, the call sets it to 99, and the argument 3 becomes the point's
			// colour index.
			DBPoint point = (DBPoint)Tools.GetEntity(P(1, 2).MakePointEnt(3));
			Assert.Equal((short)99, Application.GetSystemVariable("PDMODE"));
			Assert.Equal(3, point.ColorIndex);
			Assert.Equal(P(1, 2), point.Position);
			Application.SetSystemVariable("PDMODE", 3);
			// A nonzero PDMODE is left as it was.
			P(0, 0).MakePointEnt(1);
			Assert.Equal((short)3, Application.GetSystemVariable("PDMODE"));
		}

		[Fact]
		public void PaperSpaceFollowsTilemode()
		{
			Assert.False(Db.IsPaperSpace());
			InPaperSpace(() => Assert.True(Db.IsPaperSpace()));
		}

		[Fact]
		public void UcsMatricesAndConversions()
		{
			WithUcs(MovedAndTurnedUcs, () =>
			{
				CoordinateSystem3d ucs = Db.GetUcsMatrix().CoordinateSystem3d;
				// The origin (10, 0) and the WCS Y axis come straight from MovedAndTurnedUcs.
				Assert.Equal(P(10, 0), ucs.Origin);
				Assert.Equal(Vector3d.YAxis, ucs.Xaxis);
				Assert.Equal(Vector3d.ZAxis, Db.GetUcsZAxis());
				Assert.Equal(0, Vector3d.YAxis.AngleOnPlane(Db.GetUcsPlane()), 9);
				// The UCS moved on by (1, 2, 0), taken to the WCS
				Assert.Equal(P(1, 0), P(11, 3).TransformBy(P(1, 2).GetUcsToWcsOriginMatrix(Db)));

				// UCS (1, 0) turned a quarter is (0, 1), and adding the origin (10, 0) gives (10,
				// 1).
				Assert.Equal(P(10, 1), P(1, 0).UcsToWcs());
				Assert.Equal(P(1, 0), P(10, 1).WcsToUcs());
				// Vectors take only the rotation, with no origin added.
				Assert.Equal(Vector3d.YAxis, Vector3d.XAxis.UcsToWcs());
				Assert.Equal(Vector3d.XAxis, Vector3d.YAxis.WcsToUcs());
				ObjectId id = AddLine(0, 0, 1, 0);
				// Rewrites the stored entity in place, reading its end (1, 0) as UCS.
				id.UcsToWcs();
				Assert.Equal(P(10, 1), GetLine(id).EndPoint);
				new ObjectIdCollection(new[] { id }).WcsToUcs();
				Assert.Equal(P(1, 0), GetLine(id).EndPoint);
			});
			// Paper space has a UCS of its own
			InPaperSpace(() => WithUcs(Matrix3d.Displacement(new Vector3d(0, 7, 0)), () =>
			{
				// The editor keeps one UCS for each space, chosen by TileMode and the current
				// viewport, so the (0, 7) shift shows here while Ucsorg still reads the origin.
				Assert.Equal(P(0, 7), Db.GetUcsMatrix().CoordinateSystem3d.Origin);
				Assert.Equal(Point3d.Origin, Db.Ucsorg);
			}));
		}

		[Fact]
		public void SymbolTables()
		{
			Type[] types = { typeof(BlockTableRecord), typeof(DimStyleTableRecord), typeof(LayerTableRecord), typeof(LinetypeTableRecord), typeof(TextStyleTableRecord),
				typeof(RegAppTableRecord), typeof(UcsTableRecord), typeof(ViewTableRecord), typeof(ViewportTableRecord), typeof(Line) };
			// A type that is not a symbol table record, such as Line, gives ObjectId.Null.
			Assert.Equal(new[] { Db.BlockTableId, Db.DimStyleTableId, Db.LayerTableId, Db.LinetypeTableId, Db.TextStyleTableId,
				Db.RegAppTableId, Db.UcsTableId, Db.ViewTableId, Db.ViewportTableId, ObjectId.Null }, types.Select(t => Tools.GetSymbolTableId(t, Db)));

			Assert.Equal(Db.LayerZeroId(), Tools.GetSymbolTableRecId(typeof(LayerTableRecord), "0", Db));
			Assert.True(Tools.GetSymbolTableRecId(typeof(LayerTableRecord), "Locked", Db).IsNull);
			LayerTableRecord locked = new LayerTableRecord { Name = "Locked", IsLocked = true };
			Db.AddNewSymbolRec(locked);
			// The layer was added as "Locked" and is found as "LOCKED", so lookups ignore case.
			Assert.True(Tools.SymbolTableRecExists(typeof(LayerTableRecord), "LOCKED", Db));
			Assert.False(Tools.SymbolTableRecExists(typeof(LayerTableRecord), "Unlocked"));
			Assert.Equal("Locked", Tools.SymbolIdToName(locked.ObjectId));
			// The check works from the entity's layer name alone, since neither line is in the
			// database.
			Assert.True(Tools.IsOnLockedLayer(new Line { Layer = "Locked" }));
			Assert.False(Tools.IsOnLockedLayer(new Line()));
		}

		[Fact]
		public void LinetypeLoadedOrContinuous()
		{
			ObjectId dashed = Tools.GetOrLoadLinetypeId("DASHED", Db);
			Assert.Equal("DASHED", Tools.SymbolIdToName(dashed));
			// The name in another case must return the same id, not load a second time.
			Assert.Equal(dashed, Tools.GetOrLoadLinetypeId("Dashed", Db));
			ObjectId fallback = ObjectId.Null;
			// An unknown name is reported and falls back to Continuous instead of returning Null.
			Assert.Contains("Could not load linetype \"NO_SUCH\"", CommandLine(() => fallback = Tools.GetOrLoadLinetypeId("NO_SUCH", Db)));
			Assert.Equal(Db.LinetypeContinuousId(), fallback);
		}

		[Fact]
		public void WblockCloneIntoAnotherDatabase()
		{
			Database other = new Database(true, true);
			Line line = new Line(P(1, 2), P(3, 4));
			line.AddToModelSpace();
			// The clone keeps the line's geometry and belongs to the other database.
			Db.WblockCloneObjects(new DBObject[] { line }, other.ModelSpaceId(), DuplicateRecordCloning.Ignore);
			Line clone = (Line)Tools.GetAllObjectsInModelSpace(other).Single();
			Assert.Equal(P(3, 4), clone.EndPoint);
			Assert.Same(other, clone.Database);
		}

		[Fact]
		public void StandardIds()
		{
			ObjectId[] ids = { Db.ModelSpaceId(), Db.PaperSpaceId(), Db.LayerZeroId(), Db.LinetypeByBlockId(), Db.LinetypeByLayerId(), Db.LinetypeContinuousId(), Db.RegAppAcadId(), Db.TextStyleStandardId() };
			Assert.Equal(new[] { "*Model_Space", "*Paper_Space", "0", "ByBlock", "ByLayer", "Continuous", "ACAD", "Standard" }, ids.Select(Tools.SymbolIdToName));
			// A new drawing has no Defpoints layer yet
			Assert.True(Db.LayerDefpointsId().IsNull);
		}

		[Fact]
		public void LineWeightPixelsAndLayerRegen()
		{
			// Only the order of the two pixel widths is asserted, and RegenLayers is only checked
			// not to throw.
			Assert.True(Tools.Editor.LineWeightToPixel(LineWeight.LineWeight211) > Tools.Editor.LineWeightToPixel(LineWeight.LineWeight025));
			Tools.Editor.RegenLayers(new[] { Db.LayerZeroId() });
		}
	}
}
