// Stand-in for the platform: a product family (a row of ProductFamily) and collections of families.
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business.Collections;
using Welririx.Core.Data;
using Welririx.Core.DataTypes;
using Welririx.MetaData.Tables;

namespace Welririx.MetaData
{
	/// <summary>
	/// A product family: its name, owner and tables.
	/// </summary>
	public class ProductFamily : MetaDataComponent, IProductFamily
	{
		private readonly TableCollection tables;

		public ProductFamily(IAccessUser user) : base(user)
		{
			tables = new TableCollection(user, this);
			Clear();
		}

		public int ProductFamilyKey { get; set; }
		public object PrimaryKey { get { return ProductFamilyKey; } set { ProductFamilyKey = Converter.CastToInt(value); } }
		public string Name { get; set; }
		public string Owner { get; set; }
		public bool IsEnhancementFamily { get; set; }
		public ITableCollection Tables { get { return tables; } }

		public Result LoadByKey()
		{
			return Read(Row("SELECT * FROM ProductFamily WHERE ProductFamilyKey = @p0", ProductFamilyKey));
		}

		/// <summary>
		/// Loads the family of this Name.
		/// </summary>
		public Result LoadByID()
		{
			return Read(Row("SELECT * FROM ProductFamily WHERE Name = @p0", Name));
		}

		/// <summary>
		/// Takes a ProductFamily row; for no row, forgets the key and returns NoDataFound.
		/// </summary>
		internal Result Read(DataRow row)
		{
			if (row == null)
			{
				ProductFamilyKey = 0;
				return Result.NoDataFound;
			}
			ProductFamilyKey = Int(row, "ProductFamilyKey");
			Name = Text(row, "Name");
			Owner = Text(row, "Owner");
			IsEnhancementFamily = Int(row, "IsEnhancementFamily") != 0;
			return Result.Success;
		}

		public Result Add()
		{
			Provider.Execute("INSERT INTO ProductFamily(Name, Owner, IsEnhancementFamily) VALUES(@p0, @p1, @p2)", Name, Owner, IsEnhancementFamily);
			ProductFamilyKey = Provider.LastKey();
			return Result.Success;
		}

		public Result Clear()
		{
			ProductFamilyKey = 0;
			Name = Owner = "";
			IsEnhancementFamily = false;
			return Result.Success;
		}
	}

	/// <summary>
	/// Product families found by conditions on "ProductFamily.Column"; loads append.
	/// </summary>
	public class ProductFamilyCollection : MetaDataComponent, IProductFamilyCollection
	{
		private readonly ArrayList list = new ArrayList();
		private string orderBy = "";

		public ProductFamilyCollection(IAccessUser user) : base(user) {}

		public Result SetOrderBy(string property, OrderByDirection direction)
		{
			orderBy = OrderBy(property, direction);
			return Result.Success;
		}

		public Result Load()
		{
			return Load(null, null, null);
		}

		/// <summary>
		/// Appends the families that meet the wheres, in the orderBys' order or else SetOrderBy's; NoDataFound when none.
		/// </summary>
		public Result Load(object args, DBOperativeCollection wheres, DBOperativeCollection orderBys)
		{
			ArrayList values = new ArrayList();
			string sql = "SELECT * FROM ProductFamily" + OperativeSql.Where(wheres ?? new DBOperativeCollection(), values) +
				(orderBys != null && orderBys.Count > 0 ? OperativeSql.OrderBy(orderBys) : orderBy);
			DataTable rows = Provider.Query(sql, values.ToArray());
			foreach (DataRow row in rows.Rows)
			{
				ProductFamily family = new ProductFamily(user);
				family.Read(row);
				list.Add(family);
			}
			return rows.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
