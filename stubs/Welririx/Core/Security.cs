// Stand-in for the platform: sign-in is not rebuilt; every session works as this one fixed user.
using Welririx.Core.AccessControl;
using Welririx.Core.Database;
using Welririx.Core.Session;

namespace Welririx.Core.Security
{
	/// <summary>
	/// The one stand-in user; it owns the database provider of its session.
	/// </summary>
	public class StandInUser : IAccessUser
	{
		private readonly DataProvider provider = new DataProvider();
		private readonly UserInfo userInfo;

		public StandInUser()
		{
			userInfo = new UserInfo(this);
		}

		public UserInfo UserInfo { get { return userInfo; } }

		public DataProvider GetProvider()
		{
			return provider;
		}
	}
}
