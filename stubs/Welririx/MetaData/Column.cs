// Stand-in for the platform: a metadata column (a row of "Column") and the column collection of a table.
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.DataTypes;
using Welririx.MetaData.Tables;

namespace Welririx.MetaData
{
	/// <summary>
	/// A column of a table. ColumnConstraintLinks holds the links added to it; Add and Update save the new ones.
	/// </summary>
	public class Column : MetaDataComponent, IColumn
	{
		private readonly ArrayList links = new ArrayList();

		public Column(IAccessUser user) : base(user)
		{
			Clear();
		}

		public int Key { get; set; }
		public object PrimaryKey { get { return Key; } set { Key = Converter.CastToInt(value); } }
		public string CommonID { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool IsRequired { get; set; }
		public SqlDatabaseType SqlType { get; set; }
		public int DataSize { get; set; }
		public int DataPrecision { get; set; }
		public int DataScale { get; set; }
		public string DefaultValue { get; set; }
		public int ShowSearchOrder { get; set; }
		public int UseSearchOrder { get; set; }
		public int EnumerationGroupingKey { get; set; }
		public IDomain Domain { get { return new Domain(CommonID); } }
		public ITable Table { get; set; }
		public IList ColumnConstraintLinks { get { return links; } }

		/// <summary>
		/// Loads the column and its table.
		/// </summary>
		public Result LoadByKey()
		{
			DataRow row = Row("SELECT * FROM \"Column\" WHERE ColumnKey = @p0", Key);
			if (row == null)
				return Result.NoDataFound;
			Table table = new Table(user);
			table.Key = Int(row, "TableKey");
			Read(row, table);
			return table.LoadByKey();
		}

		internal void Read(DataRow row, ITable table)
		{
			Clear();
			Key = Int(row, "ColumnKey");
			CommonID = Text(row, "CommonID");
			Name = Text(row, "Name");
			Description = Text(row, "Description");
			IsRequired = Int(row, "IsRequired") != 0;
			SqlType = (SqlDatabaseType)Enum.Parse(typeof(SqlDatabaseType), Text(row, "SqlType"), true);
			DataSize = Int(row, "DataSize");
			DataPrecision = Int(row, "DataPrecision");
			DataScale = Int(row, "DataScale");
			DefaultValue = Text(row, "DefaultValue");
			ShowSearchOrder = Int(row, "ShowSearchOrder");
			UseSearchOrder = Int(row, "UseSearchOrder");
			EnumerationGroupingKey = Int(row, "EnumerationGroupingKey");
			Table = table;
		}

		/// <summary>
		/// Inserts the column into its Table (which must have a key) with its new links.
		/// </summary>
		public Result Add()
		{
			if (Table == null || Table.Key == 0)
				return new Result(MetaDataConstants.GeneralMetaDataErrors.TableLoadFailed, ResultSeverity.Error, "The column " + CommonID + " has no saved table.");
			Provider.Execute("INSERT INTO \"Column\"(TableKey, CommonID, Name, Description, IsRequired, SqlType, DataSize, DataPrecision, DataScale, DefaultValue, ShowSearchOrder, UseSearchOrder, EnumerationGroupingKey) " +
				"VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)", Values());
			Key = Provider.LastKey();
			return SaveLinks();
		}

		public Result Update()
		{
			Provider.Execute("UPDATE \"Column\" SET TableKey = @p0, CommonID = @p1, Name = @p2, Description = @p3, IsRequired = @p4, SqlType = @p5, DataSize = @p6, DataPrecision = @p7, DataScale = @p8, " +
				"DefaultValue = @p9, ShowSearchOrder = @p10, UseSearchOrder = @p11, EnumerationGroupingKey = @p12 WHERE ColumnKey = @p13", Values());
			return SaveLinks();
		}

		/// <summary>
		/// Deletes the column, the links from or to it, and the constraints left without links.
		/// </summary>
		public Result Delete()
		{
			Provider.Execute("DELETE FROM ColumnConstraintLink WHERE ColumnKey = @p0 OR ReferencedColumnKey = @p0", Key);
			Provider.Execute("DELETE FROM \"Constraint\" WHERE ConstraintKey NOT IN (SELECT ConstraintKey FROM ColumnConstraintLink)");
			Provider.Execute("DELETE FROM \"Column\" WHERE ColumnKey = @p0", Key);
			return Result.Success;
		}

		public Result Clear()
		{
			Key = DataSize = DataPrecision = DataScale = ShowSearchOrder = UseSearchOrder = EnumerationGroupingKey = 0;
			CommonID = Name = Description = DefaultValue = "";
			IsRequired = false;
			SqlType = SqlDatabaseType.VarChar;
			Table = null;
			links.Clear();
			return Result.Success;
		}

		private object[] Values()
		{
			return new object[] { Table.Key, CommonID, Name, Description, IsRequired, SqlType.ToString(), DataSize, DataPrecision, DataScale, DefaultValue,
				ShowSearchOrder, UseSearchOrder, EnumerationGroupingKey > 0 ? (object)EnumerationGroupingKey : null, Key };
		}

		private Result SaveLinks()
		{
			Result result = Result.Success;
			foreach (ColumnConstraintLink link in links)
				if (result.IsSuccess)
					result = link.Add(Key);
			return result;
		}
	}

	/// <summary>
	/// The columns of a table, in the order set by SetOrderBy (by key when none). Loads append.
	/// </summary>
	public class ColumnCollection : MetaDataComponent, IColumnCollection
	{
		private readonly ArrayList list = new ArrayList();
		private string orderBy = OrderBy("ColumnKey", OrderByDirection.Ascending);

		public ColumnCollection(IAccessUser user) : base(user) {}

		/// <summary>
		/// The key of the table that LoadByKey loads the columns of.
		/// </summary>
		public object PrimaryKey { get; set; }
		public int Count { get { return list.Count; } }
		public IList List { get { return list; } }
		public object this[int index] { get { return list[index]; } }
		public bool AutoPage { get; set; }

		/// <summary>
		/// Never raised: the collection is not paged, it holds every column.
		/// </summary>
		public event EventHandler<PagerEventArgs> CollectionPaged { add {} remove {} }

		public Result SetOrderBy(string property, OrderByDirection direction)
		{
			orderBy = OrderBy(property, direction);
			return Result.Success;
		}

		/// <summary>
		/// Appends the columns of the table, each with the one loaded table as its Table; NoDataFound when none.
		/// </summary>
		public Result LoadAllWithDomains(int tableKey)
		{
			Table table = new Table(user);
			table.Key = tableKey;
			Result result = table.LoadByKey();
			return result.IsNoDataFound ? result : Read(table);
		}

		public Result LoadByKey()
		{
			return LoadAllWithDomains(Converter.CastToInt(PrimaryKey));
		}

		internal Result Read(ITable table)
		{
			DataTable rows = Provider.Query("SELECT * FROM \"Column\" WHERE TableKey = @p0" + orderBy, table.Key);
			foreach (DataRow row in rows.Rows)
			{
				Column column = new Column(user);
				column.Read(row, table);
				list.Add(column);
			}
			return rows.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public Result Clear()
		{
			list.Clear();
			return Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
