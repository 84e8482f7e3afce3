// Stand-in for AutoCAD's API (Autodesk.AutoCAD.DatabaseServices): an in-memory drawing database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
	#region Ids, values and collections

	public struct ObjectId
	{
		// One more than the object's index in Database.Objects; zero for Null
		internal readonly IntPtr Ptr;
		public static readonly ObjectId Null = new ObjectId();

		internal ObjectId(int number)
		{
			Ptr = (IntPtr)number;
		}

		public bool IsNull => Ptr == IntPtr.Zero;
		internal DBObject Object => IsNull ? null : Database.Objects[(int)Ptr - 1];
		public Database Database => IsNull ? null : Object.Database;

		public static bool operator ==(ObjectId a, ObjectId b) => a.Ptr == b.Ptr;
		public static bool operator !=(ObjectId a, ObjectId b) => a.Ptr != b.Ptr;
		public override bool Equals(object o) => o is ObjectId id && id == this;
		public override int GetHashCode() => Ptr.GetHashCode();
		public override string ToString() => "(" + Ptr + ")";
	}

	public class ObjectIdCollection : List<ObjectId>
	{
		public ObjectIdCollection()
		{
		}

		public ObjectIdCollection(ObjectId[] ids) : base(ids)
		{
		}
	}

	public class DBObjectCollection : List<DBObject>
	{
	}

	public class IdMapping
	{
	}

	public enum DuplicateRecordCloning
	{
		Ignore = 1,
	}

	public enum OpenMode
	{
		ForRead = 0,
		ForWrite = 1,
	}

	// Hundredths of a millimetre
	public enum LineWeight
	{
		LineWeight025 = 25,
		LineWeight211 = 211,
	}

	public struct TypedValue
	{
		public readonly short TypeCode;
		public readonly object Value;

		public TypedValue(int typeCode, object value)
		{
			TypeCode = (short)typeCode;
			Value = value;
		}
	}

	public class ResultBuffer : IDisposable
	{
		private readonly List<TypedValue> values;

		public ResultBuffer(params TypedValue[] values)
		{
			this.values = values.ToList();
		}

		public void Add(TypedValue value) => values.Add(value);
		public TypedValue[] AsArray() => values.ToArray();
		// A handle by which the native host finds this buffer
		public IntPtr UnmanagedObject => Host.Handle(this);
		public void Dispose()
		{
		}
	}

	#endregion

	#region Database and transactions

	public class Database
	{
		// Every object of every database; an ObjectId points into it
		internal static readonly List<DBObject> Objects = new List<DBObject>();

		// The UCS of model space [0] and of paper space [1], set through the editor
		internal readonly Matrix3d[] Ucs = { Matrix3d.Identity, Matrix3d.Identity };

		static Database()
		{
			Host.Start();
		}

		// The stand-in reads no drawing files: every database starts as a new drawing
		public Database(bool buildDefaultDrawing, bool noDocument)
		{
			BlockTableId = Add(new BlockTable(), ObjectId.Null);
			LayerTableId = Add(new SymbolTable(), ObjectId.Null);
			LinetypeTableId = Add(new SymbolTable(), ObjectId.Null);
			TextStyleTableId = Add(new SymbolTable(), ObjectId.Null);
			RegAppTableId = Add(new RegAppTable(), ObjectId.Null);
			DimStyleTableId = Add(new SymbolTable(), ObjectId.Null);
			UcsTableId = Add(new SymbolTable(), ObjectId.Null);
			ViewTableId = Add(new SymbolTable(), ObjectId.Null);
			ViewportTableId = Add(new SymbolTable(), ObjectId.Null);
			Table(BlockTableId).Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
			Table(BlockTableId).Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
			Table(LayerTableId).Add(new LayerTableRecord { Name = "0" });
			Table(LinetypeTableId).Add(new LinetypeTableRecord { Name = "ByBlock" });
			Table(LinetypeTableId).Add(new LinetypeTableRecord { Name = "ByLayer" });
			Table(LinetypeTableId).Add(new LinetypeTableRecord { Name = "Continuous" });
			Table(RegAppTableId).Add(new RegAppTableRecord { Name = "ACAD" });
			Table(TextStyleTableId).Add(new TextStyleTableRecord { Name = "Standard" });
		}

		public ObjectId BlockTableId { get; }
		public ObjectId LayerTableId { get; }
		public ObjectId LinetypeTableId { get; }
		public ObjectId TextStyleTableId { get; }
		public ObjectId RegAppTableId { get; }
		public ObjectId DimStyleTableId { get; }
		public ObjectId UcsTableId { get; }
		public ObjectId ViewTableId { get; }
		public ObjectId ViewportTableId { get; }
		public TransactionManager TransactionManager { get; } = new TransactionManager();
		public bool TileMode { get; set; } = true;
		// Null: the stand-in has no layout viewports
		public ObjectId PaperSpaceVportId { get; }
		public ObjectId CurrentSpaceId => Table(BlockTableId)[TileMode ? BlockTableRecord.ModelSpace : BlockTableRecord.PaperSpace];
		public ObjectId ContinuousLinetype => SymbolUtilityServices.GetLinetypeContinuousId(this);
		public IntPtr UnmanagedObject => Host.Handle(this);
		public Point3d Ucsorg => Ucs[0].CoordinateSystem3d.Origin;
		public Vector3d Ucsxdir => Ucs[0].CoordinateSystem3d.Xaxis;
		public Vector3d Ucsydir => Ucs[0].CoordinateSystem3d.Yaxis;
		public Point3d Pucsorg => Ucs[1].CoordinateSystem3d.Origin;
		public Vector3d Pucsxdir => Ucs[1].CoordinateSystem3d.Xaxis;
		public Vector3d Pucsydir => Ucs[1].CoordinateSystem3d.Yaxis;

		// Live entities of model and paper space, in the order they were added
		internal IEnumerable<Entity> Entities => Objects.OfType<Entity>().Where(e => e.Database == this && !e.IsErased && e.OwnerId.Object is BlockTableRecord owner && owner.IsLayout);

		internal static SymbolTable Table(ObjectId tableId) => (SymbolTable)tableId.Object;

		internal ObjectId Add(DBObject obj, ObjectId ownerId)
		{
			Objects.Add(obj);
			obj.ObjectId = new ObjectId(Objects.Count);
			obj.Database = this;
			obj.OwnerId = ownerId;
			return obj.ObjectId;
		}

		// Adds the linetype when the .lin file beside the host defines it
		public void LoadLineTypeFile(string ltName, string fileName)
		{
			string path = Path.Combine(Path.GetDirectoryName(typeof(Database).Assembly.Location), fileName);
			if (File.Exists(path) && File.ReadLines(path).Any(line => line.StartsWith("*" + ltName + ",", StringComparison.OrdinalIgnoreCase)))
				Table(LinetypeTableId).Add(new LinetypeTableRecord { Name = ltName });
		}

		// Copies of the entities, appended to the owner block (of any database)
		public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
		{
			// The mapping is left empty, and cloning and deferTranslation are ignored; AutoCAD
			// records each source and clone id pair in the IdMapping.
			foreach (ObjectId entId in identifiers)
			{
				((BlockTableRecord)id.Object).AppendEntity((Entity)entId.Object.Clone());
			}
		}
	}

	public static class HostApplicationServices
	{
		public static Database WorkingDatabase { get; set; } = Application.DocumentManager.MdiActiveDocument.Database;
	}

	// Transactions hand out the objects themselves and keep nothing to undo
	public class Transaction : IDisposable
	{
		/// <summary>
		/// Both overloads return the object for any id, erased ones included, and ignore the mode;
		/// AutoCAD refuses an erased object unless openErased is true.
		/// </summary>
		public DBObject GetObject(ObjectId id, OpenMode mode) => id.Object;
		public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => id.Object;
		/// <summary>
		/// Does nothing, as objects join the database when they are appended; in AutoCAD this call
		/// ties the new object to the transaction, which closes it on commit.
		/// </summary>
		public void AddNewlyCreatedDBObject(DBObject obj, bool add)
		{
		}

		public void Commit()
		{
		}

		/// <summary>
		/// Disposing does nothing, so changes stay even without Commit; AutoCAD aborts an
		/// uncommitted transaction on Dispose and undoes its changes.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class TransactionManager
	{
		public Transaction StartTransaction() => new Transaction();
		public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => id.Object;
		public void AddNewlyCreatedDBObject(DBObject obj, bool add)
		{
		}
	}

	#endregion

	#region Objects

	public abstract class DBObject : IDisposable
	{
		// Each application's part, starting with its name (group code 1001)
		private Dictionary<string, TypedValue[]> xData = new Dictionary<string, TypedValue[]>(StringComparer.OrdinalIgnoreCase);

		public ObjectId ObjectId { get; internal set; }
		public ObjectId OwnerId { get; internal set; }
		public Database Database { get; internal set; }
		public bool IsErased { get; private set; }
		public ObjectId ExtensionDictionary { get; private set; }

		// The live objects that this one owns, in the order they were added
		internal IEnumerable<DBObject> Owned => Database.Objects.Where(o => o.OwnerId == ObjectId && !o.IsErased).ToList();

		public void Erase() => Erase(true);
		public void Erase(bool erasing) => IsErased = erasing;
		/// <summary>
		/// Open modes are not tracked, so an object opened ForRead can be changed; AutoCAD throws
		/// when an object not opened for write is modified.
		/// </summary>
		public void UpgradeOpen()
		{
		}

		public void DowngradeOpen()
		{
		}

		public void Dispose()
		{
		}

		// Replaces the parts of the applications that the buffer names
		public ResultBuffer XData
		{
			// The application name needs no record in the RegApp table here; AutoCAD rejects xdata
			// for an unregistered application.
			set
			{
				TypedValue[] all = value.AsArray();
				for (int i = 0; i < all.Length; i++)
				{
					if (all[i].TypeCode == 1001)
						xData[(string)all[i].Value] = all.Skip(i).TakeWhile((v, j) => j == 0 || v.TypeCode != 1001).ToArray();
				}
			}
		}

		public ResultBuffer GetXDataForApplication(string applicationName) => xData.TryGetValue(applicationName, out TypedValue[] part) ? new ResultBuffer(part) : null;

		public void CreateExtensionDictionary()
		{
			if (ExtensionDictionary.IsNull)
				ExtensionDictionary = Database.Add(new DBDictionary(), ObjectId);
		}

		// A copy outside any database
		public virtual object Clone()
		{
			DBObject copy = (DBObject)MemberwiseClone();
			copy.ObjectId = copy.OwnerId = copy.ExtensionDictionary = ObjectId.Null;
			copy.Database = null;
			copy.xData = new Dictionary<string, TypedValue[]>(xData, StringComparer.OrdinalIgnoreCase);
			return copy;
		}
	}

	public class DBDictionary : DBObject
	{
		private readonly Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

		public bool Contains(string searchKey) => entries.ContainsKey(searchKey);
		public ObjectId GetAt(string entryName) => entries[entryName];
		public ObjectId SetAt(string searchKey, DBObject newValue) => entries[searchKey] = Database.Add(newValue, ObjectId);
	}

	public class Xrecord : DBObject
	{
		public ResultBuffer Data { get; set; }
	}

	#endregion

	#region Symbol tables

	public class SymbolTable : DBObject, IEnumerable
	{
		private IEnumerable<SymbolTableRecord> Records => Owned.Cast<SymbolTableRecord>();

		public bool Has(string key) => !this[key].IsNull;
		/// <summary>
		/// A name not in the table gives ObjectId.Null in this stub, unlike AutoCAD, whose indexer
		/// throws for a missing key.
		/// </summary>
		public ObjectId this[string key] => Records.Where(r => string.Equals(r.Name, key, StringComparison.OrdinalIgnoreCase)).Select(r => r.ObjectId).FirstOrDefault();
		public IEnumerator GetEnumerator() => Records.Select(r => r.ObjectId).GetEnumerator();

		public ObjectId Add(SymbolTableRecord value)
		{
			// An anonymous name ("*U", "*D" ...) gets a number that no other object has
			if (value.Name.Length == 2 && value.Name[0] == '*')
				value.Name += Database.Objects.Count;
			// A name already in the table is added again as a second record; AutoCAD throws for a
			// duplicate record name.
			return Database.Add(value, ObjectId);
		}
	}

	public class BlockTable : SymbolTable
	{
	}

	public class RegAppTable : SymbolTable
	{
	}

	public abstract class SymbolTableRecord : DBObject
	{
		public string Name { get; set; }
	}

	public class BlockTableRecord : SymbolTableRecord, IEnumerable
	{
		public const string ModelSpace = "*Model_Space";
		public const string PaperSpace = "*Paper_Space";

		public bool IsLayout => Name == ModelSpace || Name == PaperSpace;
		/// <summary>
		/// An entity that is already in a database is added a second time under a new id; AutoCAD
		/// throws for an entity that is already database-resident.
		/// </summary>
		public ObjectId AppendEntity(Entity entity) => Database.Add(entity, ObjectId);
		public IEnumerator GetEnumerator() => Owned.Select(o => o.ObjectId).GetEnumerator();
	}

	public class LayerTableRecord : SymbolTableRecord
	{
		public bool IsLocked { get; set; }
	}

	public class LinetypeTableRecord : SymbolTableRecord
	{
	}

	public class TextStyleTableRecord : SymbolTableRecord
	{
	}

	public class RegAppTableRecord : SymbolTableRecord
	{
	}

	public class DimStyleTableRecord : SymbolTableRecord
	{
	}

	public class UcsTableRecord : SymbolTableRecord
	{
	}

	public class ViewTableRecord : SymbolTableRecord
	{
	}

	public class ViewportTableRecord : SymbolTableRecord
	{
	}

	public static class SymbolUtilityServices
	{
		public static ObjectId GetBlockModelSpaceId(Database db) => Database.Table(db.BlockTableId)[BlockTableRecord.ModelSpace];
		public static ObjectId GetBlockPaperSpaceId(Database db) => Database.Table(db.BlockTableId)[BlockTableRecord.PaperSpace];
		public static ObjectId GetLayerDefpointsId(Database db) => Database.Table(db.LayerTableId)["Defpoints"];
		public static ObjectId GetLayerZeroId(Database db) => Database.Table(db.LayerTableId)["0"];
		public static ObjectId GetLinetypeByBlockId(Database db) => Database.Table(db.LinetypeTableId)["ByBlock"];
		public static ObjectId GetLinetypeByLayerId(Database db) => Database.Table(db.LinetypeTableId)["ByLayer"];
		public static ObjectId GetLinetypeContinuousId(Database db) => Database.Table(db.LinetypeTableId)["Continuous"];
		public static ObjectId GetRegAppAcadId(Database db) => Database.Table(db.RegAppTableId)["ACAD"];
		public static ObjectId GetTextStyleStandardId(Database db) => Database.Table(db.TextStyleTableId)["Standard"];
	}

	#endregion

	#region Entities

	public abstract class Entity : DBObject
	{
		public string Layer { get; set; } = "0";
		public int ColorIndex { get; set; } = 256;
		// By name, in the entity's database or, outside one, the working database
		public ObjectId LayerId => Database.Table((Database ?? HostApplicationServices.WorkingDatabase).LayerTableId)[Layer];

		public abstract void TransformBy(Matrix3d transform);

		public Entity GetTransformedCopy(Matrix3d transform)
		{
			Entity copy = (Entity)Clone();
			copy.TransformBy(transform);
			return copy;
		}
	}

	public abstract class Curve : Entity
	{
		public abstract DBObjectCollection GetOffsetCurves(double offsetDist);
	}

	public class Line : Curve
	{
		public Point3d StartPoint { get; set; }
		public Point3d EndPoint { get; set; }

		public Line()
		{
		}

		public Line(Point3d pointer1, Point3d pointer2)
		{
			StartPoint = pointer1;
			EndPoint = pointer2;
		}

		public override void TransformBy(Matrix3d transform)
		{
			StartPoint = StartPoint.TransformBy(transform);
			EndPoint = EndPoint.TransformBy(transform);
		}

		// A positive distance offsets to the left of the line's direction, seen from +Z
		public override DBObjectCollection GetOffsetCurves(double offsetDist)
		{
			Vector3d side = Vector3d.ZAxis.CrossProduct(EndPoint - StartPoint).GetNormal();
			return new DBObjectCollection { GetTransformedCopy(Matrix3d.Displacement(side * offsetDist)) };
		}
	}

	public class DBPoint : Entity
	{
		public Point3d Position { get; set; }

		public DBPoint(Point3d position)
		{
			Position = position;
		}

		public override void TransformBy(Matrix3d transform) => Position = Position.TransformBy(transform);
	}

	public class DBText : Entity
	{
		public Point3d Position { get; set; }
		public string TextString { get; set; }

		public override void TransformBy(Matrix3d transform) => Position = Position.TransformBy(transform);
	}

	public class AttributeDefinition : DBText
	{
		public string Tag { get; set; }
	}

	public class AttributeReference : DBText
	{
		public string Tag { get; set; }

		// Takes the definition's tag, default text and layer, at its place in the block reference
		public void SetAttributeFromBlock(AttributeDefinition attributeDefinition, Matrix3d blockTransform)
		{
			Tag = attributeDefinition.Tag;
			TextString = attributeDefinition.TextString;
			Layer = attributeDefinition.Layer;
			Position = attributeDefinition.Position.TransformBy(blockTransform);
		}
	}

	public class BlockReference : Entity
	{
		public Point3d Position { get; set; }
		public ObjectId BlockTableRecord { get; }
		public double Rotation { get; set; }
		public Scale3d ScaleFactors { get; set; } = new Scale3d(1, 1, 1);
		public AttributeCollection AttributeCollection => new AttributeCollection(this);

		public BlockReference(Point3d position, ObjectId blockTableRecord)
		{
			Position = position;
			BlockTableRecord = blockTableRecord;
		}

		private Vector3d Direction => new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);

		// Block to world: scaled, turned about Z, moved to the position
		public Matrix3d BlockTransform => Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
			Position, Direction * ScaleFactors.X, Vector3d.ZAxis.CrossProduct(Direction) * ScaleFactors.Y, Vector3d.ZAxis * ScaleFactors.Z);

		// The position moves, and the X direction gives the rotation and a uniform scale
		public override void TransformBy(Matrix3d transform)
		{
			Vector3d x = Direction.TransformBy(transform);
			Position = Position.TransformBy(transform);
			Rotation = (Math.Atan2(x.Y, x.X) + 2 * Math.PI) % (2 * Math.PI);
			ScaleFactors = new Scale3d(ScaleFactors.X * x.Length, ScaleFactors.Y * x.Length, ScaleFactors.Z * x.Length);
		}
	}

	// The attribute references that a block reference owns
	public class AttributeCollection : IEnumerable
	{
		private readonly BlockReference owner;

		internal AttributeCollection(BlockReference owner)
		{
			this.owner = owner;
		}

		public ObjectId AppendAttribute(AttributeReference attributeToAdd) => owner.Database.Add(attributeToAdd, owner.ObjectId);
		public IEnumerator GetEnumerator() => owner.Owned.Select(o => o.ObjectId).GetEnumerator();
	}

	#endregion
}
