// Stand-in for the platform: the table selector and the enumeration manager applets.
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.MetaData
{
	/// <summary>
	/// Lists the tables to pick one; closes with the picked table's key as an int.
	/// </summary>
	public class TableSelectorApplet : VisualApplet
	{
		protected override Result InitialLoad()
		{
			((Grid)FindControl("gTables")).State.AddData(CurrentUser.GetProvider().Query(
				"SELECT t.TableKey, f.Name AS Family, t.CommonID FROM \"Table\" t JOIN ProductFamily f ON f.ProductFamilyKey = t.ProductFamilyKey ORDER BY f.Name, t.CommonID"));
			return Result.Success;
		}

		public Result OnSelectTableClick()
		{
			GridState state = (GridState)GetControlValue("gTables");
			if (!(state.SelectedKey is int))
				return OpenMessageBox("Select a table.");
			return CloseApplet(true, (int)state.SelectedKey);
		}
	}

	/// <summary>
	/// Draws the enumeration groupings, each with its values, as the tree EnumerationManagerTree
	/// into the page of the applet that added it.
	/// </summary>
	public class EnumerationManagerApplet : VisualApplet
	{
		private const string TreeId = "EnumerationManagerTree";
		private const string RootId = "EnumerationGroupingsRoot";

		public Result ShowAppletView()
		{
			Result result = Result.Success;
			TreeNodeWeb root = new TreeNodeWeb(RootId, "Enumeration Groupings");
			root.IsInitiallyExpanded = true;
			TreeNodeWeb grouping = null;
			foreach (DataRow row in ServerApplication.EnumerationsConfig.Groupings(CurrentUser.GetProvider()).Rows)
			{
				string groupingId = "EnumerationGrouping_" + row["EnumerationGroupingKey"];
				if (grouping == null || grouping.Id != groupingId)
				{
					grouping = new TreeNodeWeb(groupingId, (string)row["Name"]);
					grouping.IsInitiallyExpanded = true;
					root.Children.Add(grouping);
				}
				if (row["EnumerationValueKey"] is long)
				{
					TreeNodeWeb value = new TreeNodeWeb("EnumerationValue_" + row["EnumerationValueKey"], (string)row["Value"]);
					value.MightHaveChildren = false;
					grouping.Children.Add(value);
				}
			}
			if (Tree.Roots(Page.BoundApplet, TreeId).Count == 0)
				result = Page.AddCommand(new CmdAddRootTreeNode(TreeId, root));
			else
				result = Page.AddCommand(new CmdTreeReplaceNode(TreeId, RootId, root));
			return result;
		}
	}
}
