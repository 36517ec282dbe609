using System;
using System.Data;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using GTK.WELRITIA.Core;
using Mono.Data.Sqlite;

namespace CoreExample
{
	/// <summary>
	/// Makes a small stand-in geodatabase (an SQLite file in the temp folder with a coded-value
	/// domain on KIND), prints its rows with the kinds' names and exports them to Excel; the Excel
	/// stand-in prints the sheet.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			string path = Path.Combine(Path.GetTempPath(), "CoreExample.mdb");
			File.Delete(path);
			using (var connection = new SqliteConnection("Data Source=" + path))
			{
				connection.Open();
				new SqliteCommand(@"
					CREATE TABLE SAMPLES(OBJECTID INTEGER PRIMARY KEY, NAME TEXT, KIND INTEGER, DEPTH REAL);
					INSERT INTO SAMPLES(NAME, KIND, DEPTH) VALUES('Oja', 1, 2.5), ('Aho', 3, 0.75), ('Suo', 2, 12.25);
					CREATE TABLE GDB_CodedValues(Domain TEXT, Code, Name TEXT);
					INSERT INTO GDB_CodedValues VALUES('KINDS', 1, 'Outcrop'), ('KINDS', 2, 'Boulder'), ('KINDS', 3, 'Till');
					CREATE TABLE GDB_FieldDomains(TableName TEXT, FieldName TEXT, Domain TEXT);
					INSERT INTO GDB_FieldDomains VALUES('SAMPLES', 'KIND', 'KINDS');", connection).ExecuteNonQuery();
			}

			IWorkspace workspace = GDB.open_pGDB_Workspace(path);
			string[] fields = { "OBJECTID", "NAME", "KIND", "DEPTH" };
			var table = new DataTable("Samples");
			foreach (string field in fields)
			{
				table.Columns.Add(field);
			}
			ICursor cursor = Utilities.GetCursorFromTable(workspace, "SAMPLES", "DEPTH > 0");
			for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
			{
				DataRow line = table.Rows.Add();
				foreach (string field in fields)
				{
					line[field] = FieldValueHelper.FieldValueToString(row, field, "-", "");
				}
				Console.WriteLine(string.Join("\t", line.ItemArray));
			}

			Console.WriteLine("Export: " + ExcelHelper.CreateExcel(table));
		}
	}
}
