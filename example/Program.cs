/*
 * Runs the DNA helper calls in order on the active document's database. It draws two crossing
 * lines and prints their intersection, then defines and inserts a block with one NAME attribute
 * and reads that attribute back. Next it moves and rotates the second line and prints its ends.
 * Last it prints the entity walk, zooms to extents, saves, and prints the file that was written.
 */
using System;
using System.Collections;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DNA.Example
{
	// DNA Tools end to end; the host's part is only to start its active document
	public static class Program
	{
		public static void Main()
		{
			Database db = Application.DocumentManager.MdiActiveDocument.Database;

			// The two lines are the diagonals of the square from (0,0) to (4,4), so they cross at
			// (2,2,0).
			ObjectId first = new Line(new Point3d(0, 0, 0), new Point3d(4, 4, 0)).AddToModelSpace();
			ObjectId second = new Line(new Point3d(0, 4, 0), new Point3d(4, 0, 0)).AddToModelSpace();
			Console.WriteLine("Intersection of the two lines: " + Tools.GetIntersectPoint(first, second));

			// The block needs its attribute definition before the insertion below names "TAG".
			Tools.DefineNewBlockRec("TAG").AppendEntity(new AttributeDefinition { Tag = "NAME", TextString = "?", Position = new Point3d(0, 1, 0) });
			ObjectId block = Tools.InsertBlockReference("0", "TAG", new Point3d(10, 0, 0), new Scale3d(1, 1, 1), 0, new Hashtable { { "NAME", "Pump 1" } });
			Console.WriteLine("Attribute NAME of the inserted block: " + Tools.GetAttributeValueInBlock(block, "NAME"));

			second.Move(new Point3d(0, 4, 0), new Point3d(0, 0, 0));
			second.Rotate(new Point3d(0, 0, 0), 90);
			Line line = (Line)Tools.GetEntity(second);
			Console.WriteLine("Second line moved and rotated: " + line.StartPoint + " to " + line.EndPoint);

			Console.WriteLine("EntFirst " + db.EntFirst() + ", EntNext " + db.EntNext(db.EntFirst()) + ", EntLast " + db.EntLast());
			Tools.ZoomExtents();
			string file = Path.Combine(Path.GetTempPath(), "dna-example.dwg");
			db.SaveAsR14(file);
			Console.Write("SaveAsR14 wrote " + file + ":\n" + File.ReadAllText(file));
		}
	}
}
