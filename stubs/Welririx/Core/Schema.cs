// Stand-in for the platform: the metadata schema of the SQLite database and its seed.
using System;
using Welririx.Core.DataTypes;
using Welririx.MetaData;

namespace Welririx.Core.Database
{
	internal static class MetaDataSchema
	{
		private const string Tables =
			"CREATE TABLE IF NOT EXISTS ProductFamily(ProductFamilyKey INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL COLLATE NOCASE, Owner TEXT NOT NULL COLLATE NOCASE, IsEnhancementFamily INTEGER NOT NULL DEFAULT 0);" +
			"CREATE TABLE IF NOT EXISTS \"Table\"(TableKey INTEGER PRIMARY KEY AUTOINCREMENT, ProductFamilyKey INTEGER NOT NULL, CommonID TEXT NOT NULL COLLATE NOCASE, Name TEXT NOT NULL COLLATE NOCASE, Description TEXT COLLATE NOCASE, Type TEXT NOT NULL COLLATE NOCASE DEFAULT 'B', HasANullRec INTEGER NOT NULL DEFAULT 0, TableStatus INTEGER NOT NULL DEFAULT 0);" +
			"CREATE TABLE IF NOT EXISTS \"Column\"(ColumnKey INTEGER PRIMARY KEY AUTOINCREMENT, TableKey INTEGER NOT NULL, CommonID TEXT NOT NULL COLLATE NOCASE, Name TEXT NOT NULL COLLATE NOCASE, Description TEXT COLLATE NOCASE, IsRequired INTEGER NOT NULL DEFAULT 0, " +
				"SqlType TEXT NOT NULL COLLATE NOCASE DEFAULT 'VarChar', DataSize INTEGER NOT NULL DEFAULT 0, DataPrecision INTEGER NOT NULL DEFAULT 0, DataScale INTEGER NOT NULL DEFAULT 0, DefaultValue TEXT COLLATE NOCASE, " +
				"ShowSearchOrder INTEGER NOT NULL DEFAULT 0, UseSearchOrder INTEGER NOT NULL DEFAULT 0, EnumerationGroupingKey INTEGER);" +
			"CREATE TABLE IF NOT EXISTS \"Constraint\"(ConstraintKey INTEGER PRIMARY KEY AUTOINCREMENT, TableKey INTEGER NOT NULL, Name TEXT COLLATE NOCASE, Type TEXT NOT NULL COLLATE NOCASE, ReferencedTableKey INTEGER, " +
				"CardinalityChild INTEGER NOT NULL DEFAULT 0, IsCardinalityUsedByTheApplication INTEGER NOT NULL DEFAULT 0, DeleteRule INTEGER NOT NULL DEFAULT 0);" +
			"CREATE TABLE IF NOT EXISTS ColumnConstraintLink(ColumnConstraintLinkKey INTEGER PRIMARY KEY AUTOINCREMENT, ConstraintKey INTEGER NOT NULL, ColumnKey INTEGER NOT NULL, ReferencedColumnKey INTEGER);" +
			"CREATE TABLE IF NOT EXISTS EnumerationGrouping(EnumerationGroupingKey INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL COLLATE NOCASE, CommonID TEXT NOT NULL COLLATE NOCASE);" +
			"CREATE TABLE IF NOT EXISTS EnumerationValue(EnumerationValueKey INTEGER PRIMARY KEY AUTOINCREMENT, EnumerationGroupingKey INTEGER NOT NULL, Value TEXT NOT NULL COLLATE NOCASE);" +
			"CREATE TABLE IF NOT EXISTS LogInfo(\"Key\" INTEGER PRIMARY KEY AUTOINCREMENT, ReportedError TEXT COLLATE NOCASE, SQLStatement TEXT COLLATE NOCASE, AddedDateTime TEXT COLLATE NOCASE);" +
			"CREATE TABLE IF NOT EXISTS CodeDefinitionAccessItem(AccessItemKey INTEGER PRIMARY KEY AUTOINCREMENT, Agency TEXT COLLATE NOCASE, ProductFamily TEXT COLLATE NOCASE, CommonID TEXT COLLATE NOCASE);" +
			"CREATE TABLE IF NOT EXISTS EventHandler(EventHandlerKey INTEGER PRIMARY KEY AUTOINCREMENT, ProductFamily TEXT NOT NULL COLLATE NOCASE, Name TEXT NOT NULL COLLATE NOCASE, Formula TEXT COLLATE NOCASE);";

		/// <summary>
		/// Creates the metadata tables that are missing, and the seed when ProductFamily is new,
		/// in one transaction on the provider's just opened connection.
		/// </summary>
		internal static void Ensure(DataProvider provider)
		{
			provider.BeginTransaction();
			try
			{
				bool isNew = Convert.ToInt32(provider.Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", "ProductFamily")) == 0;
				provider.Execute(Tables);
				if (isNew)
					Seed(provider);
				provider.Commit();
			}
			catch
			{
				provider.Rollback();
				throw;
			}
		}

		/// <summary>
		/// The vendor family with the platform's own table (key 1) and two enumeration groupings.
		/// </summary>
		private static void Seed(DataProvider provider)
		{
			provider.Execute("INSERT INTO ProductFamily(Name, Owner) VALUES(@p0, @p1)", "MetaData", "Welririx");
			provider.Execute("INSERT INTO \"Table\"(ProductFamilyKey, CommonID, Name, Type, TableStatus) VALUES(@p0, @p1, @p2, @p3, @p4)",
				provider.LastKey(), "Table", "TABLE", "B", (int)MetaDataTableStatus.Synchronized);
			provider.Execute("INSERT INTO \"Column\"(TableKey, CommonID, Name, IsRequired, SqlType) VALUES(@p0, @p1, @p2, @p3, @p4)",
				provider.LastKey(), "TableKey", "TABLEKEY", 1, SqlDatabaseType.Integer.ToString());
			Grouping(provider, "Yes No", "YesNo", "Yes", "No");
			Grouping(provider, "Priority", "Priority", "High", "Medium", "Low");
		}

		private static void Grouping(DataProvider provider, string name, string commonId, params string[] values)
		{
			provider.Execute("INSERT INTO EnumerationGrouping(Name, CommonID) VALUES(@p0, @p1)", name, commonId);
			int key = provider.LastKey();
			foreach (string value in values)
				provider.Execute("INSERT INTO EnumerationValue(EnumerationGroupingKey, Value) VALUES(@p0, @p1)", key, value);
		}
	}
}
