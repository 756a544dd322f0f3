// Stand-in for the platform: what the metadata business objects share (their user's provider, transactions, rows).
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Database;

namespace Welririx.MetaData
{
	/// <summary>
	/// A metadata business object working for a user, through the user's provider and its transaction.
	/// </summary>
	public abstract class MetaDataComponent
	{
		internal readonly IAccessUser user;

		internal MetaDataComponent(IAccessUser user)
		{
			this.user = user;
		}

		internal DataProvider Provider { get { return user.GetProvider(); } }

		public Result BeginTransaction()
		{
			return Provider.BeginTransaction();
		}

		public Result CommitTransaction()
		{
			return Provider.Commit();
		}

		public Result RollBackTransaction()
		{
			return Provider.Rollback();
		}

		/// <summary>
		/// The first row of the query, or null.
		/// </summary>
		internal DataRow Row(string sql, params object[] values)
		{
			DataTable table = Provider.Query(sql, values);
			return table.Rows.Count == 0 ? null : table.Rows[0];
		}

		internal static int Int(DataRow row, string column)
		{
			return row.IsNull(column) ? 0 : Convert.ToInt32(row[column]);
		}

		internal static string Text(DataRow row, string column)
		{
			return row.IsNull(column) ? "" : row[column].ToString();
		}

		/// <summary>
		/// " ORDER BY "Name" ASC" for a property ("Name" or "Column.Name").
		/// </summary>
		internal static string OrderBy(string property, OrderByDirection direction)
		{
			string column = property.Substring(property.LastIndexOf('.') + 1).Replace("\"", "");
			return " ORDER BY \"" + column + "\"" + (direction == OrderByDirection.Descending ? " DESC" : " ASC");
		}
	}
}
