// Stand-in for the platform: the kinds of table, stored as "B" and "C" in Table.Type.
namespace Welririx.Core.Restrictions
{
	public enum TableType
	{
		BusinessObject,
		CodeDefinition
	}
}
