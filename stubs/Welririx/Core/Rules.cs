// Stand-in for the platform: the formula handlers of product families.
using System.Collections;

namespace Welririx.Core.Business.Rules
{
	public interface IEventHandlerCollection
	{
		int Count { get; }
		Result LoadHandlersForAllAgencyProducts(ArrayList productFamilies, ref string formulaNames);
		Result RebuildFormulasForAgencyProductFamily(ref string errorMessage);
	}
}
