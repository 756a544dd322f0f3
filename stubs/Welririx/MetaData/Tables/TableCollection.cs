// Stand-in for the platform: the tables of a product family.
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business.Collections;
using Welririx.Core.Data;

namespace Welririx.MetaData.Tables
{
	/// <summary>
	/// The family's tables, read from the database on each enumeration, in SetOrderBy's order.
	/// </summary>
	public class TableCollection : ITableCollection
	{
		private readonly IAccessUser user;
		private readonly IProductFamily family;
		private string orderBy = "";

		internal TableCollection(IAccessUser user, IProductFamily family)
		{
			this.user = user;
			this.family = family;
		}

		public Result SetOrderBy(string property, OrderByDirection direction)
		{
			orderBy = MetaDataComponent.OrderBy(property, direction);
			return Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList tables = new ArrayList();
			foreach (DataRow row in user.GetProvider().Query("SELECT * FROM \"Table\" WHERE ProductFamilyKey = @p0" + orderBy, family.ProductFamilyKey).Rows)
			{
				Table table = new Table(user);
				table.Read(row);
				tables.Add(table);
			}
			return tables.GetEnumerator();
		}
	}
}
