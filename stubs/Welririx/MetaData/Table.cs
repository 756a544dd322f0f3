// Stand-in for the platform: a metadata table with its family, columns and constraints, a row of "Table".
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.DataTypes;
using Welririx.Core.Restrictions;
using Welririx.MetaData.Tables;
using Constraint = Welririx.MetaData.Tables.Constraint;

namespace Welririx.MetaData
{
	/// <summary>
	/// A table of a product family; loads come with its family, columns and constraints.
	/// </summary>
	public class Table : MetaDataComponent, ITable
	{
		private readonly ProductFamily productFamily;
		private readonly ColumnCollection columns;
		private readonly ArrayList constraints = new ArrayList();

		public Table(IAccessUser user) : base(user)
		{
			productFamily = new ProductFamily(user);
			columns = new ColumnCollection(user);
			Clear();
		}

		public int Key { get; set; }
		public object PrimaryKey { get { return Key; } set { Key = Converter.CastToInt(value); } }
		public string CommonID { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public TableType Type { get; set; }
		public bool HasANullRec { get; set; }
		public MetaDataTableStatus TableStatus { get; set; }
		public IProductFamily ProductFamily { get { return productFamily; } }
		public IColumnCollection Columns { get { return columns; } }
		public IList Constraints { get { return constraints; } }
		public bool ProcessCollectionsRecursively { get; set; }

		public Result LoadByKey()
		{
			return Read(Row("SELECT * FROM \"Table\" WHERE TableKey = @p0", Key));
		}

		/// <summary>
		/// Loads the table of this CommonID in the family: by its key when set, else by its name.
		/// </summary>
		public Result LoadByID()
		{
			if (productFamily.ProductFamilyKey > 0)
				return Read(Row("SELECT * FROM \"Table\" WHERE ProductFamilyKey = @p0 AND CommonID = @p1", productFamily.ProductFamilyKey, CommonID));
			return Read(Row("SELECT t.* FROM \"Table\" t JOIN ProductFamily f ON f.ProductFamilyKey = t.ProductFamilyKey WHERE f.Name = @p0 AND t.CommonID = @p1", productFamily.Name, CommonID));
		}

		public Result Load()
		{
			return LoadByKey();
		}

		/// <summary>
		/// Takes a "Table" row and loads its family, columns and constraints; NoDataFound for no row.
		/// </summary>
		internal Result Read(DataRow row)
		{
			if (row == null)
				return Result.NoDataFound;
			Key = Int(row, "TableKey");
			CommonID = Text(row, "CommonID");
			Name = Text(row, "Name");
			Description = Text(row, "Description");
			Type = Text(row, "Type") == "C" ? TableType.CodeDefinition : TableType.BusinessObject;
			HasANullRec = Int(row, "HasANullRec") != 0;
			TableStatus = (MetaDataTableStatus)Int(row, "TableStatus");
			productFamily.ProductFamilyKey = Int(row, "ProductFamilyKey");
			productFamily.LoadByKey();
			columns.Clear();
			columns.Read(this);
			constraints.Clear();
			foreach (DataRow constraintRow in Provider.Query("SELECT * FROM \"Constraint\" WHERE TableKey = @p0 ORDER BY ConstraintKey", Key).Rows)
			{
				Constraint constraint = new Constraint(user);
				constraint.Read(this, constraintRow);
				constraints.Add(constraint);
			}
			return Result.Success;
		}

		/// <summary>
		/// Inserts the table into its family (looked up by name when it has no key yet).
		/// </summary>
		public Result Add()
		{
			Result result = Result.Success;
			if (productFamily.ProductFamilyKey <= 0)
				result = productFamily.LoadByID();
			if (result.IsNoDataFound)
				return new Result(MetaDataConstants.GeneralMetaDataErrors.ProductFamilyLoadFailed, ResultSeverity.Error, "The product family " + productFamily.Name + " does not exist.");
			Provider.Execute("INSERT INTO \"Table\"(ProductFamilyKey, CommonID, Name, Description, Type, HasANullRec, TableStatus) VALUES(@p0, @p1, @p2, @p3, @p4, @p5, @p6)", Values());
			Key = Provider.LastKey();
			return SaveCollections();
		}

		public Result Update()
		{
			Provider.Execute("UPDATE \"Table\" SET ProductFamilyKey = @p0, CommonID = @p1, Name = @p2, Description = @p3, Type = @p4, HasANullRec = @p5, TableStatus = @p6 WHERE TableKey = @p7", Values());
			return SaveCollections();
		}

		private object[] Values()
		{
			return new object[] { productFamily.ProductFamilyKey, CommonID, Name, Description, Type == TableType.CodeDefinition ? "C" : "B", HasANullRec, (int)TableStatus, Key };
		}

		/// <summary>
		/// With ProcessCollectionsRecursively: inserts the new constraints, inserts the new columns
		/// and updates the others, each column saving its new links.
		/// </summary>
		private Result SaveCollections()
		{
			Result result = Result.Success;
			if (ProcessCollectionsRecursively)
			{
				foreach (Constraint constraint in constraints)
					if (result.IsSuccess && constraint.Key == 0)
						result = constraint.Add();
				foreach (IColumn column in columns)
				{
					column.Table = this;
					if (result.IsSuccess)
						result = column.Key == 0 ? column.Add() : column.Update();
				}
			}
			return result;
		}

		public Result Clear()
		{
			Key = 0;
			CommonID = Name = Description = "";
			Type = TableType.BusinessObject;
			HasANullRec = ProcessCollectionsRecursively = false;
			TableStatus = MetaDataTableStatus.Custom;
			constraints.Clear();
			productFamily.Clear();
			return columns.Clear();
		}

		/// <summary>
		/// Copies the table's own fields and its family, not its columns or constraints.
		/// </summary>
		public Result CopyFrom(ITable source)
		{
			Key = source.Key;
			CommonID = source.CommonID;
			Name = source.Name;
			Description = source.Description;
			Type = source.Type;
			HasANullRec = source.HasANullRec;
			TableStatus = source.TableStatus;
			productFamily.ProductFamilyKey = source.ProductFamily.ProductFamilyKey;
			productFamily.Name = source.ProductFamily.Name;
			productFamily.Owner = source.ProductFamily.Owner;
			productFamily.IsEnhancementFamily = source.ProductFamily.IsEnhancementFamily;
			return Result.Success;
		}

		public Result AddFullForeignKeyReference(string family, string table, ref ArrayList columns, ref IConstraint constraint, ref ArrayList links)
		{
			return AddFullForeignKeyReference(family, table, ref columns, ref constraint, ref links, null);
		}

		public Result AddFullForeignKeyReference(string family, string table, ref ArrayList columns, ref IConstraint constraint, ref ArrayList links, string commonId)
		{
			return AddReference(family, table, "F", commonId, out columns, out constraint, out links);
		}

		public Result AddUniqueKeyReference(string family, string table, ref IConstraint constraint, ref ArrayList links)
		{
			ArrayList columns;
			return AddReference(family, table, "U", null, out columns, out constraint, out links);
		}

		/// <summary>
		/// Adds to Columns a new column copying the key column of the family's table (named commonId
		/// when given), and to Constraints a constraint of the type on that table, with the column's
		/// link to the key in the ColumnConstraintLinks of both. Add or Update saves them.
		/// </summary>
		private Result AddReference(string family, string table, string type, string commonId, out ArrayList newColumns, out IConstraint constraint, out ArrayList links)
		{
			newColumns = links = null;
			constraint = null;
			Table referenced = new Table(user);
			referenced.ProductFamily.Name = family;
			referenced.CommonID = table;
			Column key = null;
			if (!referenced.LoadByID().IsNoDataFound)
			{
				string keyCommonId = MetaDataUtils.KeyCommonID(referenced.CommonID);
				foreach (Column candidate in referenced.columns)
					if (String.Equals(candidate.CommonID, keyCommonId, StringComparison.OrdinalIgnoreCase))
						key = candidate;
			}
			if (key == null)
				return new Result(MetaDataConstants.GeneralMetaDataErrors.TableLoadFailed, ResultSeverity.Error, "Unable to find the key column of table " + family + "." + table + ".");

			Column column = new Column(user);
			column.CommonID = String.IsNullOrEmpty(commonId) ? key.CommonID : commonId;
			column.Name = column.CommonID.ToUpper();
			column.Description = key.Description;
			column.SqlType = key.SqlType;
			column.DataSize = key.DataSize;
			column.DataPrecision = key.DataPrecision;
			column.DataScale = key.DataScale;
			column.Table = this;
			Constraint newConstraint = new Constraint(user);
			newConstraint.Table = this;
			newConstraint.Type = type;
			newConstraint.ReferencedTableKey = referenced.Key;
			ColumnConstraintLink link = new ColumnConstraintLink(user, newConstraint, key, key.Key);
			column.ColumnConstraintLinks.Add(link);
			newConstraint.ColumnConstraintLinks.Add(link);
			columns.List.Add(column);
			constraints.Add(newConstraint);

			newColumns = new ArrayList(new object[] { column });
			links = new ArrayList(new object[] { link });
			constraint = newConstraint;
			return Result.Success;
		}
	}
}
