/*
 * Gathers static helpers and extension methods for an AutoCAD .NET plug-in: reading and adding
 * drawing objects, inserting blocks and filling attributes, moving, copying and arraying entities,
 * XData and Xrecords, symbol-table lookups, UCS and ECS matrices, and a few native entry points.
 * Most database helpers start their own transaction on the active document's or the working
 * database's TransactionManager, do one job, commit, and return ids or objects. Several build on
 * each other: Mirror calls Copy, Copy calls AddToCurrentSpace, and Offset and GetIntersectPoint
 * read through GetEntity. Commands are sent natively by turning arguments into a result buffer
 * through the resTypes map, which the static constructor fills before any member of the class
 * runs.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Security;
using System.Text;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;

using Autodesk.AutoCAD.Internal;

using TransactionManager = Autodesk.AutoCAD.DatabaseServices.TransactionManager;


namespace DNA
{
	/// <summary>
	/// Declared static so that its methods with a this parameter act as extension methods on
	/// Editor, ObjectId, Entity, Database, points, vectors and other types wherever the DNA
	/// namespace is imported.
	/// </summary>
	public static class Tools
	{		
		///////////////////////////////////////////////////////////////////////////////////
		#region We can pass in to ACDBm API by this way.
		
		private const Int16 RTSTR    = 5005;    // Type is a string                          
		/// <summary>
		/// RTNORM and RTNONE are result codes, not value types, so the static constructor does not
		/// put them in resTypes.
		/// </summary>
		private const Int16 RTNORM   = 5100;    // Normal end of a function/command          
		private const Int16 RTNONE   = 5000;    // Error end of a function/command           
		private const Int16 RTREAL   = 5001;    // Type is an AutoCAD real                   
		private const Int16 RT3DPOINT= 5009;    // Type is an AutoCAD 3d point               
		private const Int16 RTLONG   = 5010;    // Type is an AutoCAD 32bit integer          
		private const Int16 RTSHORT  = 5003;    // Type is an AutoCAD 16bit integer          
		private const Int16 RTENAME  = 5006;    // Type is an AutoCAD entity name            
		private const Int16 RTPOINT  = 5002;    // Type is an AutoCAD 2d point   

		// Pause token for commands waiting on user input
		public const string PauseToken = "\\";
		
		#endregion
		
		///////////////////////////////////////////////////////////////////////////////////
		#region To define a mapping dictionary from .NET to AutoCAD datatypes

		private static Hashtable resTypes;

		#endregion

		///////////////////////////////////////////////////////////////////////////////////
		#region Using System.Runtime.InteropServices imports
		
		// Import the provisional Lisp interface exposed through acad.exe

		[DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		
		private static extern int acedCmd(IntPtr resbuf);		

		/// <summary>
		/// ads_queueexpr receives raw bytes, so the caller has to supply a null-terminated UTF-16
		/// buffer; Queueexpr builds one.
		/// </summary>
		[DllImport("acad.exe", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		
		private static extern int ads_queueexpr(byte[] command);

		/// <summary>
		/// acedRedraw takes a pointer to an ads_name. The parameterless ReDraw overload passes a
		/// null pointer, and the other overload passes a RedrawMode value as the mode.
		/// </summary>
		[DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		
		private static unsafe extern int acedRedraw(ads_name* ent, int mode);

		/// <summary>
		/// Imported from the database library under an explicit entry point; SaveAsR14 passes it
		/// the database's unmanaged pointer and does not use the result.
		/// </summary>
		[DllImport("acdb17.dll", CharSet = CharSet.Auto, EntryPoint = "?acdbSaveAsR14@@YA?AW4ErrorStatus@Acad@@PAVAcDbDatabase@@PB_W@Z")]
		[SuppressUnmanagedCodeSecurity]
		
		private static extern bool acdbSaveAsR14(IntPtr pDb, string fileName);

		/// <summary>
		/// acedTrans gets the input as a three-element array, the source and target systems as
		/// result buffers holding Int16 codes, and a displacement flag, and it writes the converted
		/// coordinates into result.
		/// </summary>
		[DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
		private static extern int acedTrans(
			double[] point,
			IntPtr fromRb,
			IntPtr toRb,
			int disp,
			double[] result);

		/// <summary>
		/// Win32 SetFocus, reached through SetFocusToWindow.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetFocus")]
		[SuppressUnmanagedCodeSecurity]
		private static extern IntPtr SetFocus(IntPtr hwnd);

		/// <summary>
		/// Turns an ads_name into an ObjectId. EntLast, EntFirst and EntNext need it because
		/// acdbEntLast and acdbEntNext report entities only as ads_names.
		/// </summary>
		[DllImport("acdb17.dll", CallingConvention = CallingConvention.Cdecl)]
		internal extern static unsafe void acdbGetObjectId(out ObjectId objId, ads_name *ename);

		/// <summary>
		/// The reverse of acdbGetObjectId: fills an ads_name from an ObjectId, so the name-based
		/// calls acedRedraw and acdbEntNext can work with managed ids.
		/// </summary>
		[DllImport("acdb17.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?acdbGetAdsName@@YA?AW4ErrorStatus@Acad@@AAY01JVAcDbObjectId@@@Z")]
		internal extern static unsafe void acdbGetAdsName (ads_name* objName, ObjectId objId);

		/// <summary>
		/// Writes the name of the last entity in the drawing into ename.
		/// </summary>
		[DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
		private static extern unsafe int acdbEntLast(ads_name* ename);

		/// <summary>
		/// A null first argument yields the first entity; otherwise the result is the entity after
		/// ent. EntFirst uses the first form and EntNext the second.
		/// </summary>
		[DllImport("acad.exe", CallingConvention = CallingConvention.Cdecl)]
		private static extern unsafe int acdbEntNext(ads_name* ent, ads_name* result);

		#endregion
		///////////////////////////////////////////////////////////////////////////////////
		
		static Tools()
		{
			// Keys are exact runtime types, so TypedValueFromObject accepts only these seven. A
			// float, a long or a boxed enum is not found and is rejected.
			resTypes = new Hashtable();

			resTypes.Add(typeof(string), RTSTR);
			resTypes.Add(typeof(double), RTREAL);
			resTypes.Add(typeof(Point3d), RT3DPOINT);
			// ObjectId arguments are sent as entity names (RTENAME).
			resTypes.Add(typeof(ObjectId), RTENAME);
			// int maps to the 32-bit code and short to the 16-bit code. An untyped integer literal
			// passed to RunCommand therefore goes as RTLONG; cast it to short to send RTSHORT.
			resTypes.Add(typeof(int), RTLONG);
			resTypes.Add(typeof(short), RTSHORT);
			resTypes.Add(typeof(Point2d), RTPOINT);
		}
		///////////////////////////////////////////////////////////////////////////////////
		#region TypedValue Helper
		
		// Helper function to convert a .NET object into a TypedValue

		private static TypedValue TypedValueFromObject(object val)
		{
			// A null argument throws NullReferenceException at GetType, before the supported-type
			// check.
			Type valType = val.GetType();
			if ( !resTypes.ContainsKey(valType) )
				throw new InvalidOperationException("Unsupported type in Command() method");
			// Example: a Point3d argument finds RT3DPOINT (5009) and becomes a TypedValue with
			// code 5009 holding the point. The boxed Int16 is unboxed and cast to short for the
			// type code.
			return new TypedValue((short)resTypes[valType], val);
		}
		
		#endregion
		///////////////////////////////////////////////////////////////////////////////////
		#region Common resource tools

		public static Database Database
		{
			get
			{
				// Returns the working database. The other three properties read the MDI active
				// document instead, and the two can differ when some other database has been made
				// the working one.
				return HostApplicationServices.WorkingDatabase;
			}
		}

		public static Editor Editor
		{
			get
			{
				// Each read goes back to MdiActiveDocument, so the editor is the one of whichever
				// document is active at call time, not one captured earlier.
				return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
			}
		}

		public static TransactionManager TransactionManager
		{
			get
			{
				return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.TransactionManager;
			}
		}

		public static Document Document
		{
			get
			{
				return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			}
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Editor Tools
		
		public static void WriteMessage(string message)
		{
			Editor.WriteMessage(message);
		}
		
		public static void WriteMessageWithReturn(string message)
		{
			// Adds a single "\n" after the text, so the next message starts on a new line.
			Editor.WriteMessage(message + "\n");
		}
		
		/// <summary>
		/// The Editor parameter only provides the extension syntax; Utils.TextScr does the switch
		/// to the text screen.
		/// </summary>
		public static void TextScr(this Autodesk.AutoCAD.EditorInput.Editor ed){
			Utils.TextScr();
		}
		
		/// <summary>
		/// Same pattern as TextScr, switching back to the graphics screen.
		/// </summary>
		public static void GraphScr(this Autodesk.AutoCAD.EditorInput.Editor ed){
			Utils.GraphScr();
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region Command Tools
		
		public static void RunCommand(bool echoCommand, params object[] args)
		{
			//if current application context is docucument,to avoid error code in AutoCAD in console application context.
			if(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.IsApplicationContext)
				return;

			// Counts the converted arguments; with zero arguments no command is sent.
			int nArgs = 0;
			// CMDECHO is read before anything changes it, so it can be put back after the command
			// whatever echoCommand asked for.
			int oldCmdEcho = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("CMDECHO"));

			using (ResultBuffer rb = new ResultBuffer())
			{
				foreach (object o in args)
				{
					// All arguments are converted before anything runs. An unsupported type throws
					// here, before CMDECHO has been touched, so that path leaves the variable as
					// it was.
					rb.Add(TypedValueFromObject(o));
					nArgs++;
				}
				// Example: ZoomCenter passes "._ZOOM", "_C", a Point3d and a double. They become
				// RTSTR, RTSTR, RT3DPOINT and RTREAL, nArgs is 4, and the command is sent.
				if (nArgs > 0)
				{
					// With echoCommand false, CMDECHO is set to 0 so the command line does not
					// echo what is sent; with true it is forced to 1.
					if (echoCommand == false)
					{
						Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CMDECHO", 0);
					}
					else
					{
						Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CMDECHO", 1);
					}
					// acedCmd gets the unmanaged resbuf chain while the managed ResultBuffer is
					// still alive inside the using block.
					acedCmd(rb.UnmanagedObject);
				}
			}
			// Restores the value read at the start. This runs on every path that does not throw,
			// including the one with no arguments.
			Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("CMDECHO", oldCmdEcho);
		}
		
		//Queue a text exppression for eval at next opportunity
		public static void Queueexpr(String expression){
			
			// UnicodeEncoding gives little-endian UTF-16, and the appended "\0" adds a two-byte
			// terminator. For example, "(a)" becomes 8 bytes.
			Encoding encoding = new UnicodeEncoding();  
			ads_queueexpr(encoding.GetBytes (expression + "\0"));
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region Display Control Tools
		
		public static void ZoomExtents()
		{
			// The dot and underscore prefixes run the built-in command under its English name, and
			// "_E" answers the option prompt with Extents.
			Tools.RunCommand(false, "._ZOOM", "_E");
		}

		public static void ZoomCenter(Point3d center, double magnify)
		{
			// center goes as RT3DPOINT and magnify as RTREAL, answering the center-point and
			// magnification prompts in that order.
			Tools.RunCommand(false, "._ZOOM", "_C", center, magnify);
		}

		public static void ZoomWindow(Point3d lowerLeft, Point3d upperRight)
		{
			// The two corners answer the window prompts: first corner, then opposite corner.
			Tools.RunCommand(false, "._ZOOM", "_W", lowerLeft, upperRight);
		}

		public static void ZoomAll()
		{
			// "_A" selects the All option.
			Tools.RunCommand(false, "._ZOOM", "_A");
		}

		public static void ZoomPrevious()
		{
			// "_P" selects the Previous option.
			Tools.RunCommand(false, "._ZOOM", "_P");
		}
		
		public static unsafe void ReDraw(this Editor ed,ObjectId entityId, RedrawMode mode){
			
			// The ObjectId is turned into an ads_name first because acedRedraw addresses entities
			// by name. The mode sent is the enum's integer, 1 to 4.
			ads_name ent = new ads_name();
			acdbGetAdsName(&ent, entityId);
			acedRedraw(&ent, (int)mode);
		}
		
		//Redraw current viewport
		public static unsafe void ReDraw(this Editor ed){
			//NULL value
			acedRedraw(null, 1);
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region Block Tools
		
		public static void UpdateAttributesInBlock(ObjectId blockRefId, Hashtable attNameValues)
		{
			// The transaction comes from the active document's manager, so blockRefId has to be an
			// object of that document's database.
			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			using (Transaction trans = doc.TransactionManager.StartTransaction())
			{
				// If the id is not a block reference, the cast gives null and the transaction
				// commits with nothing changed.
				BlockReference br = trans.GetObject(blockRefId, OpenMode.ForRead) as BlockReference;
				if(br != null){
					foreach (ObjectId id in br.AttributeCollection)
					{
						DBObject obj = trans.GetObject(id, OpenMode.ForRead);
						AttributeReference attRef = obj as AttributeReference;
						// Only the tag is upper-cased, and a Hashtable compares keys
						// case-sensitively by default, so the keys of attNameValues must be
						// upper-case. A key "NAME" matches a tag named "name", but a key "Name"
						// never matches.
						if (attRef != null&&attNameValues.ContainsKey(attRef.Tag.ToUpper()))
						{
							// Attributes are opened for read while scanning, upgraded to write
							// only when a value is set, and downgraded again afterwards.
							attRef.UpgradeOpen();
							// Any value type can be used because its ToString() text is stored.
							attRef.TextString = attNameValues[attRef.Tag.ToUpper()].ToString();
							attRef.DowngradeOpen();
						}
					}
				}
				// Commit keeps the text changes; a transaction that is disposed without commit
				// rolls them back.
				trans.Commit();
			}
		}

		// Insert a block reference with attributes
		// attNameValues: attribute name values
		public static ObjectId InsertBlockReference(
						string layer,
						string blockName,
						Point3d position,
						Scale3d scale,
						double rotateAngle,
						Hashtable attNameValues)
		{
			// Stays Null unless the insert reaches its commit.
			ObjectId blkRecId = ObjectId.Null;

			using (Transaction trans = Database.TransactionManager.StartTransaction())
			{
				BlockTable blkTbl = trans.GetObject(Database.BlockTableId, OpenMode.ForRead) as BlockTable;
				// A block name missing from the table returns Null. The transaction is then
				// disposed without commit, and nothing has been added by that point.
				if (!blkTbl.Has(blockName))
				{
					//The block definition does not exist in the database.
					//Can not insert it.
					return ObjectId.Null;
				}
				// The definition is opened so its entities can be walked for attribute definitions
				// further down.
				BlockTableRecord blockDef = trans.GetObject(blkTbl[blockName], OpenMode.ForRead) as BlockTableRecord;
				// Create and insert the new block reference
				BlockReference br = new BlockReference(position, blkTbl[blockName]);
				// ScaleFactors, Rotation (in radians) and Layer are set on the new reference
				// before it is appended to a space.
				br.ScaleFactors = scale;
				br.Rotation = rotateAngle;
				br.Layer = layer;
				
				//Append the block reference to the current space
				BlockTableRecord spaceRecord = trans.GetObject(Database.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
				// The reference goes into the database's current space, model space or the active
				// layout, and is then registered with the transaction so it is kept on commit.
				spaceRecord.AppendEntity(br);
				trans.AddNewlyCreatedDBObject(br, true);

				// Apply block table record attribute definitions to block reference    
				foreach (ObjectId id in blockDef)
				{
					// Entities that are not attribute definitions give null here and get no
					// attribute.
					AttributeDefinition attDef = trans.GetObject(id, OpenMode.ForRead) as AttributeDefinition;
					AttributeReference attRef = new AttributeReference();
					if (attDef != null)
					{
						// SetAttributeFromBlock copies the definition's properties under the
						// reference's transform; Position is then set to the definition's position
						// moved by that same transform.
						attRef.SetAttributeFromBlock(attDef, br.BlockTransform);
						attRef.Position = attDef.Position.TransformBy(br.BlockTransform);
						// Tags are upper-cased before the lookup, so, as in
						// UpdateAttributesInBlock, the keys must be upper-case. Definitions
						// without a matching key keep their default text.
						if (attNameValues.ContainsKey(attDef.Tag.ToUpper()))
						{
							attRef.TextString = attNameValues[attDef.Tag.ToUpper()].ToString();
						}
						// The attribute is appended to a reference that is already in the
						// database, then registered with the transaction.
						br.AttributeCollection.AppendAttribute(attRef);
						trans.AddNewlyCreatedDBObject(attRef, true);                        
					}
				}

				trans.Commit();
				// The id was assigned when the reference was appended and is read after commit.
				blkRecId = br.ObjectId;
			}
			return blkRecId;
		}

		// Insert a block reference
		public static ObjectId InsertBlockReference(string layer, 
			string blockName, Point3d position, Scale3d scale, double rotateAngle)
		{
			// Passes an empty table, so every attribute keeps the default text from its
			// definition.
			return InsertBlockReference(layer, blockName, position, scale, rotateAngle, new Hashtable());
		}

		// Get a block reference's attribute value given attribute's tag
		public static string GetAttributeValueInBlock(ObjectId blockRefId, string attName)
		{
			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			// Null is returned when the id is not a block reference or when no tag matches.
			string attValue = null;
			using (Transaction trans = doc.TransactionManager.StartTransaction())
			{
				BlockReference br = trans.GetObject(blockRefId, OpenMode.ForRead) as BlockReference;
				if (br != null)
				{
					foreach (ObjectId id in br.AttributeCollection)
					{
						DBObject obj = trans.GetObject(id, OpenMode.ForRead);
						AttributeReference attRef = obj as AttributeReference;
						// Both sides are upper-cased, so this comparison ignores case, unlike the
						// Hashtable lookups above; the first matching attribute wins.
						if (attRef != null && attRef.Tag.ToUpper() == attName.ToUpper())
						{
							attValue = attRef.TextString;
							break;
						}
					}
				}
				trans.Commit();
			}
			return attValue;
		}

		public static ObjectIdCollection CollectBlockEnts(BlockTableRecord blkRec)
		{
			// Collects the ids by enumerating the record, without opening any entity; the caller
			// supplies a record that is already open.
			ObjectIdCollection ids = new ObjectIdCollection();
			foreach (ObjectId id in blkRec)
			{
				ids.Add(id);
			}
			return ids;
		}

		public static BlockTableRecord DefineNewBlockRec(string blkName)
		{
			BlockTableRecord blkRec = null;
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				// The block table is opened for write from the start because the new-name branch
				// adds a record to it.
				BlockTable blkTbl = (BlockTable)trans.GetObject(Database.BlockTableId, OpenMode.ForWrite);
				// An existing name is reused: its record is emptied rather than replaced, so the
				// record keeps its ObjectId and references to that block still point to it.
				if (blkTbl.Has(blkName))
				{
					// If it already exists, erase previous entities
					blkRec = (BlockTableRecord)trans.GetObject(blkTbl[blkName], OpenMode.ForWrite);
					DBObject obj = null;
					foreach (ObjectId id in blkRec)
					{
						obj = trans.GetObject(id, OpenMode.ForWrite);
						if (obj != null)
						{
							// Every entity in the definition is erased, leaving an empty
							// definition for the caller to fill again.
							obj.Erase(true);
						}
					}
				}
				else
				{

					// A name not yet in the table gets a fresh record, added to the table and
					// registered with the transaction.
					blkRec = new BlockTableRecord();
					blkRec.Name = blkName;
					blkTbl.Add(blkRec);
					trans.AddNewlyCreatedDBObject(blkRec, true);
				}
				trans.Commit();
			}
			return blkRec;
		}

		// Define an anonymous blocktable record
		public static BlockTableRecord DefineNewAnonymousBlockRec()
		{
			BlockTableRecord blkRec = null;
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				BlockTable blkTbl = (BlockTable)trans.GetObject(Database.BlockTableId, OpenMode.ForWrite);
				blkRec = new BlockTableRecord();
				// A name of "*U" makes the record anonymous; the database gives it a unique name
				// with that prefix when it is added.
				blkRec.Name = "*U";
				blkTbl.Add(blkRec);
				trans.AddNewlyCreatedDBObject(blkRec, true);
				trans.Commit();
			}
			return blkRec;
		}
		
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Common Entity Transform Tools
		
		public static void TransformBy(this SelectionSet ss, Matrix3d transMat)
		{
			// An empty set returns before ss[0] is read.
			if (ss.Count == 0)
				return;

			//Get the database form the selectionset
			Database db = ss[0].ObjectId.Database;

			// Every selected object is opened through the transaction of the first object's
			// database. Transformed copies are appended to that database's current space whatever
			// space the originals were in, and the originals are opened only for read and left
			// unchanged.
			using(Transaction acTrans = db.TransactionManager.StartTransaction())
			{
				//Open the current space block table record
				BlockTableRecord bltSpace = (BlockTableRecord)acTrans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

				//Loop the selected object
				foreach (SelectedObject so in ss)
				{
					//Open each selected object
					Entity selEntity = (Entity)acTrans.GetObject(so.ObjectId, OpenMode.ForRead);					
					//Clone the entity
					Entity copyEntity = selEntity.GetTransformedCopy(transMat);
					//Add the clone object into current database
					bltSpace.AppendEntity(copyEntity);
					//Add the clone object into transaction
					acTrans.AddNewlyCreatedDBObject(copyEntity, true);
		   	    }
				//Save changes to the database
				acTrans.Commit();
			}
		}
		
		/// <summary>
		/// rotationAngle is in degrees and is converted to radians for a rotation about the world Z
		/// axis through basePoint; for example, 90 becomes π/2.
		/// </summary>
		public static void Rotate(this ObjectId id, Point3d basePoint, double rotationAngle)
		{
			//Define the ray of rotation
			Vector3d rotationAxis = Vector3d.ZAxis;
			//Compute the rotation matrix
			Matrix3d rotationMat = Matrix3d.Rotation(rotationAngle * Math.PI / 180.0, rotationAxis, basePoint);

			TransactionManager transMngr = TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				// openErased is true, so erased objects are opened as well; an id that is not an
				// entity makes the as-cast give null.
				Entity ent = transMngr.GetObject(id, OpenMode.ForWrite, true) as Entity;
				ent.TransformBy(rotationMat);
				trans.Commit();
			}
		}
		
		/// <summary>
		/// Works through ent.ObjectId, so ent must already be in a database; the change is made on
		/// the object opened by id inside Rotate.
		/// </summary>
		public static void Rotate(this Entity ent, Point3d basePoint, double rotationAngle)
		{
			ent.ObjectId.Rotate(basePoint, rotationAngle);
		}
		
		/// <summary>
		/// The move vector is toPoint minus fromPoint; for example, from (1,1,0) to (4,5,0) moves
		/// the entity by (3,4,0).
		/// </summary>
		public static void Move(this ObjectId id, Point3d fromPoint, Point3d toPoint)
		{
			//Define the move vector
		    Vector3d moveVec = toPoint - fromPoint;
			//Compute the move matrix
		    Matrix3d moveMatrix = Matrix3d.Displacement(moveVec);

			TransactionManager transMngr = TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				Entity ent = transMngr.GetObject(id, OpenMode.ForWrite, true) as Entity;
				ent.TransformBy(moveMatrix);
				trans.Commit();
			}
		}

		public static void Move(this Entity ent, Point3d fromPoint, Point3d toPoint)
		{
			ent.ObjectId.Move(fromPoint,toPoint);
		}
		
		/// <summary>
		/// Scales the same in every direction about basePoint; for example, factor 2 about the
		/// origin takes (1,2,0) to (2,4,0).
		/// </summary>
		public static void Scale(this ObjectId id, Point3d basePoint, double scaleFactor)
		{
			//Compute the scaling matrix
			Matrix3d scaleMat = Matrix3d.Scaling(scaleFactor, basePoint);
			
			TransactionManager transMngr = TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				Entity ent = transMngr.GetObject(id, OpenMode.ForWrite, true) as Entity;
				ent.TransformBy(scaleMat);
				trans.Commit();
			}
		}

		public static void Scale(this Entity ent, Point3d basePoint, double scaleFactor)
		{
			ent.ObjectId.Scale(basePoint,scaleFactor);
		}
		
		/// <summary>
		/// The mirror line runs through the two points; for example, (0,0,0) and (0,1,0) mirror
		/// across the Y axis, so x becomes -x.
		/// </summary>
		public static ObjectId Mirror(this ObjectId idSource, Point3d mirrorPoint1, Point3d mirrorPoint2, bool eraseSourceObject)
		{
			//Compute the mirroring matrix
			Line3d mirrorLin = new Line3d(mirrorPoint1, mirrorPoint2);
			Matrix3d mirrorMat = Matrix3d.Mirroring(mirrorLin);

			// The copy is made first and is the one mirrored, so the source keeps its geometry
			// whether or not it is erased.
			ObjectId idMirr = idSource.Copy();

			TransactionManager transMngr = TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				Entity ent = transMngr.GetObject(idMirr, OpenMode.ForWrite, true) as Entity;
				ent.TransformBy(mirrorMat);
				trans.Commit();
			}

			// Erasing happens only after the mirror transaction has committed; the returned id is
			// always the mirrored copy's.
			if (eraseSourceObject) idSource.Erase();
			return idMirr;
		}

		public static ObjectId Mirror(this Entity ent, Point3d mirrorPoint1, Point3d mirrorPoint2, bool eraseSourceObject)
		{
			return ent.ObjectId.Mirror(mirrorPoint1, mirrorPoint2, eraseSourceObject);
		}
		
		// Copy by a object's object id
		public static ObjectId Copy(this ObjectId idCopy)
		{
			ObjectId idClone;
			// The clone is added through AddToCurrentSpace, which starts its own transaction on
			// the working database's manager and puts the clone in that database's current space.
			TransactionManager transMngr = TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				Entity entCopy = transMngr.GetObject(idCopy, OpenMode.ForRead, true) as Entity;
				// Clone gives an in-memory copy that is not yet in any database, which is why it
				// can be appended as a new entity.
				Entity entClone = entCopy.Clone() as Entity;
				idClone = entClone.AddToCurrentSpace();
				trans.Commit();
			}
			return idClone;
		}
		
		public static ObjectId Copy(this Entity ent)
		{
			return ent.ObjectId.Copy();
		}
		
		public static void Erase(this ObjectId id)
		{
			// Opens with openErased true; an id that is not an entity makes the as-cast give null.
			TransactionManager transMngr = TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				Entity ent = transMngr.GetObject(id, OpenMode.ForWrite, true) as Entity;
				ent.Erase();
				trans.Commit();
			}
		}
		
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Array
		
		public static ObjectIdCollection Offset(this ObjectId id, double distance)
		{
			// The curve stays open in this transaction until its offsets are added
			using (Transaction curveTrans = TransactionManager.StartTransaction())
			{
				// GetEntity opens the object while curveTrans is active; an entity that is not a
				// curve gives null from the cast.
				Curve curveOffset = GetEntity(id) as Curve;
				// Reverse the distance of a polyline offset to correct for the
				// counter-clockwise-only limitation of the current implementation
				if (curveOffset.GetType().Name == "Polyline")
				{
					// Example: Offset(id, 5) on a Polyline asks GetOffsetCurves for -5. Line,
					// Circle, Polyline2d and other types get 5 unchanged, because only the exact
					// type name "Polyline" matches.
					distance = -distance;
				}
				// GetOffsetCurves returns new curves that are not yet in the database; one
				// distance can produce more than one curve.
				DBObjectCollection curCol = curveOffset.GetOffsetCurves(distance);

				// Adding offsets to the current space
				Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
				TransactionManager transMgr = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.TransactionManager;
				ObjectIdCollection ids = new ObjectIdCollection();
				using (Transaction trans = transMgr.StartTransaction())
				{
					BlockTable bt = (BlockTable)transMgr.GetObject(db.BlockTableId, OpenMode.ForRead, false);
					// The offsets go into model space whatever space the source curve is in.
					BlockTableRecord btr = (BlockTableRecord)transMgr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);
					foreach (DBObject o in curCol)
					{
						// Add to the drawing
						Entity ent = (Entity)o;
						// Ids are collected in the order the curves were returned.
						ids.Add(btr.AppendEntity(ent));
						transMgr.AddNewlyCreatedDBObject(ent, true);
					}
					trans.Commit();
				}
				// The outer transaction commits after the inner one that added the offsets.
				curveTrans.Commit();
				return ids;
			}
		}
		
		// Array a entity rectangular
		public static void ArrayRectangular(this Entity ent, int numRows, int numCols, double disRows, double disCols)
		{
			// Rows step along world Y by disRows and columns along world X by disCols. Row 0,
			// column 0 has zero offset, so it duplicates the source, which is erased after the
			// loop. Example: 2 rows, 3 columns, disRows 10, disCols 5 gives copies at (0,0),
			// (5,0), (10,0), (0,10), (5,10), (10,10).
			Database db = HostApplicationServices.WorkingDatabase;
			using (Transaction trans = db.TransactionManager.StartTransaction ())
			{
				BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
				BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);
				for(int i = 0; i < numRows; i ++)
				{
					for(int j = 0; j <numCols; j++)
					{
						Matrix3d mat = Matrix3d.Displacement(new Vector3d(j*disCols, i*disRows, 0));
						Entity ent1 = ent.GetTransformedCopy(mat);
						btr.AppendEntity(ent1);
						trans.AddNewlyCreatedDBObject(ent1,true);
					}
				}
				// Erase needs ent open for write; here ent is the caller's object, not one opened
				// by this transaction.
				ent.Erase();
				trans.Commit();
			}

		}
		
		public static void ArrayRectangular(this ObjectId id, int numRows, int numCols, double disRows, double disCols)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			using (Transaction trans = db.TransactionManager.StartTransaction())
			{
				BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
				BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);
				// The source is opened for write here because it is erased once the copies exist.
				Entity ent = (Entity)trans.GetObject(id,OpenMode.ForWrite);
				for (int i = 0; i < numRows; i++)
				{
					for (int j = 0; j < numCols; j++)
					{
						Matrix3d mat = Matrix3d.Displacement(new Vector3d(j * disCols, i * disRows, 0));
						Entity ent1 = ent.GetTransformedCopy(mat);
						btr.AppendEntity(ent1);
						trans.AddNewlyCreatedDBObject(ent1, true);
					}
				}
				ent.Erase();
				trans.Commit();
			}

		}
		
		// Array a entity in polar
		public static void ArrayPolar(this Entity ent, Point3d cenPt, int numObj, double Angle)
		{
			// Angle is the total sweep in radians, divided into numObj steps. Only numObj − 1
			// copies are made and the source stays, so there are numObj objects in all. Example:
			// numObj 4 with Angle 2π places copies at π/2, π and 3π/2 about cenPt. A numObj of 1
			// or less makes no copies.
			Database db = HostApplicationServices.WorkingDatabase;
			using (Transaction trans = db.TransactionManager.StartTransaction())
			{
				BlockTable bt =	(BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
				BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);
				for (int i = 0; i < numObj - 1; i ++)
				{
					// Uses step i+1 rather than i so that no copy lands on the source at zero
					// rotation.
					Matrix3d mat = Matrix3d.Rotation(Angle * (i + 1) / numObj, Vector3d.ZAxis, cenPt);
					Entity ent1 = ent.GetTransformedCopy(mat);
					btr.AppendEntity(ent1);
					trans.AddNewlyCreatedDBObject(ent1, true);
				}
				trans.Commit();
			}
		}
		
		public static void ArrayPolar(this ObjectId id, Point3d cenPt, int numObj, double Angle)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			using (Transaction trans = db.TransactionManager.StartTransaction())
			{
				BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
				BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);
				// Copies are taken from the entity opened here; the source itself is neither moved
				// nor erased.
				Entity ent = (Entity)trans.GetObject(id, OpenMode.ForWrite);
				for (int i = 0; i < numObj - 1; i ++)
				{
					Matrix3d mat = Matrix3d.Rotation(Angle * (i + 1) / numObj, Vector3d.ZAxis, cenPt);
					Entity ent1 = ent.GetTransformedCopy(mat);
					btr.AppendEntity(ent1);
					trans.AddNewlyCreatedDBObject(ent1, true);
				}
				trans.Commit();
			}
		}
		
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Entity Add Tools

		public static ObjectId AddToModelSpace(this Entity ent, Database database)
		{
			// ent must be a new entity that is not yet in a database. It is appended and
			// registered in a transaction on the given database's manager, and its new id is
			// returned.
			TransactionManager transMngr = database.TransactionManager;
			ObjectId id;
			using (Transaction trans = transMngr.StartTransaction())
			{
				BlockTableRecord bltr = (BlockTableRecord)transMngr.GetObject(database.ModelSpaceId(), OpenMode.ForWrite, false);
				id = bltr.AppendEntity(ent);
				transMngr.AddNewlyCreatedDBObject(ent, true);
				trans.Commit();
			}
			return id;
		}

		public static ObjectId AddToModelSpace(this Entity ent)
		{
			// Uses the working database.
			Database db = HostApplicationServices.WorkingDatabase;
			return ent.AddToModelSpace(db);
		}
		
		public static ObjectId AddToPaperSpace(this Entity ent, Database database)
		{
			TransactionManager transMngr = database.TransactionManager;
			ObjectId id;
			using (Transaction trans = transMngr.StartTransaction())
			{
				// Same steps as AddToModelSpace, but the owner is the block record returned by
				// PaperSpaceId.
				BlockTableRecord bltr = (BlockTableRecord)transMngr.GetObject(database.PaperSpaceId(), OpenMode.ForWrite, false);
				id = bltr.AppendEntity(ent);
				transMngr.AddNewlyCreatedDBObject(ent, true);
				trans.Commit();
			}
			return id;
		}

		public static ObjectId AddToPaperSpace(this Entity ent)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			return ent.AddToPaperSpace(db);
		}
		
		public static ObjectId AddToCurrentSpace(this Entity ent, Database database)
		{
			TransactionManager transMngr = database.TransactionManager;
			ObjectId id;
			using (Transaction trans = transMngr.StartTransaction())
			{
				// CurrentSpaceId follows the space active in that database: model space, or the
				// active layout's block.
				BlockTableRecord bltr = (BlockTableRecord)transMngr.GetObject(database.CurrentSpaceId, OpenMode.ForWrite, false);
				id = bltr.AppendEntity(ent);
				transMngr.AddNewlyCreatedDBObject(ent, true);
				trans.Commit();
			}
			return id;
		}
		
		public static ObjectId AddToCurrentSpace(this Entity ent)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			return ent.AddToCurrentSpace(db);
		}
		
		// Add some entity objects
		public static ObjectIdCollection AddEntities(params Entity[] ents)
		{
			// All entities are added in one transaction, so they are committed together; an
			// exception before Commit leaves none of them added.
			Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
			TransactionManager transMgr = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.TransactionManager;
			ObjectIdCollection ids = new ObjectIdCollection();
			using (Transaction trans = transMgr.StartTransaction())
			{
				BlockTableRecord btr = (BlockTableRecord)transMgr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite, false);
				foreach (Entity ent in ents)
				{
					// ids keep the order of ents.
					ids.Add(btr.AppendEntity(ent));
					transMgr.AddNewlyCreatedDBObject(ent, true);
				}
				trans.Commit();
			}
			return ids;
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region Entity Open Tools
		// Get a entity's open by a Dbobject reference
		public static Entity GetEntity(ObjectId id)
		{
			// Opens with openErased true, so erased objects are returned too; an id that is not an
			// entity gives null. The object is returned after this short transaction commits, and
			// Offset and GetIntersectPoint call this method while their own transaction is open.
			TransactionManager transMngr = TransactionManager;
			Entity obj;
			using (Transaction trans = transMngr.StartTransaction())
			{
				obj = transMngr.GetObject(id, OpenMode.ForRead, true) as Entity;
				trans.Commit();
			}
			return obj;
		}

		public static DBObject GetDBObject(ObjectId id)
		{
			// Same as GetEntity, but returns any DBObject type.
			TransactionManager transMngr = TransactionManager;
			DBObject obj;
			using (Transaction trans = transMngr.StartTransaction())
			{
				obj = transMngr.GetObject(id, OpenMode.ForRead, true);
				trans.Commit();
			}
			return obj;
		}

		//Holt sich die DBojektCollection basierend auf eine Array von ObjektIds.
		public static List<DBObject> GetDBObjectCollection(ObjectId[] ids)
		{
			// Wraps the array in an ObjectIdCollection and reuses the collection overload.
			ObjectIdCollection idCol = new ObjectIdCollection(ids);
			return GetDBObjectCollection(idCol);
		}

		public static List<DBObject> GetDBObjectCollection(ObjectIdCollection ids)
		{
			List<DBObject> objs = new List<DBObject>();

			TransactionManager transMngr = TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				foreach (ObjectId id in ids)
				{
					// All objects are opened in one transaction; the list keeps the order of ids.
					objs.Add(trans.GetObject(id, OpenMode.ForRead));
				}
				trans.Commit();
			}

			return objs;
		}
		
		// Get all objects in model space
		public static List<DBObject> GetAllObjectsInModelSpace(Database db)
		{
			List<DBObject> allObjects = new List<DBObject>();
			// db selects the model space block, while the transaction itself is started on the
			// active document's manager.
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				BlockTableRecord btrMs = trans.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead) as BlockTableRecord;
				// Adds each object owned by model space, in the record's iteration order.
				foreach (ObjectId id in btrMs)
				{
					allObjects.Add(trans.GetObject(id, OpenMode.ForRead));
				}
				trans.Commit();
			}
			return allObjects;
		}

		public static List<DBObject> GetAllObjectsInPaperSpace(Database db)
		{
			List<DBObject> allObjects = new List<DBObject>();
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				// Same as the model space version, using the paper space block id that
				// SymbolUtilityServices reports for db.
				BlockTableRecord btrPs = trans.GetObject(SymbolUtilityServices.GetBlockPaperSpaceId(db), OpenMode.ForRead) as BlockTableRecord;
				foreach (ObjectId id in btrPs)
				{
					allObjects.Add(trans.GetObject(id, OpenMode.ForRead));
				}
				trans.Commit();
			}
			return allObjects;
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region XData tools
		
		public static void SetXData(this ObjectId entId, string applicationName, ResultBuffer xData)
		{
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				// The application name is registered in the same transaction before the XData is
				// set, so the name the data refers to is present when it is assigned.
				RegAppTable rat = trans.GetObject(Database.RegAppTableId, OpenMode.ForWrite) as RegAppTable;

				// Names already in the table are left alone; only a missing name gets a new
				// record.
				if (!rat.Has(applicationName))
				{
					RegAppTableRecord ratr = new RegAppTableRecord();
					ratr.Name = applicationName;
					rat.Add(ratr);
					trans.AddNewlyCreatedDBObject(ratr, true);
				}
				Entity ent = trans.GetObject(entId, OpenMode.ForWrite) as Entity;
				if (ent != null)
				{
					// Ids that are not entities skip the assignment, but a newly registered name
					// is still committed.
					ent.XData = xData;
				}
				trans.Commit();
			}
		}
		
		public static ResultBuffer GetXData(this ObjectId entId, string applicationName)
		{
			// An empty buffer is the result when entId is not an entity.
			ResultBuffer xData = new ResultBuffer();
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				Entity ent = trans.GetObject(entId, OpenMode.ForRead) as Entity;
				if (ent != null)
				{
					// GetXDataForApplication returns only the groups for that application name and
					// replaces the empty buffer.
					xData = ent.GetXDataForApplication(applicationName);
				}
				trans.Commit();
			}
			return xData;
		}
		
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Xrecord tools (also for Dictionary)
		
		public static void SetXRecord(this ObjectId entId, string keyForXrecord, ResultBuffer xRecord)
		{
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				// The Xrecord is built before the entity is opened; it enters the database only
				// through SetAt and AddNewlyCreatedDBObject below.
				Xrecord xRecordObj = new Xrecord();
				xRecordObj.Data = xRecord;
				Entity ent = trans.GetObject(entId, OpenMode.ForWrite) as Entity;

				if (ent != null)
				{
					// Any existing extension dictionary stops the call, even one without
					// keyForXrecord: the message is written and the method returns inside the
					// using block, so the transaction ends without commit.
					if (ent.ExtensionDictionary != ObjectId.Null)
					{
						Editor.WriteMessage("Cannot create the Xrecord,because the entity already has XRecord");
						return ;
					}
						
					// The dictionary is created on the entity, then opened by its new id so the
					// record can be stored under keyForXrecord.
					ent.CreateExtensionDictionary();
					ObjectId xDictId = ent.ExtensionDictionary;
					DBDictionary xDict = trans.GetObject(xDictId, OpenMode.ForWrite) as DBDictionary;
					xDict.SetAt(keyForXrecord, xRecordObj);
					trans.AddNewlyCreatedDBObject(xRecordObj, true);
				}
				trans.Commit();
			}
		}
		
		public static ResultBuffer GetXRecord(this ObjectId entId, string keyForXrecord)
		{
			// Stays empty unless every step finds its object: an entity, an extension dictionary
			// on it, the key in that dictionary, and an Xrecord at that key.
			ResultBuffer xRecord = new ResultBuffer();
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				Entity ent = trans.GetObject(entId, OpenMode.ForRead) as Entity;
				if (ent != null && !ent.ExtensionDictionary.IsNull)
				{
					DBDictionary xDict = trans.GetObject(ent.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
					if (xDict != null && xDict.Contains(keyForXrecord))
					{
						ObjectId xRecordObjId = xDict.GetAt(keyForXrecord);
						if (xRecordObjId != ObjectId.Null)
						{
							Xrecord xRecordObj = trans.GetObject(xRecordObjId, OpenMode.ForRead) as Xrecord;
							if (xRecordObj != null)
							{
								xRecord = xRecordObj.Data;
							}
						}
					}
				}
				trans.Commit();
			}
			return xRecord;
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Measured Tools Extension

		public static double RadiansToDegrees(this double rads)
		{
			// Example: π gives 180.
			return rads * (180.0 / Math.PI);
		}

		public static double DegreesToRadians(this double degrees)
		{
			// Example: 90 gives π/2.
			return degrees * (Math.PI / 180.0);
		}

		public static Point3d GetPoint(this Point3d pointStart, double x,double y)
		{
			// Offsets X and Y only; Z in the result is always 0. For example, (1,2,7) with x 3 and
			// y 4 gives (4,6,0).
			return new Point3d(pointStart.X + x, pointStart.Y + y, 0);
		}

		// Get a point by id base point, angle from X axis and distance from base point
		public static Point3d GetPolarPoint(this Point3d ptBase, double angle, double distance)
		{
			// angle is in radians from +X. Example: base (1,1,0), angle π/2, distance 2 gives
			// (1,3,0) up to rounding, because Math.Cos(π/2) is a tiny nonzero number. Z is always
			// 0.
			return new Point3d(
					ptBase.X + distance * Math.Cos(angle),
					ptBase.Y + distance * Math.Sin(angle),
					0);
		}

		// Get a point at the center of two points 
		public static Point3d GetMidPoint(Point3d pt1, Point3d pt2)
		{
			// Averages X and Y and drops Z; (0,0,5) and (4,2,1) give (2,1,0).
			return new Point3d((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2, 0);
		}

		// Get a line's angle from horizontal axis
		public static double AngleFromXAxis(Point3d point1, Point3d point2)
		{
			// In this example, we are taking the current UCS
			// as the reference coordinate system
			Matrix3d acMat = Editor.CurrentUserCoordinateSystem;
			// The plane is built from the current UCS origin and axes, so the angle is measured in
			// the UCS XY plane, not the world one.
			CoordinateSystem3d acCoorSys3d = acMat.CoordinateSystem3d;

			// Define the reference plane
			Plane XYPlane = new Plane(acCoorSys3d.Origin,
									acCoorSys3d.Xaxis,
									acCoorSys3d.Yaxis);

			// Measure angle from X axis on the reference plane
			Vector3d vectorLine = point2 - point1;
			// The vector's direction is measured on the UCS plane, counterclockwise from the UCS X
			// axis; with a world-aligned UCS, (0,0,0) to (0,1,0) gives π/2.
			return vectorLine.AngleOnPlane(XYPlane);
		}

		// Get arc's center point and radius using thress points on the arc
		public static Point3d GetCenOf3Pt(Point3d startPoint, Point3d pointOnArc, Point3d endPoint, out double radius)
		{
			// The arc passes through all three points. The radius comes back through the out
			// parameter and the center as the return value; (1,0,0), (0,1,0), (-1,0,0) give center
			// (0,0,0) and radius 1.
			CircularArc3d arc3d = new CircularArc3d(startPoint, pointOnArc, endPoint);
			radius = arc3d.Radius;
			return arc3d.Center;
		}

		// Get ntersection of two lines
		// http://adndevblog.typepad.com/autocad/2012/08/how-to-find-the-center-point-of-a-circle-by-supplying-two-lines-and-a-radius-using-net.html	
		public static Point3d GetIntersectPoint(Line firstLine, Line secondLine)
		{
			// Find the intersection of the two lines above
			Line3d ray1 = new Line3d(firstLine.StartPoint, firstLine.EndPoint);
			Line3d ray2 = new Line3d(secondLine.StartPoint, secondLine.EndPoint);
			// Line3d is unbounded, so the point found can lie outside both segments:
			// (0,0,0)-(1,0,0) and (5,-1,0)-(5,1,0) give (5,0,0). The first intersection point is
			// returned.
			Point3d[] pts = ray1.IntersectWith(ray2);
			return pts[0];
		}

		public static Point3d GetIntersectPoint(ObjectId firstLineId, ObjectId secondLineId)
		{
			// The lines stay open in this transaction while they are read
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				// Both lines are read through GetEntity while this transaction is open; an entity
				// that is not a Line gives null from the cast.
				Line firstLine = GetEntity(firstLineId) as Line;
				Line secondLine = GetEntity(secondLineId) as Line;
				return GetIntersectPoint(firstLine,secondLine);
			}
		}

		public static Point3d GetIntersectPoint(Point3d from1,Point3d to1,Point3d from2,Point3d to2)
		{
			// Find the intersection of the two lines above
			Line3d ray1 = new Line3d(from1, to1);
			Line3d ray2 = new Line3d(from2, to2);
			// Same unbounded-line intersection as the Line overload, built from the raw endpoints.
			Point3d[] pts = ray1.IntersectWith(ray2);
			return pts[0];
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Point Entity Creation Tools
		
		/*
		 * 5+ 	PDMODE5 and PDMODE55 create points that are parallelograms, blended from a square, circle, triangle, 
		   * diamond, X, and plus sign. PDMODE6 and PDMODE 7 create points that are parallelograms, blended from a light 
		   * and bold vertical bar and a horizontal bar.
	
			PDMODE 	PDSIZE 	Appearance of point
			0 	0 	dot
			0 	+ 	cross (+)
			0 	– 	diagonal cross (X)
			1 	0 	nothing
			2 	0 	cross (+)
			2 	+ 	cross (+)
			2 	– 	diagonal cross (X)
			3 	0 	diagonal cross (X)
			3 	+ 	cross (+)
			3 	– 	diagonal cross (X)
			4 	0 	plus/cross combination
			4 	+ 	plus/cross combination
			4 	– 	diagonal cross/X
			5 	0 	point
			5 	+ 	shape (+)
			5 	– 	shape (–)
			6 	0 	square
			6 	+ 	shape (+)
			6 	– 	shape (–)
			7 	0 	circle
			7 	+ 	shape (+)
			7 	– 	shape (–)
			8 	0 	triangle
			8 	+ 	shape (+)
			8 	– 	shape (–)
			9 	0 	parallelogram
			9 	+ 	shape (+)
			9 	– 	shape (–)
			10 	any 	square
			11	any	diamond (square rotated 45°)
			12 12 	any 	square
			13 13 	any 	square
			14 14 	any 	parallelogram
			15 15 	any 	symbol
			16 16 	any 	circle
			17 17 	any 	circle
			18 18 	any 	circle
			19 19 	any 	asterisk
			20 20 	any 	vertical mark
			21 21 	any 	horizontal mark
			(0, +, and – are PDSIZE)
		 */
		public static ObjectId MakePointEnt(this Point3d pt, int colorIndex)
		{
			ObjectId id;

			// PDMODE is read as a short and changed only when it is 0; any other value is kept. It
			// is a system variable, so the change affects how every point is displayed, not only
			// the new one.
			short pdmode = (short)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("pdmode");
			if (pdmode == 0)
				Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("pdmode", 99);

			using (DBPoint dbp = new DBPoint(pt))
			{
				// The point is added to the working database's current space before the using
				// block disposes the DBPoint object; the id returned is the one from
				// AddToCurrentSpace.
				dbp.ColorIndex = colorIndex;
				id = dbp.AddToCurrentSpace();
			}
			return id;
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region Database Tools

		public static void SaveAsR14(this Database db, string fileName)
		{
			acdbSaveAsR14(db.UnmanagedObject, fileName);
		}

		/// <summary>
		/// Returns true if the database is in paper space, false otherwise.
		/// </summary>
		public static bool IsPaperSpace(this Database db)
		{
			// TileMode true means the Model tab is active, so the result is false.
			if (db.TileMode == true)
			{
				return false;
			}
			else
			{
				Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
				// On a layout, the result is true only when the current viewport is the layout's
				// own paper space viewport; working inside a floating viewport gives false.
				if (db.PaperSpaceVportId == ed.CurrentViewportObjectId)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region WCS UCS ECS Position Matrix Transform
		
		public enum CoordinateSystem
		{
			/// <summary>
			/// The integer values are the codes acedTrans expects for each system;
			/// TranslateCoordinates sends them as Int16 result buffers.
			/// </summary>
			WCS = 0,
			UCS = 1,
			DisplayDCS = 2,
			PaperSpaceDCS = 3,
		}

		// Return a point that converts its WCS position to another CoordinateSystem
		public static Point3d TranslateCoordinates(this Point3d originalPoint, CoordinateSystem from, CoordinateSystem to)
		{
			// from and to each become a one-item Int16 buffer; for example, UCS to WCS sends 1 and
			// 0.
			ResultBuffer fromRb = new ResultBuffer(new TypedValue((int)LispDataType.Int16, (int)from));
			ResultBuffer toRb = new ResultBuffer(new TypedValue((int)LispDataType.Int16, (int)to));

			double[] result = new double[3];
			// Flag 0 treats the input as a position, so origin offsets apply. With a UCS origin of
			// (10,0,0) and world-aligned axes, UCS point (1,0,0) becomes WCS (11,0,0).
			acedTrans(originalPoint.ToArray(), fromRb.UnmanagedObject, toRb.UnmanagedObject, 0, result);
			return new Point3d(result);
		}

		// Return a vector that converts its WCS position to another CoordinateSystem
		public static Vector3d TranslateCoordinates(this Vector3d originalVector, CoordinateSystem from, CoordinateSystem to)
		{
			ResultBuffer fromRb = new ResultBuffer(new TypedValue((int)LispDataType.Int16, (int)from));
			ResultBuffer toRb = new ResultBuffer(new TypedValue((int)LispDataType.Int16, (int)to));

			double[] result = new double[3];
			// Flag 1 treats the input as a displacement, so only axis rotation applies. In the
			// same UCS, vector (1,0,0) stays (1,0,0).
			acedTrans(originalVector.ToArray(), fromRb.UnmanagedObject, toRb.UnmanagedObject, 1, result);
			return new Vector3d(result);
		}

		public static Matrix3d GetUcsMatrix(this Database db)
		{
			Point3d ucsBasePnt;
			Vector3d ucsXAxis;
			Vector3d ucsYAxis;

			// In paper space the PUCS origin and axes are used; otherwise the model space UCS
			// values are used.
			if (IsPaperSpace(db))
			{
				ucsBasePnt = db.Pucsorg;
				ucsXAxis = db.Pucsxdir;
				ucsYAxis = db.Pucsydir;
			}
			else
			{
				ucsBasePnt = db.Ucsorg;
				ucsXAxis = db.Ucsxdir;
				ucsYAxis = db.Ucsydir;
			}
			// Z is derived as X cross Y, giving a right-handed frame.
			Vector3d ucsZAxis = ucsXAxis.CrossProduct(ucsYAxis);
			// Aligns the world frame onto the UCS, so the matrix maps UCS coordinates to WCS. With
			// UCS origin (10,20,0) and world-aligned axes it is a translation by (10,20,0), taking
			// UCS (1,1,0) to WCS (11,21,0).
			return Matrix3d.AlignCoordinateSystem(
								Point3d.Origin,
								Vector3d.XAxis,
								Vector3d.YAxis,
								Vector3d.ZAxis,
								ucsBasePnt,
								ucsXAxis,
								ucsYAxis,
								ucsZAxis);
		}

		public static Vector3d GetUcsZAxis(this Database db)
		{
			// Reads the Z axis from the UCS matrix's coordinate system.
			return db.GetUcsMatrix().CoordinateSystem3d.Zaxis;
		}

		public static Plane GetUcsPlane(this Database db)
		{
			Matrix3d ucsMat = db.GetUcsMatrix();
			CoordinateSystem3d ucsCoordinate3d = ucsMat.CoordinateSystem3d;
			// The plane passes through the UCS origin and is spanned by the UCS X and Y axes.
			return new Plane(ucsCoordinate3d.Origin, ucsCoordinate3d.Xaxis, ucsCoordinate3d.Yaxis);
		}

		public static Matrix3d GetUcsToWcsOriginMatrix(this Point3d wcsBasePt, Database db)
		{
			//Get current UCS matrix
			Matrix3d ucsToWcsMatrix = db.GetUcsMatrix();
			//Coordinate origin effect
			Point3d ucsToWcsEffectPoint = ucsToWcsMatrix.CoordinateSystem3d.Origin;
			// The frame origin is moved by wcsBasePt. Example: UCS origin (10,0,0) with
			// world-aligned axes and base (5,5,0) gives (15,5,0); the resulting matrix is a
			// translation by (-15,-5,0), mapping (15,5,0) to (0,0,0).
			ucsToWcsEffectPoint += wcsBasePt.GetAsVector();
			// Align coordinate system after moving origin
			ucsToWcsMatrix = Matrix3d.AlignCoordinateSystem(
													ucsToWcsEffectPoint,
													ucsToWcsMatrix.CoordinateSystem3d.Xaxis,
													ucsToWcsMatrix.CoordinateSystem3d.Yaxis,
													ucsToWcsMatrix.CoordinateSystem3d.Zaxis,
													Point3d.Origin,
													Vector3d.XAxis,
													Vector3d.YAxis,
													Vector3d.ZAxis);
			return ucsToWcsMatrix;
		}

		// This function returns the X axis of the arbitrary axis 
		// (a 3d axis that is non-parallel to any axis of current CoordSys)
		// when given its Z axis and origin. 
		// See the AutoCAD .NET API help for more about the arbitrary axis algorithm.
		public static Vector3d GetEcsXAxis(this Vector3d ecsZAxis)
		{
			// Only the X axis of the result is used, so the origin passed is the world origin.
			return GetEcsToWcsMatrix(Point3d.Origin, ecsZAxis).CoordinateSystem3d.Xaxis;
		}

		// Compute an ECS-to-WCS transformation matrix
		public static Matrix3d GetEcsToWcsMatrix(this Point3d origin, Vector3d zAxis)
		{
			//If same with the WCS
			if (zAxis == Vector3d.ZAxis)
				return Matrix3d.Identity;

			// 0.015625 is the 1/64 threshold of the arbitrary axis algorithm. When zAxis is near
			// world Z, X comes from world Y cross zAxis; otherwise from world Z cross zAxis.
			// Example: zAxis (0,0,-1) gives X (-1,0,0), and zAxis (1,0,0) gives X (0,1,0).
			Vector3d vector = (Math.Abs(zAxis.X) < 0.015625 && Math.Abs(zAxis.Y) < 0.015625) ?
								Vector3d.YAxis.CrossProduct(zAxis) :
								Vector3d.ZAxis.CrossProduct(zAxis);

			// Normalize "axis vector" and create new vector by crossproduct 
			// between what we just computed and zAxis
			Vector3d xAxis = vector.GetNormal();
			// Y completes the frame as zAxis cross X. For zAxis (0,0,-1) and X (-1,0,0) this gives
			// (0,1,0).
			Vector3d yAxis = zAxis.CrossProduct(xAxis).GetNormal();

			// Recontruct the transformation matrix using the origin and computed vectors 
			// via AlignCoordinateSystem() function
			return Matrix3d.AlignCoordinateSystem(
								Point3d.Origin,
								Vector3d.XAxis,
								Vector3d.YAxis,
								Vector3d.ZAxis,
								origin, xAxis, yAxis, zAxis);
		}

		// Transform the UserCoordinateSystem matrix into a matrix representing the WCS
		public static Point3d UcsToWcs(this Point3d pt)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			Matrix3d mat = db.GetUcsMatrix();
			// Applies the UCS matrix of the working database; with UCS origin (10,20,0) and
			// world-aligned axes, (1,1,0) becomes (11,21,0).
			return pt.TransformBy(mat);
		}

		public static Vector3d UcsToWcs(this Vector3d vec)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			Matrix3d mat = db.GetUcsMatrix();
			// Transforming a vector leaves out translation, so only the UCS axes affect the
			// result.
			return vec.TransformBy(mat);
		}

		public static Point3d WcsToUcs(this Point3d pt)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			// The inverse matrix maps WCS back to UCS, so WcsToUcs(UcsToWcs(p)) returns p up to
			// rounding.
			return pt.TransformBy(db.GetUcsMatrix().Inverse());
		}

		public static Vector3d WcsToUcs(this Vector3d vec)
		{
			Database db = HostApplicationServices.WorkingDatabase;
			return vec.TransformBy(db.GetUcsMatrix().Inverse());
		}

		public static void UcsToWcs(this ObjectId entId)
		{
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				Entity ent = trans.GetObject(entId, OpenMode.ForWrite) as Entity;
				// The matrix comes from the entity's own database, and the entity is changed in
				// place.
				Matrix3d mat = ent.Database.GetUcsMatrix();
				ent.TransformBy(mat);
				trans.Commit();
			}
		}

		public static void UcsToWcs(this ObjectIdCollection entIds)
		{
			// An empty collection returns before entIds[0] is read. The matrix is taken once from
			// the first id's database and applied to every entity.
			if (entIds.Count <= 0) return;
			Matrix3d mat = entIds[0].Database.GetUcsMatrix();
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				foreach (ObjectId entId in entIds)
				{
					Entity ent = trans.GetObject(entId, OpenMode.ForWrite) as Entity;
					ent.TransformBy(mat);
				}
				trans.Commit();
			}
		}

		public static void WcsToUcs(this ObjectId entId)
		{
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				Entity ent = trans.GetObject(entId, OpenMode.ForWrite) as Entity;
				// Uses the inverse of the UCS matrix, so the entity is moved by the opposite of
				// what UcsToWcs does.
				Matrix3d mat = ent.Database.GetUcsMatrix().Inverse();
				ent.TransformBy(mat);
				trans.Commit();
			}
		}

		public static void WcsToUcs(this ObjectIdCollection entIds)
		{
			if (entIds.Count <= 0) return;
			// As in the UcsToWcs collection overload, the inverse matrix is taken from the first
			// id's database and used for all entities.
			Matrix3d mat = entIds[0].Database.GetUcsMatrix().Inverse();
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				foreach (ObjectId entId in entIds)
				{
					Entity ent = trans.GetObject(entId, OpenMode.ForWrite) as Entity;
					ent.TransformBy(mat);
				}
				trans.Commit();
			}
		}

		#endregion
		////////////////////////////////////////////////////////////////
		#region symbol tools
		///This file contains static functions to work with symbol (layers, block references, linetypes ...) tables.
		
		//gibt objektID der Symboltable von verschiedenen Typen Symbolen.
		public static ObjectId GetSymbolTableId(Type classType, Database db)
		{

			// Compares exact types, so classType must be one of these record classes itself.
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)) return db.BlockTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.DimStyleTableRecord)) return db.DimStyleTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)) return db.LayerTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.LinetypeTableRecord)) return db.LinetypeTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.TextStyleTableRecord)) return db.TextStyleTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.RegAppTableRecord)) return db.RegAppTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.UcsTableRecord)) return db.UcsTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.ViewTableRecord)) return db.ViewTableId;
			if (classType == typeof(Autodesk.AutoCAD.DatabaseServices.ViewportTableRecord)) return db.ViewportTableId;
			// Unlisted types get a default ObjectId, which is ObjectId.Null.
			return new ObjectId();
		}

		//Gibt ObjektID des symboltalbleEntries von verschiedenen Typ abhängig von der Klasse zurück
		public static ObjectId GetSymbolTableRecId(Type classType, string symName, Database db)
		{
			// The table is chosen by classType; the record id stays Null when the table has no
			// entry named symName.
			ObjectId tabId = GetSymbolTableId(classType, db);
			ObjectId symId = new ObjectId();
			TransactionManager transMngr = db.TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				SymbolTable st = (SymbolTable)trans.GetObject(tabId, OpenMode.ForRead);
				if (st.Has(symName))
				{
					symId = st[symName];
				}
				trans.Commit();
			}
			return symId;
		}

		public static bool SymbolTableRecExists(Type classType, string symName, Database db)
		{
			// Only reads the table, returning whether symName is present.
			bool exists = false;
			ObjectId tabId = GetSymbolTableId(classType, db);
			TransactionManager transMngr = db.TransactionManager;
			using (Transaction trans = transMngr.StartTransaction())
			{
				SymbolTable st = (SymbolTable)trans.GetObject(tabId, OpenMode.ForRead);
				exists = st.Has(symName);
				trans.Commit();
			}
			return exists;
		}

		public static ObjectId GetOrLoadLinetypeId(string ltypeName, Database db)
		{
			// Example: for "DASHED", if the name is not in the table yet, acad.lin is loaded and
			// the table checked again, then acadiso.lin, then ltypeshp.lin; the first file that
			// makes the name appear ends the search.
			ObjectId ltId = GetSymbolTableRecId(typeof(LinetypeTableRecord), ltypeName, db);
			if (ltId.IsNull)
			{
				string[] ltFileNames = { "acad.lin", "acadiso.lin", "ltypeshp.lin" };
				foreach (string ltFileName in ltFileNames)
				{
					db.LoadLineTypeFile(ltypeName, ltFileName);
					ltId = GetSymbolTableRecId(typeof(LinetypeTableRecord), ltypeName, db);
					if (!ltId.IsNull)
					{
						return ltId;
					}
				}
				Editor.WriteMessage(string.Format("\nERROR: Could not load linetype \"{0}\", using CONTINUOUS instead.", ltypeName));
				// Reached only when none of the three files produced the name; the message is
				// written and the Continuous linetype id is returned instead.
				ltId = db.ContinuousLinetype;
			}
			return ltId;
		}

		public static bool SymbolTableRecExists(Type classType, string name)
		{
			// The table comes from the working Database property, while the transaction comes from
			// the active document's manager.
			ObjectId tabId = GetSymbolTableId(classType, Database);
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				SymbolTable st = trans.GetObject(tabId, OpenMode.ForRead) as SymbolTable;
				// Returning inside the using block disposes this read-only transaction without
				// commit.
				return st.Has(name);
			}
		}

		public static void AddNewSymbolRec(this Database db, SymbolTableRecord newRec)
		{
			// The table is chosen from newRec's runtime type; for example, a LayerTableRecord goes
			// into the layer table.
			ObjectId tabId = GetSymbolTableId(newRec.GetType(), db);
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				SymbolTable st = (SymbolTable)trans.GetObject(tabId, OpenMode.ForWrite);
				st.Add(newRec);
				trans.AddNewlyCreatedDBObject(newRec, true);
				trans.Commit();
			}
		}

		// Get a symbol name given its object id
		public static string SymbolIdToName(ObjectId symId)
		{
			// Stays null when symId is not a symbol table record.
			string name = null;
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				DBObject obj = trans.GetObject(symId, OpenMode.ForRead);
				SymbolTableRecord symRec = obj as SymbolTableRecord;
				if (symRec != null)
				{
					name = symRec.Name;
				}
			}
			return name;
		}

		public static bool IsOnLockedLayer(Entity ent)
		{
			using (Transaction trans = TransactionManager.StartTransaction())
			{
				// Reads the lock flag of the entity's layer through a short read-only transaction.
				LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(ent.LayerId, OpenMode.ForRead);
				return ltr.IsLocked;
			}
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region Win32 API imports

		/// <summary>
		/// Selects the focus window.
		/// </summary>
		public static void SetFocusToWindow(this Window window)
		{
			// Passes the window's handle to SetFocus.
			SetFocus(window.Handle);
		}

		#endregion
		/////////////////////////////////////////////////////////////////
		#region WblockCloneObjects
		
		// Wblock clone a DBObject
		public static void WblockCloneObjects(this Database db, 
												DBObject[] objs, ObjectId id,
												DuplicateRecordCloning cloning)
		{
			// db is the database the objects come from and id is the owner in the destination.
			// idMap is local, so the old-to-new id pairs are not handed back, and deferred
			// translation is off.
			ObjectIdCollection ids = new ObjectIdCollection();
			IdMapping idMap = new IdMapping();
			foreach (DBObject obj in objs)
			{
				ids.Add(obj.ObjectId);
			}
			db.WblockCloneObjects(ids, id, idMap, cloning, false);
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Check and return the id of special symbol table of database
		public static ObjectId ModelSpaceId(this Database db)
		{
			// Each of these wrappers forwards to SymbolUtilityServices so the id can be read as an
			// extension call on a Database.
			return SymbolUtilityServices.GetBlockModelSpaceId(db);
		}

		public static ObjectId PaperSpaceId(this Database db)
		{
			return SymbolUtilityServices.GetBlockPaperSpaceId(db);
		}

		public static ObjectId LayerDefpointsId(this Database db)
		{
			return SymbolUtilityServices.GetLayerDefpointsId(db);
		}
		public static ObjectId LayerZeroId(this Database db)
		{
			return SymbolUtilityServices.GetLayerZeroId(db);
		}

		public static ObjectId LinetypeByBlockId(this Database db)
		{
			return SymbolUtilityServices.GetLinetypeByBlockId(db);
		}

		public static ObjectId LinetypeByLayerId(this Database db)
		{
			return SymbolUtilityServices.GetLinetypeByLayerId(db);
		}

		public static ObjectId LinetypeContinuousId(this Database db)
		{
			return SymbolUtilityServices.GetLinetypeContinuousId(db);
		}

		public static ObjectId RegAppAcadId(this Database db)
		{
			return SymbolUtilityServices.GetRegAppAcadId(db);
		}

		public static ObjectId TextStyleStandardId(this Database db)
		{
			return SymbolUtilityServices.GetTextStyleStandardId(db);
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		#region Redraw mode and layer display tools
		
		public enum RedrawMode
		{
		  /// <summary>
		  /// These integers are passed unchanged to acedRedraw as its mode.
		  /// </summary>
		  RedrawEntity     = 1,
		  UndrawEntity     = 2,
		  HighlightEntity  = 3,
		  UnHighlightEntity= 4
		}
		
		/// <summary>
		/// Converts a line weight to its display width in pixels.
		/// </summary>
		public static int LineWeightToPixel (this Editor ed, LineWeight lineWeight)
		{
			// Forwards to LayerUtilities; the Editor parameter only provides the extension syntax.
			return LayerUtilities.LineWeightToPixel(lineWeight);
		}
		
		/// <summary>
		/// Make layers to regenerate
		/// </summary>
		public static void RegenLayers(this Editor ed, ObjectId[] layers){
			// Marks the given layers with LayerUtilities.RegenPending.
			LayerUtilities.RegenLayers(layers, LayerUtilities.RegenPending);
		}
		#endregion
		/////////////////////////////////////////////////////////////////
		#region First and Last
		
		///The objectID of the last entity successfully added to the drawing database. 
		public static ObjectId EntLast(this Database db)
		{
			ObjectId entId;
			unsafe
			{
				ads_name entName = new ads_name();
				// The last entity comes back as an ads_name and is converted to an ObjectId.
				acdbEntLast(&entName);
				acdbGetObjectId(out entId, &entName);
			}
			return entId;
		}
		
		///The ObjectID of the first entity in the drawing database object. 
		public static ObjectId EntFirst(this Database db)
		{
			ObjectId entId;
			unsafe
			{
				ads_name entName = new ads_name();
				// A null starting name asks for the first entity in the drawing.
				acdbEntNext(null, &entName);
				acdbGetObjectId(out entId, &entName);
			}
			return entId;
		}
		#endregion

		/////////////////////////////////////////////////////////////////
		#region Next entity

		/// <summary>
		/// Get next object from dataBase, based on current ObjectId
		/// </summary>
		public static ObjectId EntNext(this Database db, ObjectId entId)
		{
			ObjectId nextEntId;
			unsafe
			{
				ads_name enta = new ads_name();
				ads_name entb = new ads_name();
				// Converts the current id to an ads_name, asks for the entity after it, and
				// converts the answer back to an ObjectId.
				acdbGetAdsName(&enta, entId);
				acdbEntNext(&enta, &entb);
				acdbGetObjectId(out nextEntId, &entb);
			}
			return nextEntId;
		}

		#endregion
	}
}
