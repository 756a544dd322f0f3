// Stand-in for the platform: search applets - a search page holding a view whose grid lists the
// rows of a metadata table that fit the conditions and the typed criteria.
using System.Collections;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	public abstract class SearchApplet : VisualApplet
	{
		private const string SearchView = "SearchView";

		/// <summary>
		/// Opens the search page holding the view.
		/// </summary>
		public Result InitView(bool modal, string view)
		{
			SaveStateValue(SearchView, view);
			return OpenModalWindow("~/MetaData/Search.aspx", 600, 500, "Search");
		}

		/// <summary>
		/// Opens the search page holding the view named after the applet, less "Applet".
		/// </summary>
		public Result InitView(bool modal, bool namedView)
		{
			return InitView(modal, PagePath + "/" + GetType().Name.Replace("Applet", "") + ".ascx");
		}

		protected override Result InitialLoad()
		{
			Result result = SwapView("uccSearch", (string)GetStateValue(SearchView));
			if (result.IsSuccess)
				result = PerformSearch();
			return result;
		}

		public virtual Result PerformSearch()
		{
			return PerformSearch(new DBOperativeCollection(), false);
		}

		/// <summary>
		/// Fills the view's grid with the rows of its business object that fit the conditions and,
		/// unless they substitute them, the criteria typed into the bound edit boxes (as prefixes).
		/// </summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result result = Result.Success;
			Control view = FindControl("uccSearch");
			Grid grid = null;
			foreach (Control control in PageControls.All(view))
			{
				EditBox criterion = control as EditBox;
				if (control is Grid)
					grid = (Grid)control;
				else if (!substitute && criterion != null && criterion.Binding != null && criterion.Text.Trim().Length > 0)
					wheres.Add(new IDOperativeByCommonID("MetaData", criterion.Binding, ComparisonOperator.Like, criterion.Text.Trim() + "%"));
			}
			if (grid != null)
			{
				ArrayList values = new ArrayList();
				string sql = "SELECT * FROM \"" + grid.BusinessObject + "\"" + OperativeSql.Where(wheres, values);
				grid.State.AddData(CurrentUser.GetProvider().Query(sql, values.ToArray()));
				grid.State.GridCommand.ClearFirst = true;
			}
			else
			{
				result = new Result(1, ResultSeverity.Error, "The search view has no grid.");
			}
			return result;
		}
	}
}
