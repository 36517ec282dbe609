/*
 * Drives Mobsu's FormMain as a user would: text goes into private boxes found by reflection,
 * buttons are clicked with PerformClick, and Pump runs the message loop until the window reaches
 * the awaited state. Each test builds a mobile SQLite source and a target file from the SQL below
 * with TestGdb.Create. It then checks the item list through Rows, whose cells are source table,
 * source count, target table, target count, kind and state. The copied data is checked with Query
 * over SQLite. A timer answers dialogs raised during a copy by finding them among the open forms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GTK.WELRITIA.Core;
using Mono.Data.Sqlite;
using MobsuLib;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Mobsu's window doing its jobs, driven as a user would, on a mobile SQLite source and a
	/// stand-in target geodatabase.
	/// </summary>
	public class MobsuTests
	{
		// The mobile database: its tables in the order the window lists them (outcrop_point, in
		// lower case, still matches OUTCROP_POINT), then the service tables it leaves out.
		const string SourceSql = @"
CREATE TABLE ROCK_OBSERVATION_POINT(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, NOTE TEXT);
INSERT INTO ROCK_OBSERVATION_POINT VALUES(101, 'r1', 'abcdefghijKLMN'), (102, 'r2', NULL);
CREATE TABLE SAMPLE(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, DATE_ANALYSED TEXT);
CREATE TABLE observation(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, LAT REAL, LON REAL, O_TYPE INTEGER, POSITIONING_METHOD INTEGER, DATE_OBSERVED TEXT);
INSERT INTO observation VALUES(1, 'o1', 61.5, 25.0, 221099, 7, '2020-05-01 10:00:00'), (2, 'o2', 60, 24, 100, 11, NULL), (3, 'o3', 60, 24, 100, 3, NULL);
CREATE TABLE PROFILE_POINT(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, LAT REAL, LON REAL);
INSERT INTO PROFILE_POINT VALUES(1, 'p1', 60.25, 24.5);
CREATE TABLE outcrop_point(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, LAT REAL, LON REAL, PP_GID TEXT);
INSERT INTO outcrop_point VALUES(1, 'c1', NULL, NULL, 'p1');
CREATE TABLE NOTES(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT);
INSERT INTO NOTES VALUES(1, 'n1');
CREATE TABLE EXTRA(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT);
INSERT INTO EXTRA VALUES(1, 'e1');
CREATE TABLE OFFLINELAYERS(x); CREATE TABLE DB_VERSION(x); CREATE TABLE spatial_ref_sys_all(x);
CREATE TABLE spatial_ref_sys_aux(x); CREATE TABLE ElementaryGeometries(x);";

		// The personal geodatabase: tables (NOTES already holds the source's row), a TM35 and a
		// WGS84 feature class in a feature dataset, a standalone feature class, and the two domains.
		const string TargetSql = @"
CREATE TABLE ROCK_OBSERVATION_POINT(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, NOTE VARCHAR(10) NOT NULL, SUSKEPTIBILITY_INSTRUMENT INTEGER, PURPOSE INTEGER, PROCESSED_BY TEXT, SUPERVISOR TEXT, PROJECT_NUMBER TEXT, FUNCTION TEXT);
CREATE TABLE SAMPLE(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, DATE_ANALYSED DATE);
CREATE TABLE BEDROCK_OBSERVATION(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, STYPE INTEGER, POSITIONING_METHOD INTEGER, SPATIAL_ACCURACY INTEGER, DATE_OBSERVED DATE, DATE_PROCESSED DATE, PURPOSE INTEGER, SUSKEPTIBILITY_INSTRUMENT INTEGER, SHAPE TEXT);
CREATE TABLE PROFILE_POINT(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, SHAPE TEXT);
CREATE TABLE OUTCROP_POINT(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, PP_GID TEXT, SHAPE TEXT);
CREATE TABLE NOTES(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT);
INSERT INTO NOTES VALUES(1, 'n1');
CREATE TABLE GDB_FeatureClasses(Name TEXT, FeatureDataset TEXT, SpatialReference TEXT);
INSERT INTO GDB_FeatureClasses VALUES('BEDROCK_OBSERVATION', 'Bedrock', 'EUREF_FIN_TM35FIN'), ('OUTCROP_POINT', 'Bedrock', 'GCS_WGS_1984'), ('PROFILE_POINT', NULL, NULL);
CREATE TABLE GDB_CodedValues(Domain TEXT, Code, Name TEXT);
INSERT INTO GDB_CodedValues VALUES('BCVD_SUSKEPTIBILITY_INSTRUMENT', 1, 'KT-9'), ('BCVD_SUSKEPTIBILITY_INSTRUMENT', 2, 'KT-10'), ('BCVD_PURPOSE_OF_DC', 5, 'Mapping'), ('BCVD_PURPOSE_OF_DC', 6, 'Research');";

		/// <summary>
		/// One row of six counts, in the order ROCK_OBSERVATION_POINT, SAMPLE, BEDROCK_OBSERVATION,
		/// PROFILE_POINT, OUTCROP_POINT, NOTES, which Query joins as "2|0|3|1|1|1".
		/// </summary>
		const string CountSql = "SELECT (SELECT COUNT(*) FROM ROCK_OBSERVATION_POINT), (SELECT COUNT(*) FROM SAMPLE), (SELECT COUNT(*) FROM BEDROCK_OBSERVATION), "
			+ "(SELECT COUNT(*) FROM PROFILE_POINT), (SELECT COUNT(*) FROM OUTCROP_POINT), (SELECT COUNT(*) FROM NOTES)";

		[Fact]
		public void OpensWithNothingListedAndControlsEnabled()
		{
			// A freshly shown window lists nothing and leaves Start and the option group enabled.
			using (FormMain f = Show())
			{
				Assert.Empty(f.lItems);
				Assert.Empty(Rows(f));
				Assert.True(Field<Button>(f, "btnStart").Enabled);
				Assert.True(Field<GroupBox>(f, "groupBox1").Enabled);
			}
		}

		[Fact]
		public void FromListsTheSourceTablesOnceTypingPausesAndMissingFilesAreTold()
		{
			using (FormMain f = Show())
			{
				// The target path does not exist, while the source is a real file.
				Field<TextBox>(f, "tbTarget").Text = "/nonexistent/target.mdb";
				Field<TextBox>(f, "tbSource").Text = TestGdb.Create("source.sqlite", SourceSql);
				// Right after typing the list is still empty; it fills only once the typing pause
				// has passed and messages are pumped.
				Assert.Empty(f.lItems);
				Pump(() => f.lItems.Count > 0);

				Assert.Equal(new[]
				{
					"ROCK_OBSERVATION_POINT|2||0||", "SAMPLE|0||0||", "observation|3||0||", "PROFILE_POINT|1||0||",
					"outcrop_point|1||0||", "NOTES|1||0||", "EXTRA|1||0||"
				}, Rows(f));
				// With no target, the rows show only source names and counts, and the target box's
				// tip reports the missing file.
				Assert.Equal("File not found", Tip(f, "tbTarget"));
				// The controls come back, and Start has no target to copy into.
				Assert.True(Field<Button>(f, "btnStart").Enabled);
				// Clicking Start with no target must return without throwing.
				Field<Button>(f, "btnStart").PerformClick();

				Field<TextBox>(f, "tbSource").Text = "/nonexistent/source.sqlite";
				// A missing source empties the list and shows a tip of its own.
				Pump(() => Tip(f, "tbSource") != null);
				Assert.Equal("File not found", Tip(f, "tbSource"));
				Assert.Empty(f.lItems);
				Assert.True(Field<Button>(f, "btnStart").Enabled);
				Assert.True(Field<GroupBox>(f, "groupBox1").Enabled);
			}
		}

		[Fact]
		public void WithATargetItemsAreMatchedAndTheDomainDropdownsFilled()
		{
			using (FormMain f = Open(TestGdb.Create("source.sqlite", SourceSql), TestGdb.Create("target.mdb", TargetSql)))
			{
				// observation is matched to BEDROCK_OBSERVATION, and outcrop_point matches
				// OUTCROP_POINT despite the case. SAMPLE is Empty, NOTES already holds its row and
				// so counts as Copied, and EXTRA has no target table.
				Assert.Equal(new[]
				{
					"ROCK_OBSERVATION_POINT|2|ROCK_OBSERVATION_POINT|0|Table|Ready", "SAMPLE|0|SAMPLE|0|Table|Empty",
					"observation|3|BEDROCK_OBSERVATION|0|FeatureClass|Ready", "PROFILE_POINT|1|PROFILE_POINT|0|FeatureClass|Ready",
					"outcrop_point|1|OUTCROP_POINT|0|FeatureClass|Ready", "NOTES|1|NOTES|1|Table|Copied", "EXTRA|1||0||"
				}, Rows(f));
				// Each dropdown lists the names of its domain from GDB_CodedValues.
				Assert.Equal(new[] { "KT-9", "KT-10" }, Choices(f, "domdpSusk"));
				Assert.Equal(new[] { "Mapping", "Research" }, Choices(f, "domdpPurpose"));
			}
		}

		[Fact]
		public void StartCopiesTheReadyItemsOnce()
		{
			string target = TestGdb.Create("target.mdb", TargetSql);
			using (FormMain f = Open(TestGdb.Create("source.sqlite", SourceSql), target))
			{
				Field<TextBox>(f, "tbProcessedby").Text = "Tester";
				Field<TextBox>(f, "tbProjectNumber").Text = "P1";
				Field<TextBox>(f, "tbFunction").Text = "F1";
				Field<TextBox>(f, "tbSupervisor").Text = "Boss";
				// With chkSupervisor cleared, its text is not written, so SUPERVISOR stays NULL
				// below.
				Field<CheckBox>(f, "chkSupervisor").Checked = false;
				// Index 1 picks KT-10 and Research, codes 2 and 6.
				Field<DomainDropdown>(f, "domdpSusk").SelectedIndex = 1;
				Field<DomainDropdown>(f, "domdpPurpose").SelectedIndex = 1;

				Field<Button>(f, "btnStart").PerformClick();

				// Every ready item is copied; SAMPLE has no rows, and NOTES keeps its single row.
				Assert.Equal("2|0|3|1|1|1", Query(target, CountSql));
				// NOTE is cut to its VARCHAR(10) length, giving abcdefghij, and the second row's
				// null NOTE is stored empty. Instrument code 2 is written here, while PURPOSE
				// stays NULL.
				Assert.Equal("abcdefghij|2|NULL|Tester|NULL|P1|F1;|2|NULL|Tester|NULL|P1|F1",
					Query(target, "SELECT NOTE, SUSKEPTIBILITY_INSTRUMENT, PURPOSE, PROCESSED_BY, SUPERVISOR, PROJECT_NUMBER, FUNCTION FROM ROCK_OBSERVATION_POINT"));
				// The test expects O_TYPE 221099 to give STYPE 2 and 100 to give 1, and
				// positioning methods 7, 11 and 3 to give accuracies 8, 7 and NULL. The observed
				// date is also written as DATE_PROCESSED. The unary plus strips the DATE declared
				// type, so the reader returns the stored text rather than a DateTime.
				Assert.Equal("o1|2|8|2020-05-01 10:00:00|2020-05-01 10:00:00|6|NULL;o2|1|7|NULL|NULL|6|NULL;o3|1|NULL|NULL|NULL|6|NULL",
					Query(target, "SELECT GDB_ID, STYPE, SPATIAL_ACCURACY, +DATE_OBSERVED, +DATE_PROCESSED, PURPOSE, SUSKEPTIBILITY_INSTRUMENT FROM BEDROCK_OBSERVATION"));
				// o1's latitude 61.5 and longitude 25.0 land in TM35 at the point the projection
				// tests expect, with z 0.
				double[] xyz = Query(target, "SELECT SHAPE FROM BEDROCK_OBSERVATION WHERE GDB_ID = 'o1'").Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				Assert.Equal(393544.539, xyz[0], 0.001);
				Assert.Equal(6820114.774, xyz[1], 0.001);
				Assert.Equal(0, xyz[2]);
				// PROFILE_POINT has no spatial reference and keeps longitude, then latitude.
				Assert.Equal("24.5 60.25 0", Query(target, "SELECT SHAPE FROM PROFILE_POINT"));
				// c1 has no position of its own, so it takes the position of profile point p1,
				// named by its PP_GID.
				Assert.Equal("c1|p1|24.5 60.25 0", Query(target, "SELECT GDB_ID, PP_GID, SHAPE FROM OUTCROP_POINT"));
				// After the copy, every target count matches its source, and the copied items read
				// Copied.
				Assert.Equal(new[]
				{
					"ROCK_OBSERVATION_POINT|2|ROCK_OBSERVATION_POINT|2|Table|Copied", "SAMPLE|0|SAMPLE|0|Table|Empty",
					"observation|3|BEDROCK_OBSERVATION|3|FeatureClass|Copied", "PROFILE_POINT|1|PROFILE_POINT|1|FeatureClass|Copied",
					"outcrop_point|1|OUTCROP_POINT|1|FeatureClass|Copied", "NOTES|1|NOTES|1|Table|Copied", "EXTRA|1||0||"
				}, Rows(f));

				// A second Start copies nothing more, as every item is now Copied.
				Field<Button>(f, "btnStart").PerformClick();

				Assert.Equal("2|0|3|1|1|1", Query(target, CountSql));
			}
		}

		// The bad date is a DATE_OBSERVED going into BEDROCK_OBSERVATION, which also takes it as
		// DATE_PROCESSED, between ROCK_OBSERVATION_POINT, copied before it in the same run, and
		// the feature classes after it.
		[Theory]
		[InlineData(DialogResult.OK, "2|0|4|1|1|1")]
		[InlineData(DialogResult.Cancel, "0|0|0|0|0|1")]
		public void ABadDateAsksWhetherToGoOn(DialogResult answer, string counts)
		{
			string target = TestGdb.Create("target.mdb", TargetSql);
			// o4's date has month 13 and cannot be read as a date.
			using (FormMain f = Open(TestGdb.Create("source.sqlite", SourceSql + "INSERT INTO observation VALUES(4, 'o4', 60, 24, 100, 3, '2020-13-45 10:00:00');"), target))
			using (var answering = new System.Windows.Forms.Timer { Interval = 100 })
			{
				var asked = new HashSet<Form>();
				// The timer answers the date dialog by setting its DialogResult, which ends the
				// modal loop. asked is a set, so the same dialog seen on several ticks counts
				// once.
				answering.Tick += (s, e) =>
				{
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Text == "Problem with input date");
					if (box != null)
					{
						asked.Add(box);
						box.DialogResult = answer;
					}
				};
				answering.Start();
				Field<Button>(f, "btnStart").PerformClick();
				answering.Stop();

				// The question is asked once, even though the date is meant for two columns.
				Assert.Single(asked);
				// OK copies every row and leaves o4's dates NULL. Cancel undoes the whole run,
				// ROCK_OBSERVATION_POINT included, so only the row already in NOTES remains.
				Assert.Equal(counts, Query(target, CountSql));
				if (answer == DialogResult.OK)
				{
					Assert.Equal("o1|2020-05-01 10:00:00|2020-05-01 10:00:00;o2|NULL|NULL;o3|NULL|NULL;o4|NULL|NULL",
						Query(target, "SELECT GDB_ID, +DATE_OBSERVED, +DATE_PROCESSED FROM BEDROCK_OBSERVATION"));
				}
				else
				{
					// After Cancel, the first item is Ready again with nothing in its target.
					Assert.Equal("ROCK_OBSERVATION_POINT|2|ROCK_OBSERVATION_POINT|0|Table|Ready", Rows(f)[0]);
				}
			}
		}

		// STRIATION, a point table named in upper case, has a row with a position of its own, and
		// observation gets a row with none.
		[Fact]
		public void ARowKeepsItsOwnPositionOrHasNone()
		{
			// STRIATION is added to the target as a WGS84 feature class in the dataset.
			string target = TestGdb.Create("target.mdb", TargetSql + "CREATE TABLE STRIATION(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, SHAPE TEXT); INSERT INTO GDB_FeatureClasses VALUES('STRIATION', 'Bedrock', 'GCS_WGS_1984');");
			using (FormMain f = Open(TestGdb.Create("source.sqlite", SourceSql + "CREATE TABLE STRIATION(OBJECTID INTEGER PRIMARY KEY, GDB_ID TEXT, LAT REAL, LON REAL, PP_GID TEXT);"
				+ "INSERT INTO STRIATION VALUES(1, 's1', 61.5, 25.0, 'p1'); INSERT INTO observation VALUES(4, 'o4', NULL, NULL, 100, 3, NULL);"), target))
			{
				Field<Button>(f, "btnStart").PerformClick();

				// s1 keeps its own position, in longitude-latitude order, rather than that of
				// profile point p1 named by its PP_GID.
				Assert.Equal("s1|25 61.5 0", Query(target, "SELECT GDB_ID, SHAPE FROM STRIATION"));
				// o4 is copied even though it has no position.
				Assert.Equal("o1;o2;o3;o4", Query(target, "SELECT GDB_ID FROM BEDROCK_OBSERVATION"));
			}
		}

		[Fact]
		public void BoxesEnableTheirFieldsAndDroppedFilesFillThePaths()
		{
			string source = TestGdb.Create("source.sqlite", SourceSql), target = TestGdb.Create("target.mdb", TargetSql);
			using (FormMain f = Show())
			{
				string[] boxes = { "chkProcessedby", "chkSupervisor", "chkProjectNumber", "chkFunction", "chkSusk", "chkPurpose" };
				// Each check box is paired with the field at the same index.
				string[] fields = { "tbProcessedby", "tbSupervisor", "tbProjectNumber", "tbFunction", "domdpSusk", "domdpPurpose" };
				for (int i = 0; i < boxes.Length; i++)
				{
					foreach (bool ticked in new[] { false, true })
					{
						Field<CheckBox>(f, boxes[i]).Checked = ticked;
						// Ticking a box enables its field, and clearing it disables the field.
						Assert.Equal(ticked, Field<Control>(f, fields[i]).Enabled);
					}
				}

				// A .txt file is refused on drag enter, while the target file is accepted.
				Assert.Equal(DragDropEffects.None, Drag(f, "FormMain_DragEnter", "notes.txt"));
				Assert.Equal(DragDropEffects.All, Drag(f, "FormMain_DragEnter", target));
				// The target is dropped first, so the source drop, which reloads the list, can
				// match items against it.
				Drag(f, "FormMain_DragDrop", target);
				Assert.Equal(target, Field<TextBox>(f, "tbTarget").Text);
				Drag(f, "FormMain_DragDrop", source);
				Assert.Equal(source, Field<TextBox>(f, "tbSource").Text);
				// The reloaded list matches observation to the dropped target.
				Assert.Equal("observation|3|BEDROCK_OBSERVATION|0|FeatureClass|Ready", Rows(f)[2]);
			}
		}

		static FormMain Show()
		{
			var f = new FormMain();
			bool shown = false;
			f.Shown += (s, e) => shown = true;
			f.Show();
			// Waits for Shown, raised once the form first appears, before any test touches the
			// window.
			Pump(() => shown);
			return f;
		}

		// Types the target, then the source (only From reloads the list), and waits for the list.
		static FormMain Open(string source, string target)
		{
			FormMain f = Show();
			Field<TextBox>(f, "tbTarget").Text = target;
			Field<TextBox>(f, "tbSource").Text = source;
			Pump(() => f.lItems.Count > 0);
			return f;
		}

		/// <summary>
		/// Pumps the message loop every 20 ms until done holds, and fails the test after 20 seconds
		/// instead of hanging.
		/// </summary>
		static void Pump(Func<bool> done)
		{
			DateTime deadline = DateTime.Now.AddSeconds(20);
			while (!done())
			{
				Assert.True(DateTime.Now < deadline, "The window did not get there in time");
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		static T Field<T>(object o, string name)
		{
			// Reads an instance field by name, private or public. A misspelled name gives a null
			// FieldInfo and so a NullReferenceException.
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		// The list as shown: each row's cells joined with "|".
		static string[] Rows(FormMain f)
		{
			return Field<ListView>(f, "objectListView1").Items.Cast<ListViewItem>()
				.Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
		}

		static string[] Choices(FormMain f, string dropdown)
		{
			// The names a DomainDropdown offers, read from its private comboBox1.
			return Field<ComboBox>(Field<DomainDropdown>(f, dropdown), "comboBox1").Items.Cast<object>().Select(o => o.ToString()).ToArray();
		}

		// Mono's ToolTip shows its text in the control kept in tooltip_window, placed at the box
		// it was shown for: the text shown by the given box, or null.
		static string Tip(FormMain f, string box)
		{
			var window = Field<Control>(Field<ToolTip>(f, "toolTip1"), "tooltip_window");
			var tb = Field<TextBox>(f, box);
			// A visible tip counts for this box only if its top lies within 24 pixels of the box's
			// top on screen.
			return window.Visible && Math.Abs(window.Top - tb.PointToScreen(Point.Empty).Y) < 24 ? window.Text : null;
		}

		static DragDropEffects Drag(FormMain f, string handler, string path)
		{
			// Calls a private drag handler with a file drop of the one path, allowing every
			// effect, and returns the effect the handler chose.
			var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
			typeof(FormMain).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { f, e });
			return e.Effect;
		}

		// Rows joined with ";", values with "|", NULL for null.
		static string Query(string path, string sql)
		{
			var rows = new List<string>();
			using (var connection = new SqliteConnection("Data Source=" + path))
			{
				connection.Open();
				using (var command = new SqliteCommand(sql, connection))
				using (var r = command.ExecuteReader())
				{
					while (r.Read())
					{
						// Values are written in the invariant culture so numbers use a point, and
						// a database null becomes NULL.
						rows.Add(string.Join("|", Enumerable.Range(0, r.FieldCount).Select(i => r.IsDBNull(i) ? "NULL" : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture))));
					}
				}
			}
			return string.Join(";", rows);
		}
	}
}
