// Stand-in for the platform: the tables of a product family.
using System.Collections;
using Welririx.Core.Data;

namespace Welririx.Core.Business.Collections
{
	public interface ITableCollection : IEnumerable
	{
		Result SetOrderBy(string property, OrderByDirection direction);
	}
}
