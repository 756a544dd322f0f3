// Stand-in for the platform: query conditions by "Table.Column" common ids, and the query builder.
using System;
using System.Collections;
using System.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Database;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator
	{
		Equal,
		IsEqual,
		NotEqual,
		Like,
		NotLike,
		Greater
	}

	public enum OrderByDirection
	{
		Ascending,
		Descending
	}

	/// <summary>
	/// One select column, condition or order of a query, named "Table.Column" in a database.
	/// </summary>
	public class IDOperativeByCommonID
	{
		public IDOperativeByCommonID(string database, string commonId) : this(database, commonId, ComparisonOperator.Equal, null) {}

		public IDOperativeByCommonID(string database, string commonId, object value) : this(database, commonId, ComparisonOperator.Equal, value) {}

		public IDOperativeByCommonID(string database, string commonId, OrderByDirection direction) : this(database, commonId, ComparisonOperator.Equal, null)
		{
			Direction = direction;
		}

		public IDOperativeByCommonID(string database, string commonId, ComparisonOperator comparison, object value)
		{
			CommonID = commonId;
			Comparison = comparison;
			Value = value;
		}

		public string CommonID { get; private set; }
		public ComparisonOperator Comparison { get; private set; }
		public object Value { get; private set; }
		public OrderByDirection Direction { get; private set; }
		public string TableName { get { return CommonID.Substring(0, CommonID.IndexOf('.')); } }
		public string ColumnName { get { return CommonID.Substring(CommonID.IndexOf('.') + 1); } }
	}

	public class DBOperativeCollection : CollectionBase
	{
		public void Add(IDOperativeByCommonID operative)
		{
			List.Add(operative);
		}
	}

	/// <summary>
	/// Turns operatives into SQL: "Table.Column" becomes "Table"."Column", values become
	/// parameters @p0, @p1, ... in the order of the values list (as DataProvider.Command numbers them).
	/// </summary>
	internal static class OperativeSql
	{
		internal static string Column(IDOperativeByCommonID operative)
		{
			return "\"" + operative.TableName + "\".\"" + operative.ColumnName + "\"";
		}

		/// <summary>
		/// " WHERE a AND b", or "" when there is no condition; the values are appended to values.
		/// </summary>
		internal static string Where(IEnumerable operatives, ArrayList values)
		{
			ArrayList conditions = new ArrayList();
			foreach (IDOperativeByCommonID operative in operatives)
			{
				values.Add(operative.Value);
				conditions.Add(Column(operative) + " " + Operator(operative.Comparison) + " @p" + (values.Count - 1));
			}
			return conditions.Count == 0 ? "" : " WHERE " + String.Join(" AND ", (string[])conditions.ToArray(typeof(string)));
		}

		/// <summary>
		/// " ORDER BY a ASC, b DESC", or "" when there is no order.
		/// </summary>
		internal static string OrderBy(IEnumerable operatives)
		{
			ArrayList orders = new ArrayList();
			foreach (IDOperativeByCommonID operative in operatives)
				orders.Add(Column(operative) + (operative.Direction == OrderByDirection.Descending ? " DESC" : " ASC"));
			return orders.Count == 0 ? "" : " ORDER BY " + String.Join(", ", (string[])orders.ToArray(typeof(string)));
		}

		private static string Operator(ComparisonOperator comparison)
		{
			switch (comparison)
			{
				case ComparisonOperator.NotEqual: return "<>";
				case ComparisonOperator.Like: return "LIKE";
				case ComparisonOperator.NotLike: return "NOT LIKE";
				case ComparisonOperator.Greater: return ">";
				default: return "=";
			}
		}
	}
}

namespace Welririx.Core.Data
{
	/// <summary>
	/// Builds a select over one metadata table from common ids and runs it.
	/// </summary>
	public class SqlBuilder
	{
		private readonly DataProvider provider;
		private readonly ArrayList selects = new ArrayList();
		private readonly ArrayList wheres = new ArrayList();
		private string table;

		public SqlBuilder(DataProvider provider)
		{
			this.provider = provider;
		}

		public void InitializeQuery()
		{
			table = null;
			selects.Clear();
			wheres.Clear();
		}

		/// <summary>
		/// Selects from a table of the database; one that the database does not hold is refused.
		/// </summary>
		public Result AddTableToQuery(string database, string table)
		{
			Result result = Result.Success;
			if (Convert.ToInt32(provider.Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0 COLLATE NOCASE", table)) == 0)
				result = new Result(1, ResultSeverity.Error, "Table " + database + "." + table + " does not exist.");
			else
				this.table = table;
			return result;
		}

		public void AddSelectOperativeByCommonID(IDOperativeByCommonID operative)
		{
			selects.Add(OperativeSql.Column(operative) + " AS \"" + operative.ColumnName + "\"");
		}

		public void AddWhereIDOperativeByCommonID(IDOperativeByCommonID operative)
		{
			wheres.Add(operative);
		}

		/// <summary>
		/// Runs the select; results always holds its table, empty or not. NoDataFound when it is empty.
		/// </summary>
		public Result ExecuteSql(out DataSetPager results)
		{
			Result result = Result.Success;
			results = new DataSetPager();
			DataTable rows = new DataTable();
			try
			{
				ArrayList values = new ArrayList();
				string columns = selects.Count == 0 ? "*" : String.Join(", ", (string[])selects.ToArray(typeof(string)));
				string where = OperativeSql.Where(wheres, values);
				rows = provider.Query("SELECT " + columns + " FROM \"" + table + "\"" + where, values.ToArray());
				if (rows.Rows.Count == 0)
					result = Result.NoDataFound;
			}
			catch (Exception ex)
			{
				result = new Result(1, ResultSeverity.Error, "Unable to query " + table + ".", ex);
			}
			rows.TableName = table;
			results.Tables.Add(rows);
			return result;
		}
	}
}
