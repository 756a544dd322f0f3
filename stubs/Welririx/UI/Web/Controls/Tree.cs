// Stand-in for the platform: the tree control; its nodes and selection last in the applet.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Applet;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// The node a tree's last action (select or expand) was on.
	/// </summary>
	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; }
	}

	/// <summary>
	/// A tree of TreeNodeWeb; a node's text selects it, "+" loads its children. Selecting runs
	/// SelectRule and expanding ExpandRule, when set.
	/// </summary>
	public class Tree : Control, IValueControl, IRuleControl
	{
		public string SelectRule { get; set; }
		public string ExpandRule { get; set; }

		public string Binding { get { return null; } }

		public object Value
		{
			get { return State(((Page)Page).BoundApplet); }
			set { ((Page)Page).BoundApplet.ControlValues[ID] = value; }
		}

		public void ReadPost(NameValueCollection form) {}

		private TreeSelectionState State(VisualApplet applet)
		{
			TreeSelectionState state = applet.ControlValues[ID] as TreeSelectionState;
			if (state == null)
				applet.ControlValues[ID] = state = new TreeSelectionState { ActionNodeId = "" };
			return state;
		}

		/// <summary>
		/// The root nodes of an applet's tree.
		/// </summary>
		internal static ArrayList Roots(VisualApplet applet, string treeId)
		{
			ArrayList roots = applet.Trees[treeId] as ArrayList;
			if (roots == null)
				applet.Trees[treeId] = roots = new ArrayList();
			return roots;
		}

		public Result Act(VisualApplet applet, string action, string argument)
		{
			State(applet).ActionNodeId = argument;
			string rule = action == "expand" ? ExpandRule : SelectRule;
			return rule == null ? Result.Success : AppletSession.Invoke(applet, rule, new object[0]);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			VisualApplet applet = ((Page)Page).BoundApplet;
			writer.Write("<div id=\"{0}\" class=\"wrTree\">", ClientID);
			RenderNodes(writer, Roots(applet, ID), State(applet).ActionNodeId, false);
			writer.Write("</div>");
		}

		private void RenderNodes(HtmlTextWriter writer, ArrayList nodes, string selected, bool sorted)
		{
			ArrayList list = new ArrayList(nodes);
			if (sorted)
				list.Sort(new NodeTextComparer());
			writer.Write("<ul>");
			foreach (TreeNodeWeb node in list)
			{
				writer.Write("<li data-node=\"{0}\" class=\"{1}{2}\">", node.Id, node.IconUrl, node.Id == selected ? " wrSelected" : "");
				bool open = node.Children.Count > 0 && (node.IsInitiallyExpanded || node.Loaded);
				if (node.MightHaveChildren && !node.Loaded && !open)
					writer.Write("<button type=\"submit\" name=\"__rule\" value=\"{0}|expand|{1}\">+</button>", ID, node.Id);
				writer.Write("<button type=\"submit\" name=\"__rule\" value=\"{0}|select|{1}\">{2}</button>", ID, node.Id, HttpUtility.HtmlEncode(node.DisplayText));
				if (open)
					RenderNodes(writer, node.Children, selected, node.IsSortedByText);
				writer.Write("</li>");
			}
			writer.Write("</ul>");
		}

		private class NodeTextComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return String.Compare(((TreeNodeWeb)x).DisplayText, ((TreeNodeWeb)y).DisplayText, StringComparison.OrdinalIgnoreCase);
			}
		}
	}
}
