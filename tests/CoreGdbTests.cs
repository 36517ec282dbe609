/*
 * Each test opens the geodatabase again through Open and reads rows by OBJECTID through Row, so no
 * edit, selection or cursor carries over from one test to the next. The Oids helpers drain a
 * cursor into an array in the order the cursor gives, which lets expected orders and filters be
 * compared directly. The ArcMap tests build an application or document in memory, add feature
 * layers over POINTS, and check lookup and selection. Sorting tests wrap rows in SortableRow and
 * sort them with ArrayList.Sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using GTK.WELRITIA.Core;
using Xunit;

namespace Tests
{
	/// <summary>
	/// GTK.WELRITIA.Core's geodatabase and ArcMap jobs on one stand-in geodatabase: five point
	/// features whose every field sorts them in another order, KIND coded by the KINDS domain.
	/// </summary>
	public class CoreGdbTests
	{
		/// <summary>
		/// Point coordinates are x y z text in SHAPE; KIND 10 on OBJECTID 2 has no coded value in
		/// KINDS, and TILA exists only as a domain that no field uses.
		/// </summary>
		internal static readonly string Gdb = TestGdb.Create("core.mdb", @"
			CREATE TABLE POINTS(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, KIND INTEGER, DEPTH REAL, NAME TEXT, SEEN DATE, NOTE TEXT, SHAPE TEXT);
			INSERT INTO POINTS VALUES
				(1, 'g1', 3, 2.5, 'Oja', '2021-03-04 00:00:00', 'kallio', '100 100 0'),
				(2, 'g2', 10, 0.75, 'Aho', '2020-11-30 00:00:00', NULL, '200 200 0'),
				(9, 'g9', 1, 12.25, 'Suo', '2019-06-15 00:00:00', 'x', '300 300 0'),
				(10, 'g10', 2, 3, 'Kivi', '2021-01-10 00:00:00', 'y', '400 400 0'),
				(11, 'g11', 4, 1.5, 'Harju', '2020-02-01 00:00:00', 'z', '500 500 0');
			CREATE TABLE GDB_FeatureClasses(Name TEXT, FeatureDataset TEXT, SpatialReference TEXT);
			INSERT INTO GDB_FeatureClasses VALUES('POINTS', NULL, 'EUREF_FIN_TM35FIN');
			CREATE TABLE GDB_CodedValues(Domain TEXT, Code, Name TEXT);
			INSERT INTO GDB_CodedValues VALUES('KINDS', 1, 'Kallio'), ('KINDS', 2, 'Lohkare'), ('KINDS', 3, 'Moreeni'), ('KINDS', 4, 'Savi'), ('TILA', 'A', 'Aktiivinen');
			CREATE TABLE GDB_FieldDomains(TableName TEXT, FieldName TEXT, Domain TEXT);
			INSERT INTO GDB_FieldDomains VALUES('POINTS', 'KIND', 'KINDS');
			CREATE TABLE PLAIN(OBJECTID INTEGER PRIMARY KEY, NAME TEXT);
			INSERT INTO PLAIN VALUES(1, 'b'), (2, NULL), (3, 'a'), (4, NULL);");

		// Strictly holds the points of OBJECTID 2, 9 and 10.
		static readonly IEnvelope Crop = new EnvelopeClass { XMin = 150, YMin = 150, XMax = 450, YMax = 450 };

		internal static IWorkspace Open() => GDB.open_pGDB_Workspace(Gdb);

		/// <summary>
		/// Takes the first row of a filtered table cursor, so the OBJECTID must exist in POINTS.
		/// </summary>
		static IRow Row(int oid) => Utilities.GetCursorFromTable(Open(), "POINTS", "OBJECTID = " + oid).NextRow();

		static int[] Oids(ICursor cursor)
		{
			var oids = new List<int>();
			// The loop ends on the first null from NextRow, which is how a cursor reports its end.
			for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
			{
				oids.Add(row.OID);
			}
			return oids.ToArray();
		}

		static int[] Oids(IFeatureCursor cursor)
		{
			var oids = new List<int>();
			for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
			{
				oids.Add(feature.OID);
			}
			return oids.ToArray();
		}

		[Theory]
		[InlineData("open_ArcSDE_Workspace(properties)", true)]
		[InlineData("open_ArcSDE_Workspace(path)", true)]
		[InlineData("open_pGDB_Workspace", true)]
		[InlineData("open_ArcSdeWorkspaceFromString", false)]
		[InlineData("OpenFromFileArcSdeWorkspace", false)]
		[InlineData("open_FileGeodatabase_workspace", false)]
		public void OpenersOpenTheFileAndFailOnAMissingOne(string opener, bool swallowsErrors)
		{
			// The two SDE overloads and the connection-string opener get the file path through
			// their own parameters, so every opener in the table can be pointed at the test file.
			var openers = new Dictionary<string, Func<string, IWorkspace>>
			{
				{ "open_ArcSDE_Workspace(properties)", p => GDB.open_ArcSDE_Workspace("gis", "5151", "user", "secret", p, "SDE.DEFAULT") },
				{ "open_ArcSDE_Workspace(path)", GDB.open_ArcSDE_Workspace },
				{ "open_pGDB_Workspace", GDB.open_pGDB_Workspace },
				{ "open_ArcSdeWorkspaceFromString", p => GDB.open_ArcSdeWorkspaceFromString("SERVER=gis;DATABASE=" + p) },
				{ "OpenFromFileArcSdeWorkspace", GDB.OpenFromFileArcSdeWorkspace },
				{ "open_FileGeodatabase_workspace", GDB.open_FileGeodatabase_workspace },
			};
			Func<string, IWorkspace> open = openers[opener];
			// The missing file sits beside the real one, so only its absence differs between the
			// two calls.
			string missing = Path.Combine(Path.GetDirectoryName(Gdb), "missing.mdb");

			Assert.NotNull(((IFeatureWorkspace)open(Gdb)).OpenFeatureClass("POINTS"));
			// Three openers report failure with null and the rest let the exception out, as the
			// InlineData flags say.
			if (swallowsErrors)
			{
				Assert.Null(open(missing));
			}
			else
			{
				Assert.ThrowsAny<Exception>(() => open(missing));
			}
		}

		[Fact]
		public void CancelledPickersGiveNull()
		{
			int cancelled = 0;
			// The timer ticks on the UI thread while each picker's modal dialog runs, which lets
			// it close the dialog that would otherwise block the test.
			using (var owner = new Form())
			using (var cancelling = new System.Windows.Forms.Timer { Interval = 100 })
			{
				cancelling.Tick += (sender, e) =>
				{
					// ToList copies the matching forms first, because closing a dialog changes
					// Application.OpenForms during the loop.
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(o => o.Text == "Valitse").ToList())
					{
						cancelled++;
						// Setting DialogResult on a modal form closes it with that result.
						dialog.DialogResult = DialogResult.Cancel;
					}
				};
				cancelling.Start();

				Assert.Null(GDB.SelectAndOpenGeodatabase(owner, "Valitse"));
				Assert.Null(GDB.SelectAndOpenPersonalGDB(owner, "Valitse"));
			}
			// Two closings mean each picker showed exactly one dialog titled Valitse.
			Assert.Equal(2, cancelled);
		}

		[Fact]
		public void HashFollowsTheAttributesAndThePoint()
		{
			// Every call reads the feature afresh, so the edits to renamed and moved never reach
			// the baseline.
			Func<IFeature> first = () => Utilities.GetFirstFeature(Open(), "POINTS", "OBJECTID = 1");
			string hash = GDB.GetHash(first());
			IFeature renamed = first();
			renamed.set_Value(renamed.Fields.FindField("NAME"), "Oja2");
			IFeature moved = first();
			// Moves the point by only 0.5 in Y, so the hash must react to a small change of the
			// shape.
			moved.Shape = new PointClass { X = 100, Y = 100.5 };

			// A second read of the unchanged feature must give the same hash.
			Assert.Equal(hash, GDB.GetHash(first()));
			Assert.NotEqual(hash, GDB.GetHash(renamed));
			Assert.NotEqual(hash, GDB.GetHash(moved));
		}

		[Fact]
		public void TableCursorTakesAWhereClauseAndDropsTheOwner()
		{
			IWorkspace local = Open();

			// The owner prefix is dropped; KIND below 3 leaves OBJECTID 9 (KIND 1) and 10 (KIND
			// 2).
			Assert.Equal(new[] { 9, 10 }, Oids(Utilities.GetCursorFromTable(local, "owner.POINTS", "KIND < 3")));
			Assert.Equal(new[] { 1, 2, 9, 10, 11 }, Oids(Utilities.GetCursorFromTable(local, "POINTS", null)));
			// An unknown table gives null here, while the feature class version at the end of the
			// next test throws.
			Assert.Null(Utilities.GetCursorFromTable(local, "NOPE", null));
		}

		[Fact]
		public void FeatureCursorTakesAWhereClauseAndACrop()
		{
			IWorkspace local = Open();

			// KIND below 4 matches 1 (3), 9 (1) and 10 (2); OBJECTID 2 has KIND 10 and 11 has KIND
			// 4.
			Assert.Equal(new[] { 1, 9, 10 }, Oids(Utilities.GetCursorFromFeatureClass(local, "owner.POINTS", "KIND < 4")));
			Assert.Equal(new[] { 1, 9, 10 }, Oids(Utilities.GetCursorFromFeatureClass(local, "db.owner.POINTS", "KIND < 4")));
			// The crop removes OBJECTID 1 at 100 100, leaving 9 and 10.
			Assert.Equal(new[] { 9, 10 }, Oids(Utilities.GetCursorFromFeatureClass(local, "POINTS", "KIND < 4", Crop)));
			Assert.ThrowsAny<Exception>(() => Utilities.GetCursorFromFeatureClass(local, "NOPE", null));
		}

		[Fact]
		public void SelectionSetsAndCountsTakeAWhereClauseAndACrop()
		{
			IWorkspace local = Open();

			// Where clause and crop together leave 9 and 10, hence a count of two.
			Assert.Equal(2, Utilities.GetSelectionsetFromFeatureClass(local, "owner.POINTS", "KIND < 4", Crop, esriSelectionType.esriSelectionTypeIDSet).Count);
			Assert.Equal(3, Utilities.GetObjectCountFromFeatureClass(local, "db.owner.POINTS", "KIND < 4", null));
			// The crop alone keeps 2, 9 and 10.
			Assert.Equal(3, Utilities.GetObjectCountFromFeatureClass(local, "POINTS", null, Crop));
			// Only OBJECTID 1 has KIND 3, so four of the five remain.
			Assert.Equal(4, Utilities.GetObjectCountFromFeatureClass(local, "POINTS", "KIND <> 3", null));
		}

		[Fact]
		public void FirstFeatureIsTheMatchOrNull()
		{
			Assert.Equal(9, Utilities.GetFirstFeature(Open(), "POINTS", "NAME = 'Suo'").OID);
			Assert.Null(Utilities.GetFirstFeature(Open(), "POINTS", "NAME = 'Ei'"));
		}

		static IFeatureLayer Layer(string name) => new FeatureLayerClass { Name = name, FeatureClass = ((IFeatureWorkspace)Open()).OpenFeatureClass("POINTS") };

		[Fact]
		public void SelectionGeometryIsTheFirstSelectedElementsOrNull()
		{
			var app = new ApplicationClass();
			var graphics = (IGraphicsContainerSelect)((IMxDocument)app.Document).FocusMap;
			// No element is selected yet.
			Assert.Null(Utilities.GetSelectionGeometry(app));

			graphics.SelectElement(new ElementClass { Geometry = Crop });
			// With two selected elements, the result is the first one's geometry, the very Crop
			// instance.
			graphics.SelectElement(new ElementClass { Geometry = new PointClass() });
			Assert.Same(Crop, Utilities.GetSelectionGeometry(app));
		}

		[Fact]
		public void FeatureLayerIsFoundByItsName()
		{
			var app = new ApplicationClass();
			IMap map = ((IMxDocument)app.Document).FocusMap;
			IFeatureLayer points = Layer("Pisteet");
			// The group layer carries the name Muut but is no feature layer, so that lookup gives
			// null.
			map.AddLayer(new GroupLayerClass { Name = "Muut" });
			map.AddLayer(points);

			Assert.Same(points, Utilities.GetFeatureLayerByName(app, "Pisteet"));
			Assert.Null(Utilities.GetFeatureLayerByName(app, "Muut"));
			Assert.Null(Utilities.GetFeatureLayerByName(app, "Ei"));
		}

		[Fact]
		public void SwitchSelectionSelectsTheOthers()
		{
			var app = new ApplicationClass();
			IMap map = ((IMxDocument)app.Document).FocusMap;
			IFeatureLayer points = Layer("Pisteet"), other = Layer("Muut");
			map.AddLayer(other);
			map.AddLayer(points);
			// Two of the five points are selected before the switch.
			ISelectionSet before = points.FeatureClass.Select(new QueryFilterClass { WhereClause = "OBJECTID IN (2, 9)" }, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
			((IFeatureSelection)points).SelectionSet = before;

			// Switching must select the other three, 1, 10 and 11.
			ArcMap.SwitchSelection(app, "Pisteet");

			ISelectionSet after = ((IFeatureSelection)points).SelectionSet, kept;
			// The difference after minus before keeps all three, so none of the earlier selection
			// survives.
			after.Combine(before, esriSetOperation.esriSetDifference, out kept);
			Assert.Equal(3, after.Count);
			Assert.Equal(3, kept.Count);
			// The other layer's selection is untouched.
			Assert.Equal(0, ((IFeatureSelection)other).SelectionSet.Count);
		}

		[Fact]
		public void LayerIsFoundAtTopLevelAndInAGroup()
		{
			var doc = new MxDocumentClass();
			var group = new GroupLayerClass { Name = "Ryhmä" };
			IFeatureLayer towns = Layer("Kunnat"), points = Layer("Pisteet");
			// Pisteet sits only inside the group, so finding it needs the lookup to descend into
			// group layers.
			group.Add(points);
			doc.FocusMap.AddLayer(group);
			doc.FocusMap.AddLayer(towns);

			Assert.Same(towns, ArcMap.GetLayerByName(doc, "Kunnat"));
			Assert.Same(points, ArcMap.GetLayerByName(doc, "Pisteet"));
			Assert.Null(ArcMap.GetLayerByName(doc, "Ei"));
		}

		[Fact]
		public void DomainIsFoundByNameInAnyCase()
		{
			Assert.Equal("KINDS", Domains.GetDomainByName(Open(), "KINDS").Name);
			// The lower-case name still finds TILA.
			Assert.Equal("TILA", Domains.GetDomainByName(Open(), "tila").Name);
			Assert.Null(Domains.GetDomainByName(Open(), "NOPE"));
		}

		[Fact]
		public void FieldGivesItsDomainAndTheCodeOfAName()
		{
			IRow row = Row(1);
			var kinds = (ICodedValueDomain)Fields.GetDomain(row, "KIND");

			Assert.Equal("KINDS", ((IDomain)kinds).Name);
			Assert.Null(Fields.GetDomain(row, "NAME"));
			// Maps a coded name back to its code as text; an unknown name gives an empty string.
			Assert.Equal("4", Fields.GetDomainValue(kinds, "Savi"));
			Assert.Equal("", Fields.GetDomainValue(kinds, "Hiekka"));
			// This overload finds the domain through the row's field before mapping Moreeni to 3.
			Assert.Equal("3", Fields.GetDomainValue(row, "KIND", "Moreeni"));
		}

		[Fact]
		public void FieldValueReadsAsText()
		{
			IRow oja = Row(1), aho = Row(2);

			// KIND 3 shows as its coded name Moreeni with the suffix added.
			Assert.Equal("Moreeni m", FieldValueHelper.FieldValueToString(oja, "KIND", "-", " m"));
			// KIND 10 has no name in KINDS, so the default text stands in.
			Assert.Equal("-", FieldValueHelper.FieldValueToString(aho, "KIND", "-", ""));
			// A NULL field gives the default alone, without the suffix.
			Assert.Equal("-", FieldValueHelper.FieldValueToString(aho, "NOTE", "-", " m"));
			// Dates use the current culture's short format, so the expected text is built the same
			// way.
			Assert.Equal(new DateTime(2021, 3, 4).ToShortDateString() + " m", FieldValueHelper.FieldValueToString(oja, "SEEN", "-", " m"));
			Assert.Equal("Oja m", FieldValueHelper.FieldValueToString(oja, "NAME", "-", " m"));
			// A field that does not exist gives n/a, not the default.
			Assert.Equal("n/a", FieldValueHelper.FieldValueToString(oja, "NOPE", "-", " m"));
		}

		// The rows go in last to first, so an unsorted list fails every case.
		static int[] Sorted(Func<IRow, SortableRow> wrap)
		{
			int[] oids = { 11, 10, 9, 2, 1 };
			// ArrayList.Sort orders the wrappers through their IComparable implementation.
			var list = new ArrayList(oids.Select(oid => wrap(Row(oid))).ToList());
			list.Sort();
			return list.Cast<SortableRow>().Select(s => s.Row.OID).ToArray();
		}

		static object Value(IRow row, string field) => row.get_Value(row.Fields.FindField(field));

		/// <summary>
		/// Orders come from the data: DEPTH 0.75, 1.5, 2.5, 3, 12.25; KIND 1, 2, 3, 4, 10
		/// numerically, where text order would put 10 before 2; NAME Aho, Harju, Kivi, Oja, Suo;
		/// SEEN from 2019-06-15 to 2021-03-04.
		/// </summary>
		[Theory]
		[InlineData("DEPTH", new[] { 2, 11, 1, 10, 9 })]
		[InlineData("KIND", new[] { 9, 10, 1, 11, 2 })]
		[InlineData("NAME", new[] { 2, 11, 10, 1, 9 })]
		[InlineData("OBJECTID", new[] { 1, 2, 9, 10, 11 })]
		[InlineData("SEEN", new[] { 9, 11, 2, 10, 1 })]
		public void RowsSortByAField(string field, int[] expected)
		{
			Assert.Equal(expected, Sorted(row => new SortableRow(row, field)));
		}

		[Fact]
		public void RowsSortByAValue()
		{
			// The value constructors must give the same orders as sorting by the DEPTH, KIND and
			// NAME fields.
			Assert.Equal(new[] { 2, 11, 1, 10, 9 }, Sorted(row => new SortableRow(row, (double)Value(row, "DEPTH"))));
			Assert.Equal(new[] { 9, 10, 1, 11, 2 }, Sorted(row => new SortableRow(row, Value(row, "KIND"), false)));
			Assert.Equal(new[] { 2, 11, 10, 1, 9 }, Sorted(row => new SortableRow(row, Value(row, "NAME"), false)));
		}

		// PLAIN has no GDB_ID and two rows without a NAME.
		[Fact]
		public void NullsSortFirstAndEqualEachOther()
		{
			IWorkspace local = Open();
			// Each PLAIN row is fetched through its own cursor before wrapping.
			var list = new ArrayList(Oids(Utilities.GetCursorFromTable(local, "PLAIN", null)).Select(oid =>
				new SortableRow(Utilities.GetCursorFromTable(local, "PLAIN", "OBJECTID = " + oid).NextRow(), "NAME")).ToList());
			list.Sort();

			// Both NULL names come first, ahead of a and b.
			Assert.Equal(new object[] { DBNull.Value, DBNull.Value, "a", "b" }, list.Cast<SortableRow>().Select(r => Value(r.Row, "NAME")));
			// OBJECTID 2 has a NULL NOTE; compared with itself it is equal, and against kallio on
			// OBJECTID 1 it sorts before.
			Assert.Equal(0, new SortableRow(Row(2), "NOTE").CompareTo(new SortableRow(Row(2), "NOTE")));
			Assert.Equal(-1, new SortableRow(Row(2), "NOTE").CompareTo(new SortableRow(Row(1), "NOTE")));
		}

		[Fact]
		public void SortingByAnUnsupportedFieldThrows()
		{
			Exception e = Record.Exception(() => Sorted(row => new SortableRow(row, "SHAPE")));

			// Array sorting wraps an exception thrown by a comparison in
			// InvalidOperationException, so the check accepts the exception itself or its inner
			// one.
			Assert.IsType<InvalidOperationException>(e.InnerException ?? e);
			// Comparing with a bare IRow instead of a SortableRow must fail the cast.
			Assert.Throws<InvalidCastException>(() => new SortableRow(Row(1), "NAME").CompareTo(Row(2)));
		}
	}
}
