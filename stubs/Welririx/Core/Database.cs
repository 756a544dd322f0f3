// Stand-in for the platform: the database provider, a SQLite file through Mono.Data.Sqlite.
using System;
using System.Data;
using Mono.Data.Sqlite;
using Welririx.Core.SystemConfig;

namespace Welririx.Core.Database
{
	/// <summary>
	/// The provider of one user: one connection, one transaction at a time.
	/// </summary>
	public class DataProvider
	{
		private SqliteConnection connection;
		private SqliteTransaction transaction;

		/// <summary>
		/// The database file: appSetting "DatabasePath", or the WELRIRIX_DB environment variable.
		/// </summary>
		public static string DatabasePath
		{
			get { return AgencyConfig.SitePath(AgencyConfig.AppSetting("DatabasePath", "WELRIRIX_DB", "welririx.db")); }
		}

		public SqliteConnection Connection
		{
			get
			{
				if (connection == null)
				{
					connection = new SqliteConnection("Data Source=" + DatabasePath);
					connection.Open();
					MetaDataSchema.Ensure(this);
				}
				return connection;
			}
		}

		public Result BeginTransaction()
		{
			if (transaction == null)
				transaction = Connection.BeginTransaction();
			return Result.Success;
		}

		public Result Commit()
		{
			if (transaction != null)
			{
				transaction.Commit();
				transaction = null;
			}
			return Result.Success;
		}

		public Result Rollback()
		{
			if (transaction != null)
			{
				transaction.Rollback();
				transaction = null;
			}
			return Result.Success;
		}

		/// <summary>
		/// A command on the open connection and transaction; the values become @p0, @p1, ...
		/// </summary>
		public SqliteCommand Command(string sql, params object[] values)
		{
			SqliteCommand command = new SqliteCommand(sql, Connection, transaction);
			for (int i = 0; i < values.Length; i++)
				command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
			return command;
		}

		public int Execute(string sql, params object[] values)
		{
			using (SqliteCommand command = Command(sql, values))
				return command.ExecuteNonQuery();
		}

		public object Scalar(string sql, params object[] values)
		{
			using (SqliteCommand command = Command(sql, values))
				return command.ExecuteScalar();
		}

		public DataTable Query(string sql, params object[] values)
		{
			DataTable table = new DataTable();
			using (SqliteCommand command = Command(sql, values))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				// rows are read as they come: joined rows may repeat a key column
				for (int i = 0; i < reader.FieldCount; i++)
					table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
				object[] row = new object[reader.FieldCount];
				while (reader.Read())
				{
					reader.GetValues(row);
					table.Rows.Add(row);
				}
			}
			return table;
		}

		/// <summary>
		/// Key of the row the last insert added.
		/// </summary>
		public int LastKey()
		{
			return Convert.ToInt32(Scalar("SELECT last_insert_rowid()"));
		}
	}
}
