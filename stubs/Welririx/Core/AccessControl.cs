// Stand-in for the platform: the signed-in user that applets and business objects work for.
using Welririx.Core.Database;
using Welririx.Core.Session;

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
		UserInfo UserInfo { get; }
		DataProvider GetProvider();
	}
}
