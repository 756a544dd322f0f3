// Stand-in for the platform: the database log (LogInfo) of schema statements.
using System;
using Welririx.Core.Database;

namespace Welririx.Core.Diagnostics
{
	public static class DatabaseLog
	{
		/// <summary>
		/// Key of the last log row.
		/// </summary>
		public static int LastKey(DataProvider provider)
		{
			return Convert.ToInt32(provider.Scalar("SELECT IFNULL(MAX(\"Key\"), 0) FROM LogInfo"));
		}

		/// <summary>
		/// Logs a statement with what the database reported for it.
		/// </summary>
		public static void Write(DataProvider provider, string reportedError, string statement)
		{
			provider.Execute("INSERT INTO LogInfo (ReportedError, SQLStatement, AddedDateTime) VALUES (@p0, @p1, @p2)", reportedError, statement, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		}
	}
}
