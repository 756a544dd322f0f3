// Stand-in for the platform: rule callbacks and the commands that a rule sends to its page.
using System.Collections;
using Welririx.Core;

namespace Welririx.UI.Web.Events
{
	/// <summary>
	/// Callback of a child applet or a message box; gets the values it closed with.
	/// </summary>
	public delegate Result EventDelegate(params object[] vals);

	/// <summary>
	/// A command for the page: carried out when it is added or when the page renders.
	/// </summary>
	public abstract class Command
	{
	}

	public class CmdRenderScript : Command
	{
		public CmdRenderScript(string script)
		{
			Script = script;
		}

		public string Script { get; private set; }
	}

	/// <summary>
	/// A message box with its buttons; the answer goes to the callback.
	/// </summary>
	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType
		{
			OK,
			ContinueCancelCancel
		}

		public enum MessageBoxButton
		{
			OK,
			Continue,
			Cancel
		}

		public CmdShowMessageBox(string message, MessageBoxType type, EventDelegate callback)
		{
			Message = message;
			Type = type;
			Callback = callback;
		}

		public string Message { get; private set; }
		public MessageBoxType Type { get; private set; }
		public EventDelegate Callback { get; private set; }

		public MessageBoxButton[] Buttons
		{
			get
			{
				if (Type == MessageBoxType.ContinueCancelCancel)
					return new MessageBoxButton[] { MessageBoxButton.Continue, MessageBoxButton.Cancel };
				return new MessageBoxButton[] { MessageBoxButton.OK };
			}
		}
	}

	/// <summary>
	/// A command that changes the nodes of a tree.
	/// </summary>
	public abstract class TreeCommand : Command
	{
		protected TreeCommand(string treeId)
		{
			TreeId = treeId;
		}

		public string TreeId { get; private set; }

		/// <summary>
		/// Changes the roots of the tree.
		/// </summary>
		internal abstract void Apply(ArrayList roots);

		internal static TreeNodeWeb Find(ArrayList roots, string id)
		{
			foreach (TreeNodeWeb root in roots)
			{
				TreeNodeWeb found = root.Find(id);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public class CmdAddRootTreeNode : TreeCommand
	{
		private readonly TreeNodeWeb node;

		public CmdAddRootTreeNode(string treeId, TreeNodeWeb node) : base(treeId)
		{
			this.node = node;
		}

		internal override void Apply(ArrayList roots)
		{
			roots.Add(node);
		}
	}

	public class CmdResetNode : TreeCommand
	{
		private readonly string nodeId;

		public CmdResetNode(string treeId, string nodeId) : base(treeId)
		{
			this.nodeId = nodeId;
		}

		internal override void Apply(ArrayList roots)
		{
			TreeNodeWeb node = Find(roots, nodeId);
			if (node != null)
			{
				node.Children.Clear();
				node.Loaded = false;
			}
		}
	}

	public class CmdTreeReplaceNode : TreeCommand
	{
		private readonly string nodeId;
		private readonly TreeNodeWeb node;

		public CmdTreeReplaceNode(string treeId, string nodeId, TreeNodeWeb node) : base(treeId)
		{
			this.nodeId = nodeId;
			this.node = node;
		}

		internal override void Apply(ArrayList roots)
		{
			Replace(roots, nodeId, node);
		}

		private static bool Replace(ArrayList nodes, string id, TreeNodeWeb node)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				TreeNodeWeb current = (TreeNodeWeb)nodes[i];
				if (current.Id == id)
				{
					nodes[i] = node;
					return true;
				}
				if (Replace(current.Children, id, node))
					return true;
			}
			return false;
		}
	}

	public class CmdAddTreeNode : TreeCommand
	{
		private readonly string parentId;
		private readonly TreeNodeWeb node;

		public CmdAddTreeNode(string treeId, string parentId, TreeNodeWeb node) : base(treeId)
		{
			this.parentId = parentId;
			this.node = node;
		}

		internal override void Apply(ArrayList roots)
		{
			TreeNodeWeb parent = Find(roots, parentId);
			if (parent != null)
				parent.Children.Add(node);
		}
	}

	public class CmdNoMoreTreeNodes : TreeCommand
	{
		private readonly string nodeId;

		public CmdNoMoreTreeNodes(string treeId, string nodeId) : base(treeId)
		{
			this.nodeId = nodeId;
		}

		internal override void Apply(ArrayList roots)
		{
			TreeNodeWeb node = Find(roots, nodeId);
			if (node != null)
				node.Loaded = true;
		}
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		public CmdSetInternalButtonDisabled(string buttonId, bool disabled)
		{
			ButtonId = buttonId;
			Disabled = disabled;
		}

		public string ButtonId { get; private set; }
		public bool Disabled { get; private set; }
	}
}
