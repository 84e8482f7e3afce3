// Stand-in for AutoCAD's API (Autodesk.AutoCAD.ApplicationServices): one active document and the system variables.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ApplicationServices
{
	public static class Application
	{
		private static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
		{
			{ "CMDECHO", (short)1 },
			{ "PDMODE", (short)0 },
		};

		public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
		public static Window MainWindow { get; } = new Window();

		public static object GetSystemVariable(string name) => systemVariables[name];
		// Kept as these are in AutoCAD: 16-bit integers
		public static void SetSystemVariable(string name, object value) => systemVariables[name] = Convert.ToInt16(value);
	}

	public class DocumentCollection
	{
		public Document MdiActiveDocument { get; } = new Document();
		// True while code runs in the application's context rather than a document's
		public bool IsApplicationContext { get; set; }
	}

	public class Document
	{
		internal Document()
		{
			Editor = new Editor(Database);
		}

		public Database Database { get; } = new Database(true, false);
		public Editor Editor { get; }
		public TransactionManager TransactionManager => Database.TransactionManager;
	}
}
