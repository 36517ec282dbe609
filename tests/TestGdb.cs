using System.IO;
using Mono.Data.Sqlite;
using Xunit;

// The windows of Mono's WinForms share one message loop, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Makes stand-in geodatabases: an SQLite file in a fresh temporary folder, filled by an SQL
	/// script (the user tables and the stand-in's GDB_ tables).
	/// </summary>
	static class TestGdb
	{
		public static string Create(string fileName, string sql)
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, fileName);
			using (var connection = new SqliteConnection("Data Source=" + path))
			{
				connection.Open();
				using (var command = new SqliteCommand(sql, connection))
				{
					command.ExecuteNonQuery();
				}
			}
			return path;
		}
	}
}
