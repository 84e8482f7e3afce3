// Stand-in for AutoCAD's API (Autodesk.AutoCAD.EditorInput): the command line and the user's coordinate system.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
	public class Editor
	{
		private readonly Database db;

		internal Editor(Database db)
		{
			this.db = db;
		}

		// The command line is standard output
		public void WriteMessage(string message) => Console.Write(message);

		// The viewport the user works in; Null is paper space itself
		public ObjectId CurrentViewportObjectId { get; set; }

		// The UCS of the space the user works in, kept by the database
		private int Space => !db.TileMode && CurrentViewportObjectId == db.PaperSpaceVportId ? 1 : 0;
		public Matrix3d CurrentUserCoordinateSystem
		{
			get => db.Ucs[Space];
			set => db.Ucs[Space] = value;
		}
	}

	public class SelectionSet : List<SelectedObject>
	{
		public static SelectionSet FromObjectIds(ObjectId[] ids)
		{
			SelectionSet ss = new SelectionSet();
			ss.AddRange(ids.Select(id => new SelectedObject(id)));
			return ss;
		}
	}

	public class SelectedObject
	{
		internal SelectedObject(ObjectId id)
		{
			ObjectId = id;
		}

		public ObjectId ObjectId { get; }
	}

	public enum LispDataType
	{
		Int16 = 5003,
	}
}
