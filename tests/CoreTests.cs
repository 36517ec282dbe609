/*
 * Exercises GTK.WELRITIA.Core from the outside, one behaviour per test. Salted hashes are rebuilt
 * with the framework's own algorithms and compared byte for byte. Ids and moment strings are
 * matched against the five-character time code that Moment builds. The WinForms controls and the
 * Excel export are driven directly, with private fields read by reflection. The Excel tests run
 * the export inside Capture, which swaps standard output for a writer and keeps a timer ready to
 * close forms left open, so each test asserts on the text the export printed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GTK.WELRITIA.Core;
using Xunit;

namespace Tests
{
	/// <summary>
	/// GTK.WELRITIA.Core's hashes, ids, user names, controls and Excel export.
	/// </summary>
	public class CoreTests
	{
		/// <summary>
		/// Indexed by the value of a time part: 0 gives '1', 9 gives '0' and 10 gives 'a'. The 62
		/// characters cover every month, day, hour, minute and second, the largest being 59. For 4
		/// March 09:30:05, Moment takes indexes 3, 4, 9, 30 and 5, giving "450u6".
		/// </summary>
		const string Characters = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

		// The 5 characters that stand for a moment: month, day, hour, minute and second.
		static string Moment(DateTime t) => new string(new[] { t.Month, t.Day, t.Hour, t.Minute, t.Second }.Select(i => Characters[i]).ToArray());

		/// <summary>
		/// The hashing methods return the digest bytes followed by the salt bytes, Base64-encoded
		/// together, so the salt can be read back from the tail.
		/// </summary>
		static string Base64(byte[] hash, byte[] salt) => Convert.ToBase64String(hash.Concat(salt).ToArray());

		/// <summary>
		/// Algorithm names match regardless of case, and any other name or null falls back to MD5,
		/// as the last two rows show.
		/// </summary>
		[Theory]
		[InlineData("SHA1", "SHA1")]
		[InlineData("sha256", "SHA256")]
		[InlineData("SHA384", "SHA384")]
		[InlineData("SHA512", "SHA512")]
		[InlineData("crc", "MD5")]
		[InlineData(null, "MD5")]
		public void HashIsTheChosenAlgorithmsOverTextAndSaltThenTheSalt(string algorithm, string expected)
		{
			byte[] salt = { 1, 2, 3 };
			// The text holds a non-ASCII letter, so the UTF-8 encoding is checked along with the
			// algorithm.
			byte[] text = Encoding.UTF8.GetBytes("Kallio ä");

			// Expected value: the digest of the text bytes followed by the salt bytes, then the
			// salt appended and the whole Base64-encoded.
			Assert.Equal(Base64(HashAlgorithm.Create(expected).ComputeHash(text.Concat(salt).ToArray()), salt), Utilities.ComputeHash("Kallio ä", algorithm, salt));
		}

		[Fact]
		public void Md5HashHasAZeroSaltAndAMissingSaltIsRandom()
		{
			byte[] zero = { 0 };
			// SHA1 digests are 20 bytes, so whatever follows them in the decoded result is the
			// salt generated for the null argument.
			byte[] salted = Convert.FromBase64String(Utilities.ComputeHash("abc", "SHA1", null));
			byte[] salt = salted.Skip(20).ToArray();

			// ComputeMd5Hash has to equal an MD5 hash salted with the single byte zero.
			Assert.Equal(Base64(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("abc").Concat(zero).ToArray()), zero), Utilities.ComputeMd5Hash("abc"));
			// A generated salt is 4 to 7 bytes long and holds no zero byte.
			Assert.InRange(salt.Length, 4, 7);
			Assert.DoesNotContain((byte)0, salt);
			// Handing the generated salt back in reproduces the same string, so all the randomness
			// comes from the salt.
			Assert.Equal(Convert.ToBase64String(salted), Utilities.ComputeHash("abc", "SHA1", salt));
			// Two calls with no salt differ, as each draws a fresh salt.
			Assert.NotEqual(Utilities.ComputeHash("abc", "SHA1", null), Utilities.ComputeHash("abc", "SHA1", null));
		}

		[Fact]
		public void DateToStringTellsTheMoment()
		{
			// The second may turn between reading the clock and the call, so the result may match
			// the moment before or after.
			DateTime before = DateTime.Now;
			string moment = Utilities.DateToString();

			Assert.Contains(moment, new[] { Moment(before), Moment(DateTime.Now) });
		}

		[Fact]
		public void UserNameAndDomainMakeTheLogonName()
		{
			string domain = Utilities.GetUserDomainName();

			Assert.Equal(Environment.UserName, Utilities.GetUserName());
			Assert.Equal(WindowsIdentity.GetCurrent().Name, (domain == "" ? "" : domain + "\\") + Utilities.GetUserName());
		}

		[Fact]
		public void NewIdHasTheDocumentedShapeAndIsUnique()
		{
			DateTime before = DateTime.Now;
			// A new GDBID's id and the result of GenerateNewID must both follow the same pattern.
			string id = new GDBID().id, other = new GDBID().GenerateNewID();
			// Groups: up to eight leading characters without an underscore, the four-digit year,
			// the five-character moment, then two more five-character blocks of letters and
			// digits.
			const string shape = "^([^_]*)(\\d{4})_([0-9A-Za-z]{5})_[0-9A-Za-z]{5}_[0-9A-Za-z]{5}$";
			Match m = Regex.Match(id, shape);

			Assert.True(m.Success, id);
			// The prefix is the user name cut to eight characters.
			Assert.Equal(Math.Min(8, Environment.UserName.Length), m.Groups[1].Length);
			Assert.Equal(before.Year.ToString(), m.Groups[2].Value);
			// The third block is the moment of creation, allowing for the second turning during
			// the test.
			Assert.Contains(m.Groups[3].Value, new[] { Moment(before), Moment(DateTime.Now) });
			Assert.Matches(shape, other);
			Assert.NotEqual(id, other);
		}

		[Fact]
		public void DropdownInitialisedTwiceGivesTheCodeOfThePickedName()
		{
			var picked = new List<object>();
			using (var dropdown = new DomainDropdown())
			{
				dropdown.InitDomain(CoreGdbTests.Open(), "KINDS");
				// A second InitDomain over the same domain must not list the names twice.
				dropdown.InitDomain(CoreGdbTests.Open(), "KINDS");
				// Subscribing after both inits means only the selection below can raise the event.
				dropdown.ContentsChangedEvent += picked.Add;
				dropdown.SelectedIndex = 2;

				Assert.True(dropdown.Ready);
				Assert.Equal("Moreeni", dropdown.Text);
				// Value is the code behind the picked name: index 2, Moreeni, has code 3.
				Assert.Equal(3, dropdown.Value);
				Assert.Equal(new object[] { 3 }, picked);
				// The second InitDomain listed the names once, not twice.
				var list = (ComboBox)typeof(DomainDropdown).GetField("comboBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dropdown);
				Assert.Equal(new[] { "Kallio", "Lohkare", "Moreeni", "Savi" }, list.Items.Cast<string>());

				// Once unsubscribed, a new selection still updates Value but adds nothing to
				// picked.
				dropdown.ContentsChangedEvent -= picked.Add;
				dropdown.SelectedIndex = 3;
				Assert.Equal(4, dropdown.Value);
				Assert.Single(picked);
			}
			using (var dropdown = new DomainDropdown())
			{
				// A domain that is not found leaves the dropdown not ready and with no value.
				dropdown.InitDomain(CoreGdbTests.Open(), "NOPE");

				Assert.False(dropdown.Ready);
				Assert.Null(dropdown.Value);
			}
		}

		[Fact]
		public void InfoWindowAppendsColouredLinesAndTurnsReadOnly()
		{
			using (var info = new InfoWindow())
			{
				// rtbInfo is private, so it is read by reflection to check the text and the
				// colours.
				var box = (RichTextBox)typeof(InfoWindow).GetField("rtbInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(info);
				// Each colour starts a line: Mono's RichTextBox gives text added mid-line the colour
				// of the text before it.
				info.AddLine("Alku");
				info.AddLine("virhe", Color.Red);
				info.AddText("ok", Color.Green);
				info.ReadOnly = true;

				Assert.Equal("Alku\nvirhe\nok", box.Text);
				// Offsets 0, 5 and 11 are the starts of the three lines, since "Alku\n" is 5
				// characters and "virhe\n" is 6 more. AddLine without a colour writes black.
				Assert.Equal(new[] { Color.Black, Color.Red, Color.Green }.Select(c => c.ToArgb()), new[] { 0, 5, 11 }.Select(i =>
				{
					box.Select(i, 2);
					return box.SelectionColor.ToArgb();
				}));
				Assert.True(info.ReadOnly);
				// Turning ReadOnly on still leaves the background white.
				Assert.Equal(Color.White.ToArgb(), box.BackColor.ToArgb());
			}
		}

		[Fact]
		public void ListViewBecomesADataTable()
		{
			var view = new ListView();
			view.Columns.Add("Nimi");
			view.Columns.Add("Syvyys");
			// The third value has no column to go in and is dropped.
			view.Items.Add(new ListViewItem(new[] { "Oja", "2,5", "ylimääräinen" }));
			// This row has only one value, so its Syvyys cell is DBNull.
			view.Items.Add(new ListViewItem("Aho"));

			DataTable table = ExcelHelper.MakeDataTableFromListView(view);

			Assert.Equal(new[] { "Nimi", "Syvyys" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Equal(new object[] { "Oja", "2,5" }, table.Rows[0].ItemArray);
			Assert.Equal(new object[] { "Aho", DBNull.Value }, table.Rows[1].ItemArray);
		}

		// Runs the action with standard output caught. Should a dialog stay open, it is closed
		// after 30 s so that the test fails instead of hanging.
		static string Capture(Action action)
		{
			TextWriter console = Console.Out;
			var output = new StringWriter();
			// A WinForms timer ticks only while messages are pumped, for example inside a modal
			// dialog's loop, which is where a hang would happen.
			var guard = new System.Windows.Forms.Timer { Interval = 30000 };
			guard.Tick += (sender, e) =>
			{
				guard.Stop();
				// ToList copies the collection first, because closing a form removes it from
				// OpenForms.
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					form.Close();
				}
			};
			Console.SetOut(output);
			guard.Start();
			try
			{
				action();
			}
			finally
			{
				// The finally block restores the console even when the action throws, so later
				// tests still write to the real output.
				guard.Dispose();
				Console.SetOut(console);
			}
			// Line endings become "\n" so the expected strings hold on every platform.
			return output.ToString().Replace("\r\n", "\n");
		}

		[Fact]
		public void CreateExcelFillsASheetPerTableAndClosesItsProgressForm()
		{
			var data = new DataSet("Vienti");
			DataTable points = data.Tables.Add("Pisteet");
			points.Columns.Add("Nimi");
			points.Columns.Add("Syvyys", typeof(double));
			points.Columns.Add("Kpl", typeof(int));
			points.Rows.Add("Oja", 2.5, 3);
			points.Rows.Add("Aho", 0.125, 12);
			DataTable towns = data.Tables.Add("Kunnat");
			towns.Columns.Add("Kunta");
			towns.Rows.Add("Espoo");
			DialogResult result = DialogResult.None;

			// For each table, the captured text holds its name, the header row and then the data
			// rows, with cells separated by tabs.
			string output = Capture(() => result = ExcelHelper.CreateExcel(data, "Vienti", "Odota", null));

			Assert.Equal(DialogResult.OK, result);
			// The export returns OK and leaves no progress form open.
			Assert.Empty(Application.OpenForms);
			// Double cells carry a " [0.000]" number format and print with a decimal point; int
			// and string cells carry no format.
			Assert.Equal("Pisteet\nNimi\tSyvyys\tKpl\nOja\t2.5 [0.000]\t3\nAho\t0.125 [0.000]\t12\nKunnat\nKunta\nEspoo\n", output);
		}

		[Fact]
		public void CreateExcelTakesATableTwiceAndTellsAFailure()
		{
			var data = new DataSet("Muu");
			DataTable points = data.Tables.Add("Pisteet");
			points.Columns.Add("Nimi");
			points.Rows.Add("Oja");
			var results = new List<DialogResult>();
			var told = new List<string>();
			// Every 100 ms the timer closes any open Mono message box, recording its text from the
			// private msgbox_text field.
			var answering = new System.Windows.Forms.Timer { Interval = 100 };
			answering.Tick += (sender, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(o => o.GetType().Name == "MessageBoxForm").ToList())
				{
					told.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
					box.Close();
				}
			};
			answering.Start();

			string output = Capture(() =>
			{
				results.Add(ExcelHelper.CreateExcel(points));
				// The same table can be exported twice in a row.
				results.Add(ExcelHelper.CreateExcel(points));
				// Excel takes no sheet name with a slash.
				results.Add(ExcelHelper.CreateExcel(new DataTable("Pisteet/2021")));
			});
			answering.Dispose();

			// The failed third export prints nothing.
			Assert.Equal("Pisteet\nNimi\nOja\nPisteet\nNimi\nOja\n", output);
			// The failed export also returns OK; the failure is reported only in the message box.
			Assert.Equal(new[] { DialogResult.OK, DialogResult.OK, DialogResult.OK }, results.ToArray());
			Assert.Empty(Application.OpenForms);
			Assert.Equal(new[] { "Tapahtui virhe:\nInvalid sheet name: Pisteet/2021" }, told);
			// The table stays in the DataSet it came from.
			Assert.Same(data, points.DataSet);
		}

		[Fact]
		public void WriteToExcelPrintsTheFirstTableAsTextAndMovesTheProgressBar()
		{
			var data = new DataSet("Raportti");
			DataTable points = data.Tables.Add("Pisteet");
			points.Columns.Add("Nimi");
			points.Columns.Add("Koodi");
			points.Columns.Add("Nähty", typeof(DateTime));
			// "007" keeps its leading zeros only as text, which the apostrophe in the expected
			// output shows.
			points.Rows.Add("Oja", "007", new DateTime(2021, 3, 4, 9, 30, 0));
			points.Rows.Add("Aho", "12", new DateTime(2020, 11, 30, 14, 5, 0));
			var bar = new ProgressBar();
			var print = new PrintToExcel();
			print.SetProgressBar(bar);
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			string output;

			try
			{
				// The export runs in en-US and gives the user's culture back.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
				output = Capture(() => print.WriteToExcel(data));
				// The caller's culture is back in place once WriteToExcel returns.
				Assert.Equal("fi-FI", Thread.CurrentThread.CurrentCulture.Name);
			}
			finally
			{
				// Restored in finally so that a failed assertion does not leave fi-FI on the test
				// thread.
				Thread.CurrentThread.CurrentCulture = culture;
			}

			// The date number format follows both the header cell and each date cell.
			const string format = " [mmm-d-yyyy hh:mm:ss.000]";
			// Text cells start with an apostrophe, and dates use English month abbreviations even
			// though the caller's culture was fi-FI.
			Assert.Equal("Raportti\nNimi\tKoodi\tNähty" + format + "\n'Oja\t'007\tMar-4-2021 09:30:00.000" + format + "\n'Aho\t'12\tNov-30-2020 14:05:00.000" + format + "\n", output);
			// With two data rows, the bar ends at 3 of 3.
			Assert.Equal(3, bar.Maximum);
			Assert.Equal(3, bar.Value);
		}
	}
}
