// Stand-in for the platform: the grid control and its state, which lasts in the applet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Applet;

namespace Welririx.UI.Web.Controls
{
	public class GridColumn
	{
		public string ID { get; set; }
		public string DataField { get; set; }
		public string HeaderText { get; set; }
	}

	public class GridCell
	{
		internal GridCell(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
	}

	public class GridRow
	{
		private readonly Dictionary<string, GridCell> cells = new Dictionary<string, GridCell>();

		/// <summary>
		/// The row's cells by data field.
		/// </summary>
		public Dictionary<string, GridCell> Cells { get { return cells; } }
	}

	/// <summary>
	/// What the next render of the grid does with its old rows.
	/// </summary>
	public class GridCommand
	{
		/// <summary>
		/// Drops the old selection and deletions before the rows are shown again.
		/// </summary>
		public bool ClearFirst { get; set; }
	}

	/// <summary>
	/// A grid's rows (its data source), selection, deletions and cell colours.
	/// </summary>
	public class GridState
	{
		private readonly ArrayList deletedKeys = new ArrayList();
		private readonly List<GridRow> selectedRows = new List<GridRow>();
		private readonly Hashtable foregrounds = new Hashtable();
		private readonly GridCommand gridCommand = new GridCommand();

		public object DataSource { get; set; }
		public object SelectedKey { get; set; }
		public ArrayList DeletedKeys { get { return deletedKeys; } }
		public List<GridRow> SelectedRows { get { return selectedRows; } }
		public GridCommand GridCommand { get { return gridCommand; } }

		public void AddData(DataTable table)
		{
			DataSource = table;
		}

		public Result SetCellForeground(string rowKey, string columnId, Color color)
		{
			foregrounds[rowKey + "|" + columnId] = color;
			return Result.Success;
		}

		internal Color Foreground(string rowKey, string columnId)
		{
			object color = foregrounds[rowKey + "|" + columnId];
			return color == null ? Color.Empty : (Color)color;
		}

		internal IEnumerable Rows
		{
			get
			{
				DataTable table = DataSource as DataTable;
				return table != null ? table.Rows : (DataSource as IEnumerable ?? new object[0]);
			}
		}

		internal static object Field(object row, string field)
		{
			DataRow dataRow = row as DataRow;
			if (dataRow != null)
				return dataRow.Table.Columns.Contains(field) ? dataRow[field] : null;
			object value = row;
			foreach (string part in field.Split('.'))
				value = value == null ? null : value.GetType().GetProperty(part).GetValue(value, null);
			return value;
		}
	}

	/// <summary>
	/// A grid of rows from its state's data source; rows offer select, edit and delete links for
	/// the rules named here.
	/// </summary>
	[ParseChildren(true, "Columns")]
	public class Grid : Control, IValueControl, IRuleControl
	{
		private readonly List<GridColumn> columns = new List<GridColumn>();

		public string DataKeyField { get; set; }
		public string SelectRule { get; set; }
		public string EditRule { get; set; }
		public string DeleteRule { get; set; }
		/// <summary>
		/// The metadata table that a search over this grid reads.
		/// </summary>
		public string BusinessObject { get; set; }

		[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
		public List<GridColumn> Columns { get { return columns; } }

		public string Binding { get { return null; } }

		public GridState State
		{
			get
			{
				VisualApplet applet = ((Page)Page).BoundApplet;
				GridState state = applet.ControlValues[ID] as GridState;
				if (state == null)
					applet.ControlValues[ID] = state = new GridState();
				return state;
			}
		}

		public object Value
		{
			get { return State; }
			set { ((Page)Page).BoundApplet.ControlValues[ID] = value; }
		}

		public void ReadPost(NameValueCollection form) {}

		public Result Act(VisualApplet applet, string action, string argument)
		{
			GridState state = State;
			int key;
			object rowKey = Int32.TryParse(argument, out key) ? (object)key : argument;
			if (action == "delete")
			{
				state.DeletedKeys.Clear();
				state.DeletedKeys.Add(rowKey);
				return AppletSession.Invoke(applet, DeleteRule, new object[0]);
			}
			if (action == "edit")
				return AppletSession.Invoke(applet, EditRule, new object[] { argument });
			state.SelectedKey = rowKey;
			state.SelectedRows.Clear();
			foreach (object row in state.Rows)
			{
				if (Convert.ToString(GridState.Field(row, DataKeyField)) == argument)
				{
					GridRow selected = new GridRow();
					foreach (GridColumn column in columns)
						selected.Cells[column.DataField] = new GridCell(GridState.Field(row, column.DataField));
					state.SelectedRows.Add(selected);
				}
			}
			return String.IsNullOrEmpty(SelectRule) ? Result.Success : AppletSession.Invoke(applet, SelectRule, new object[0]);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			GridState state = State;
			if (state.GridCommand.ClearFirst)
			{
				state.DeletedKeys.Clear();
				state.SelectedKey = null;
				state.SelectedRows.Clear();
				state.GridCommand.ClearFirst = false;
			}
			writer.Write("<table id=\"{0}\" class=\"wrGrid\"><tr>", ClientID);
			foreach (GridColumn column in columns)
				writer.Write("<th>{0}</th>", HttpUtility.HtmlEncode(column.HeaderText ?? column.DataField));
			writer.Write("</tr>");
			foreach (object row in state.Rows)
			{
				string key = Convert.ToString(DataKeyField == null ? null : GridState.Field(row, DataKeyField));
				writer.Write("<tr data-key=\"{0}\"{1}>", key, state.SelectedKey != null && key == Convert.ToString(state.SelectedKey) ? " class=\"wrSelected\"" : "");
				foreach (GridColumn column in columns)
				{
					Color color = state.Foreground(key, column.ID);
					writer.Write("<td data-field=\"{0}\"{1}>{2}</td>", column.DataField, color.IsEmpty ? "" : " style=\"color:" + color.Name + "\"", HttpUtility.HtmlEncode(Convert.ToString(GridState.Field(row, column.DataField))));
				}
				foreach (string action in new string[] { SelectRule != null ? "select" : null, EditRule != null ? "edit" : null, DeleteRule != null ? "delete" : null })
					if (action != null)
						writer.Write("<td><button type=\"submit\" name=\"__rule\" value=\"{0}|{1}|{2}\">{1}</button></td>", ID, action, key);
				writer.Write("</tr>");
			}
			writer.Write("</table>");
		}
	}
}
