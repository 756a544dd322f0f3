// Stand-in for the platform: a node of a web tree, as the tree commands carry it.
using System.Collections;

namespace Welririx.UI
{
	public class TreeNodeWeb
	{
		public TreeNodeWeb(string id, string displayText)
		{
			Id = id;
			DisplayText = displayText;
			MightHaveChildren = true;
			Children = new ArrayList();
		}

		public string Id { get; private set; }
		public string DisplayText { get; set; }
		/// <summary>
		/// Icon name, rendered as the node's class.
		/// </summary>
		public string IconUrl { get; set; }
		public bool IsSortedByText { get; set; }
		public bool IsInitiallyExpanded { get; set; }
		/// <summary>
		/// Whether an expand link is offered before the node's children were loaded.
		/// </summary>
		public bool MightHaveChildren { get; set; }
		public ArrayList Children { get; private set; }
		/// <summary>
		/// Set when the node's children were loaded (no more nodes to come).
		/// </summary>
		internal bool Loaded { get; set; }

		internal TreeNodeWeb Find(string id)
		{
			if (Id == id)
				return this;
			foreach (TreeNodeWeb child in Children)
			{
				TreeNodeWeb found = child.Find(id);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
