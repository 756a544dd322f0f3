// Stand-in for the platform: creates and alters physical tables from metadata, logging each statement.
using System;
using System.Collections;
using System.Data;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Core.Database;
using Welririx.Core.Diagnostics;

namespace Welririx.MetaData
{
	public class MDInstaller
	{
		private int startingLogKey = -1;

		/// <summary>
		/// Records the highest LogInfo key, so that the rows the alteration adds can be picked out.
		/// </summary>
		public Result SetStartingLogKey(DataProvider provider)
		{
			Result result = Result.Success;
			try
			{
				startingLogKey = DatabaseLog.LastKey(provider);
			}
			catch (Exception ex)
			{
				result = new Result(1, ResultSeverity.Error, "Unable to read the starting log key.", ex);
			}
			return result;
		}

		public void GetStartingLogKey(out int logKey)
		{
			logKey = startingLogKey;
		}

		/// <summary>
		/// Creates the table's physical table (family with '.' as '_', then '_' and the table's Name) or
		/// adds and drops its columns to match the metadata; each statement runs on its own and is logged
		/// with "General Success" or the database's error. The table becomes Synchronized when all went
		/// through. With process false nothing is run. A failed result only when the metadata can't be read.
		/// </summary>
		public Result CreateDBAlterationAndProcess(int tableKey, bool process, DataProvider provider, object options)
		{
			Result result = Result.Success;
			try
			{
				DataTable tables = provider.Query("SELECT t.CommonID, t.Name, f.Name AS Family FROM \"Table\" t JOIN ProductFamily f ON f.ProductFamilyKey = t.ProductFamilyKey WHERE t.TableKey = @p0", tableKey);
				if (tables.Rows.Count == 0)
					return new Result(MetaDataConstants.GeneralMetaDataErrors.TableLoadFailed, ResultSeverity.Error, "Table " + tableKey + " is not in the metadata.");
				if (!process)
					return result;
				DataRow table = tables.Rows[0];
				string commonId = (string)table["CommonID"];
				string keyId = MetaDataUtils.KeyCommonID(commonId);
				string name = ((string)table["Family"]).Replace('.', '_') + "_" + table["Name"];
				DataTable columns = provider.Query("SELECT CommonID, Name, IsRequired, SqlType, DefaultValue FROM \"Column\" WHERE TableKey = @p0 ORDER BY ColumnKey", tableKey);
				ArrayList physicalColumns = new ArrayList(), physical = new ArrayList();
				using (SqliteCommand command = provider.Command("SELECT name FROM pragma_table_info(@p0)", name))
				using (SqliteDataReader reader = command.ExecuteReader())
					while (reader.Read())
					{
						physicalColumns.Add(reader.GetString(0));
						physical.Add(reader.GetString(0).ToUpperInvariant());
					}

				ArrayList statements = new ArrayList(), definitions = new ArrayList(), wanted = new ArrayList();
				foreach (DataRow column in columns.Rows)
				{
					string definition = Quote((string)column["Name"]) + " " + SqliteType((string)column["SqlType"]);
					if (String.Equals((string)column["CommonID"], keyId, StringComparison.OrdinalIgnoreCase))
						definition += " PRIMARY KEY";
					else if (Convert.ToBoolean(column["IsRequired"]))
						definition += " NOT NULL";
					if (column["DefaultValue"] != DBNull.Value && ((string)column["DefaultValue"]).Length > 0)
						definition += " DEFAULT '" + ((string)column["DefaultValue"]).Replace("'", "''") + "'";
					wanted.Add(((string)column["Name"]).ToUpperInvariant());
					if (physical.Count == 0)
						definitions.Add(definition);
					else if (!physical.Contains(wanted[wanted.Count - 1]))
						statements.Add("ALTER TABLE " + Quote(name) + " ADD COLUMN " + definition);
				}
				if (physical.Count == 0)
					statements.Add("CREATE TABLE " + Quote(name) + " (" + String.Join(", ", (string[])definitions.ToArray(typeof(string))) + ")");
				foreach (string column in physicalColumns)
					if (!wanted.Contains(column.ToUpperInvariant()))
						statements.Add("ALTER TABLE " + Quote(name) + " DROP COLUMN " + Quote(column));

				bool allWent = true;
				foreach (string statement in statements)
				{
					string reported = "General Success";
					try
					{
						provider.Execute(statement);
					}
					catch (Exception ex)
					{
						reported = ex.Message.Substring(ex.Message.IndexOf('\n') + 1).Trim(); // the database's text, without the provider's "SQLite error" line
						allWent = false;
					}
					DatabaseLog.Write(provider, reported, statement);
				}
				if (allWent)
					provider.Execute("UPDATE \"Table\" SET TableStatus = @p0 WHERE TableKey = @p1", (int)MetaDataTableStatus.Synchronized, tableKey);
			}
			catch (Exception ex)
			{
				result = new Result(MetaDataConstants.GeneralMetaDataErrors.TableLoadFailed, ResultSeverity.Error, "Unable to synchronize table " + tableKey + ".", ex);
			}
			return result;
		}

		private static string Quote(string identifier)
		{
			return "\"" + identifier.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// The SQLite type of a column's SqlDatabaseType name.
		/// </summary>
		private static string SqliteType(string sqlType)
		{
			switch (sqlType.ToUpperInvariant())
			{
				case "SHORT": case "INTEGER": case "LONG": return "INTEGER";
				case "DECIMAL": case "CURRENCY": case "SMALLMONEY": return "NUMERIC";
				case "FLOAT8": case "DOUBLE": case "FLOAT": case "REAL": return "REAL";
				case "TIMESTAMP": case "DATETIME": return "DATETIME";
				case "LONGVARBIN": return "BLOB";
				default: return "TEXT";
			}
		}
	}
}
