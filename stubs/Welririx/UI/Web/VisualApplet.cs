// Stand-in for the platform: the applet base classes - state, components, windows, child applets.
using System;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>
	/// The components of an applet by id.
	/// </summary>
	public class ComponentList
	{
		private readonly Hashtable components = new Hashtable();

		public object GetByID(string id)
		{
			return components[id];
		}

		public void RemoveByID(string id)
		{
			components.Remove(id);
		}

		internal void Add(string id, IComponent component)
		{
			components[id] = component;
		}
	}

	/// <summary>
	/// A child applet added with AddChildApplet, for CallChildApplet by method name.
	/// </summary>
	public class VisualDelegate
	{
		internal VisualDelegate(VisualApplet applet)
		{
			Applet = applet;
		}

		internal VisualApplet Applet { get; private set; }
	}

	/// <summary>
	/// A server-side controller of pages: its rules run on the posts of its pages.
	/// </summary>
	public abstract class VisualApplet
	{
		private readonly Hashtable state = new Hashtable();
		private readonly Hashtable children = new Hashtable();
		private readonly ComponentList compList = new ComponentList();
		private readonly VisualContext vContext = new VisualContext();

		internal AppletSession Session;
		internal VisualApplet Parent;
		internal EventDelegate Callback;
		/// <summary>
		/// The stack of windows (view paths), the top one last.
		/// </summary>
		internal readonly ArrayList Windows = new ArrayList();
		/// <summary>
		/// The last value of each control, grid and tree state included.
		/// </summary>
		internal readonly Hashtable ControlValues = new Hashtable();
		/// <summary>
		/// The nodes of each tree, by tree id.
		/// </summary>
		internal readonly Hashtable Trees = new Hashtable();
		/// <summary>
		/// The user control swapped into each container, by page path and container id.
		/// </summary>
		internal readonly Hashtable Swaps = new Hashtable();

		public VisualContext VContext { get { return vContext; } }

		public ComponentList CompList { get { return compList; } }

		/// <summary>
		/// The page of the request.
		/// </summary>
		protected Welririx.UI.Web.Controls.Page Page { get { return vContext.Page as Welririx.UI.Web.Controls.Page; } }

		protected IAccessUser CurrentUser { get { return Session.User; } }

		/// <summary>
		/// The applet's namespace less "Welririx.", dots as slashes, e.g. "MetaData/MetaDataWizards/".
		/// </summary>
		protected virtual string PageUrl
		{
			get { return GetType().Namespace.Substring("Welririx.".Length).Replace('.', '/') + "/"; }
		}

		protected string PagePath { get { return "~/" + PageUrl.TrimEnd('/'); } }

		#region Views

		/// <summary>
		/// Opens the view named after the applet.
		/// </summary>
		public virtual Result InitView()
		{
			return OpenWindow(PagePath + "/" + GetType().Name + ".aspx", 0, 0);
		}

		protected virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		protected virtual Result InitialLoad()
		{
			return Result.Success;
		}

		/// <summary>
		/// Runs when the applet ends; drops what the runtime kept for its controls.
		/// </summary>
		protected virtual void CleanUpStateSettings()
		{
			ControlValues.Clear();
			Trees.Clear();
			Swaps.Clear();
		}

		internal Result RunSetDefaultValues()
		{
			return SetDefaultValues();
		}

		internal void InvokeCleanUp()
		{
			CleanUpStateSettings();
		}

		internal Result RunToWindowObjects(Control root)
		{
			return ToWindowObjects(root);
		}

		internal Result RunInitialLoad()
		{
			return InitialLoad();
		}

		/// <summary>
		/// Resolves a view path: "~/..." stays, a bare file name lies beside the current page,
		/// any other path is from the site's root.
		/// </summary>
		internal string ResolveView(string path)
		{
			if (path.StartsWith("~/"))
				return path;
			if (path.StartsWith("/"))
				return "~" + path;
			if (path.IndexOf('/') == -1 && vContext.Page != null)
			{
				string current = vContext.Page.AppRelativeVirtualPath;
				return current.Substring(0, current.LastIndexOf('/') + 1) + path;
			}
			return "~/" + path;
		}

		protected Result OpenModalWindow(string path, int width, int height, string title)
		{
			Windows.Add(new AppletWindow(ResolveView(path), title));
			return Result.Success;
		}

		protected Result OpenWindow(string path, int width, int height)
		{
			Windows.Add(new AppletWindow(ResolveView(path), null));
			return Result.Success;
		}

		/// <summary>
		/// Replaces the top window.
		/// </summary>
		protected Result SetViewPage(string path)
		{
			string title = null;
			if (Windows.Count > 0)
			{
				title = ((AppletWindow)Windows[Windows.Count - 1]).Title;
				Windows.RemoveAt(Windows.Count - 1);
			}
			Windows.Add(new AppletWindow(ResolveView(path), title));
			return Result.Success;
		}

		protected Result CloseModalView()
		{
			return CloseTopWindow(new object[0]);
		}

		/// <summary>
		/// Closes the top window, then runs the rule of this applet.
		/// </summary>
		protected Result CloseModalView(string rule)
		{
			Result result = CloseTopWindow(new object[0]);
			if (result.IsSuccess)
				result = AppletSession.Invoke(this, rule, new object[0]);
			return result;
		}

		protected Result CloseModalView(params object[] vals)
		{
			return CloseTopWindow(vals);
		}

		protected Result CloseView()
		{
			return CloseTopWindow(new object[0]);
		}

		protected Result CloseWindow()
		{
			return CloseTopWindow(new object[0]);
		}

		protected Result CloseApplet()
		{
			return Session.End(this, new object[0]);
		}

		protected Result CloseApplet(bool modal, params object[] vals)
		{
			return Session.End(this, vals);
		}

		/// <summary>
		/// Pops the top window; the applet ends with the values when none is left.
		/// </summary>
		private Result CloseTopWindow(object[] vals)
		{
			if (Windows.Count > 0)
				Windows.RemoveAt(Windows.Count - 1);
			if (Windows.Count == 0)
				return Session.End(this, vals);
			return Result.Success;
		}

		#endregion

		#region State and components

		protected object GetStateValue(string key)
		{
			return state[key];
		}

		protected void SaveStateValue(string key, object value)
		{
			state[key] = value;
		}

		protected void ClearStateValue(string key)
		{
			state.Remove(key);
		}

		protected void AddComponent(IComponent component, string id)
		{
			compList.Add(id, component);
		}

		protected object NewComponent(string moniker)
		{
			return ServerApplication.NewComponent(moniker, null, CurrentUser);
		}

		/// <summary>
		/// Creates a component for a user, given as the user or as its UserInfo.
		/// </summary>
		protected object NewComponent(string moniker, object user)
		{
			Welririx.Core.Session.UserInfo info = user as Welririx.Core.Session.UserInfo;
			return ServerApplication.NewComponent(moniker, null, info != null ? info.User : (IAccessUser)user);
		}

		protected string LoadLocalString(string key)
		{
			return new ResourceManager(GetType().FullName, GetType().Assembly).GetString(key);
		}

		#endregion

		#region Child applets

		protected Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			return Session.Start(moniker, this, callback, args);
		}

		/// <summary>
		/// Calls a method of a child added with AddChildApplet; it works on this applet's page.
		/// </summary>
		protected Result CallChildApplet(VisualDelegate child, string method)
		{
			child.Applet.VContext.Page = vContext.Page;
			return AppletSession.Invoke(child.Applet, method, new object[0]);
		}

		protected Result AddChildApplet(string moniker)
		{
			VisualApplet child = AppletSession.Create(moniker);
			child.Session = Session;
			child.Parent = this;
			children[moniker] = child;
			return child.SetDefaultValues();
		}

		protected VisualDelegate FindChild(string moniker)
		{
			VisualApplet child = children[moniker] as VisualApplet;
			return child == null ? null : new VisualDelegate(child);
		}

		#endregion

		#region Messages

		protected Result OpenMessageBox(string message)
		{
			return OpenMessageBox(message, null);
		}

		protected Result OpenMessageBox(string message, EventDelegate callback)
		{
			Session.MessageBoxes.Add(new CmdShowMessageBox(message, CmdShowMessageBox.MessageBoxType.OK, callback));
			return Result.Success;
		}

		protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, string title, string iconUrl, int width, int height, bool modal, EventDelegate callback)
		{
			Session.MessageBoxes.Add(new CmdShowMessageBox(message, type, callback));
			return Result.Success;
		}

		/// <summary>
		/// Shows a message beside a control.
		/// </summary>
		protected Result SetValidationMessage(string controlId, string message)
		{
			Session.ValidationMessages[controlId] = message;
			return Result.Success;
		}

		#endregion

		#region Controls

		/// <summary>
		/// The control of the current page (swapped user controls included) with that id.
		/// </summary>
		protected Control FindControl(string id)
		{
			return PageControls.Find(vContext.Page, id, false);
		}

		protected object GetControlValue(string id)
		{
			return GetValue(PageControls.Find(vContext.Page, id, false) as IValueControl, id);
		}

		protected Result SetControlValue(string id, object value)
		{
			return SetValue(PageControls.Find(vContext.Page, id, false) as IValueControl, id, value);
		}

		/// <summary>
		/// As GetControlValue, for the control whose id contains the text.
		/// </summary>
		protected object GetControlValueContaining(string text)
		{
			IValueControl control = PageControls.Find(vContext.Page, text, true) as IValueControl;
			return GetValue(control, control != null ? ((Control)control).ID : KnownId(text));
		}

		protected Result SetControlValueContaining(string text, object value)
		{
			IValueControl control = PageControls.Find(vContext.Page, text, true) as IValueControl;
			return SetValue(control, control != null ? ((Control)control).ID : KnownId(text), value);
		}

		private string KnownId(string text)
		{
			foreach (string id in ControlValues.Keys)
				if (id.IndexOf(text) != -1)
					return id;
			return text;
		}

		private object GetValue(IValueControl control, string id)
		{
			if (control != null)
				ControlValues[id] = control.Value;
			return ControlValues[id];
		}

		private Result SetValue(IValueControl control, string id, object value)
		{
			ControlValues[id] = value;
			if (control != null)
				control.Value = value;
			return Result.Success;
		}

		/// <summary>
		/// Loads a user control into a container of the current page and fills its bound controls.
		/// </summary>
		protected Result SwapView(string containerId, string path)
		{
			CmdSwapView swapView;
			return SwapView(containerId, path, out swapView);
		}

		protected Result SwapView(string containerId, string path, out CmdSwapView swapView)
		{
			Result result = Result.Success;
			swapView = null;
			UserControlContainer container = PageControls.Find(vContext.Page, containerId, false) as UserControlContainer;
			if (container != null)
			{
				string view = ResolveView(path);
				Swaps[SwapKey(vContext.Page, containerId)] = view;
				swapView = new CmdSwapView(container.LoadView(view));
				result = ToWindowObjects(swapView.Content);
			}
			else
			{
				result = new Result(1, ResultSeverity.Error, "Unable to find the container " + containerId + " on the page.");
			}
			return result;
		}

		internal static string SwapKey(System.Web.UI.Page page, string containerId)
		{
			return page.AppRelativeVirtualPath + "#" + containerId;
		}

		/// <summary>
		/// Puts the values of the components into the bound controls under the root.
		/// </summary>
		protected Result ToWindowObjects(Control root)
		{
			foreach (IValueControl control in PageControls.ValueControls(root))
			{
				if (control.Binding != null && control.Binding.Length > 0)
					control.Value = Bindings.Get(compList, control.Binding);
			}
			return Result.Success;
		}

		#endregion
	}

	/// <summary>
	/// An applet started by another one.
	/// </summary>
	public abstract class ChildVisualApplet : VisualApplet
	{
	}
}
