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
		private const string SearchGrid = "SearchGrid";
		private const string SearchObject = "SearchObject";
		private const string SearchCriteria = "SearchCriteria";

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

		/// <summary>
		/// Puts the view into the search page, notes its grid, business object and criteria, and
		/// searches.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = SwapView("uccSearch", (string)GetStateValue(SearchView));
			Hashtable criteria = new Hashtable();
			foreach (Control control in PageControls.All(FindControl("uccSearch")))
			{
				Grid grid = control as Grid;
				EditBox criterion = control as EditBox;
				if (grid != null)
				{
					SaveStateValue(SearchGrid, grid.ID);
					SaveStateValue(SearchObject, grid.BusinessObject);
				}
				else if (criterion != null && criterion.Binding != null)
				{
					criteria[criterion.ID] = criterion.Binding;
				}
			}
			SaveStateValue(SearchCriteria, criteria);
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
		/// It works from any page: the grid's state and the criteria last in the applet.
		/// </summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result result = Result.Success;
			Hashtable criteria = (Hashtable)GetStateValue(SearchCriteria);
			GridState state = GetStateValue(SearchGrid) == null ? null : GetControlValue((string)GetStateValue(SearchGrid)) as GridState;
			if (state != null)
			{
				foreach (DictionaryEntry criterion in criteria)
				{
					string text = ((string)GetControlValue((string)criterion.Key) ?? "").Trim();
					if (!substitute && text.Length > 0)
						wheres.Add(new IDOperativeByCommonID("MetaData", (string)criterion.Value, ComparisonOperator.Like, text + "%"));
				}
				ArrayList values = new ArrayList();
				string sql = "SELECT * FROM \"" + GetStateValue(SearchObject) + "\"" + OperativeSql.Where(wheres, values);
				state.AddData(CurrentUser.GetProvider().Query(sql, values.ToArray()));
				state.GridCommand.ClearFirst = true;
			}
			else
			{
				result = new Result(1, ResultSeverity.Error, "The search view has no grid.");
			}
			return result;
		}
	}
}
