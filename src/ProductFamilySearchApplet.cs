using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Search;
using Welririx.Core.AccessControl;
using Welririx.Core.Session;

namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// Summary description for ProductFamilySearchApplet.
	/// </summary>
	public class ProductFamilySearchApplet : SearchApplet
	{
		public ProductFamilySearchApplet()
		{
		}

		/// <summary>
		/// bShowAll - boolean, this determines if the search returns the product families of every owner instead of only the welririx product families
		/// </summary>
		public bool bShowAll
		{
			get
			{
				// An unset state value reads as false, so by default only product families owned
				// by WELRIRIX are searched.
				return (this.GetStateValue("bShowAll")!=null && (bool)this.GetStateValue("bShowAll"));
			}
			set
			{
				this.SaveStateValue("bShowAll",value);
			}

		}
		
		public override Result InitView()
		{
			return base.InitView(true,true); 
		}

		public Result InitView(bool bShowAllOwners)
		{
			// Passing false leaves any earlier saved value in place rather than resetting it to
			// false.
			if(bShowAllOwners)
				bShowAll = true;
			return base.InitView(true,true); 
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings(); // required!
			
			// The flag is cleared so the next search starts from the default owner filter.
			this.ClearStateValue("bShowAll");
		}

		public override Result PerformSearch()
		{
			DBOperativeCollection wheres = new DBOperativeCollection(); 
			// The public overload adds the owner filter and then calls the protected overload,
			// which adds it a second time when bShowAll is false. The filter ends up in wheres
			// twice.
			if(!bShowAll)
				wheres.Add(new IDOperativeByCommonID("MetaData", "ProductFamily.Owner", ComparisonOperator.Equal, "WELRIRIX"));
			return base.PerformSearch(wheres,false);
		}

		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			if(!bShowAll)
				wheres.Add(new IDOperativeByCommonID("MetaData", "ProductFamily.Owner", ComparisonOperator.Equal, "WELRIRIX"));

			return base.PerformSearch (wheres, substitute);
		}



	}
}
