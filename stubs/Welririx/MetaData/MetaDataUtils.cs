// Stand-in for the platform: the required columns of metadata tables.
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.DataTypes;
using Welririx.Core.Restrictions;

namespace Welririx.MetaData
{
	public static class MetaDataUtils
	{
		private static readonly string[] CodeColumns = { "Code", "Description", "EffectiveDate", "ExpireDate" };
		private static readonly SqlDatabaseType[] CodeTypes = { SqlDatabaseType.VarChar, SqlDatabaseType.VarChar, SqlDatabaseType.Timestamp, SqlDatabaseType.Timestamp };
		private static readonly int[] CodeSizes = { 20, 100, 0, 0 };

		/// <summary>
		/// Adds and saves the table's key column and, for code definition tables, Code and Description
		/// (required) and EffectiveDate and ExpireDate; they join table.Columns.
		/// </summary>
		public static Result AddRequiredColumns(ITable table, IAccessUser user)
		{
			Result result = AddColumn(table, user, KeyCommonID(table.CommonID), SqlDatabaseType.Integer, 0, true);
			for (int i = 0; table.Type == TableType.CodeDefinition && i < CodeColumns.Length && result.IsSuccess; i++)
				result = AddColumn(table, user, CodeColumns[i], CodeTypes[i], CodeSizes[i], i < 2);
			return result;
		}

		/// <summary>
		/// Whether the column is one that AddRequiredColumns adds to the table.
		/// </summary>
		public static bool IsMandatoryColumn(ITable table, string columnName)
		{
			if (String.Equals(columnName, KeyCommonID(table.CommonID), StringComparison.OrdinalIgnoreCase))
				return true;
			return table.Type == TableType.CodeDefinition && Array.Exists(CodeColumns, name => String.Equals(name, columnName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The key column's common id: CommonID + "Key", a CommonID longer than 27 cut to 26 first.
		/// </summary>
		internal static string KeyCommonID(string commonId)
		{
			return (commonId.Length > 27 ? commonId.Substring(0, 26) : commonId) + "Key";
		}

		private static Result AddColumn(ITable table, IAccessUser user, string commonId, SqlDatabaseType type, int size, bool required)
		{
			Column column = new Column(user);
			column.CommonID = commonId;
			column.Name = commonId.ToUpper();
			column.SqlType = type;
			column.DataSize = size;
			column.IsRequired = required;
			column.Table = table;
			Result result = column.Add();
			if (result.IsSuccess)
				table.Columns.List.Add(column);
			return result;
		}
	}
}
