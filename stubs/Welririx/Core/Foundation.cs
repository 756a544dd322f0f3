// Stand-in for the platform: the name every product family has.
namespace Welririx.Core.Foundation
{
	public interface IProductFamilyBase
	{
		string Name { get; set; }
	}
}
