// Stand-in for the platform: the session's view of the signed-in user.
using Welririx.Core.AccessControl;

namespace Welririx.Core.Session
{
	public class UserInfo
	{
		public UserInfo(IAccessUser user)
		{
			User = user;
		}

		public IAccessUser User { get; private set; }
	}
}
