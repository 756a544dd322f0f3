// Stand-in for the platform: the applet runtime of a browser session - the stack of running
// applets, starting and ending them, and the start page.
using System;
using System.Collections;
using System.Reflection;
using System.Web;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Security;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Applet
{
	/// <summary>
	/// What an applet works in: the page of the current request.
	/// </summary>
	public class VisualContext
	{
		public System.Web.UI.Page Page { get; set; }
	}

	/// <summary>
	/// One window of an applet: the view's path (with its query) and its title.
	/// </summary>
	internal class AppletWindow
	{
		internal AppletWindow(string path, string title)
		{
			Path = path;
			Title = title;
		}

		internal string Path { get; private set; }
		internal string Title { get; private set; }
	}

	/// <summary>
	/// The running applets of one browser session, the top one last, and what the next page shows.
	/// </summary>
	public class AppletSession
	{
		private const string SessionKey = "Welririx.AppletSession";

		internal readonly ArrayList Stack = new ArrayList();
		internal readonly ArrayList MessageBoxes = new ArrayList();
		internal readonly Hashtable ValidationMessages = new Hashtable();
		internal string ErrorMessage;
		internal readonly IAccessUser User = new StandInUser();

		internal static AppletSession Current(HttpContext context)
		{
			return context.Session[SessionKey] as AppletSession;
		}

		internal VisualApplet Top
		{
			get { return Stack.Count == 0 ? null : (VisualApplet)Stack[Stack.Count - 1]; }
		}

		/// <summary>
		/// The top window of the top applet.
		/// </summary>
		internal AppletWindow TopWindow
		{
			get
			{
				for (int i = Stack.Count - 1; i >= 0; i--)
				{
					VisualApplet applet = (VisualApplet)Stack[i];
					if (applet.Windows.Count > 0)
						return (AppletWindow)applet.Windows[applet.Windows.Count - 1];
				}
				return null;
			}
		}

		internal static VisualApplet Create(string moniker)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(moniker);
				if (type != null)
					return (VisualApplet)Activator.CreateInstance(type);
			}
			throw new TypeLoadException("No applet " + moniker + ".");
		}

		/// <summary>
		/// Starts an applet above the caller: SetDefaultValues once, then the InitView that fits the
		/// arguments. It runs on the caller's page; a failed start leaves no applet behind.
		/// </summary>
		internal Result Start(string moniker, VisualApplet caller, EventDelegate callback, object[] args)
		{
			VisualApplet applet = Create(moniker);
			applet.Session = this;
			applet.Parent = caller;
			applet.Callback = callback;
			if (caller != null)
				applet.VContext.Page = caller.VContext.Page;
			Stack.Add(applet);
			Result result = applet.RunSetDefaultValues();
			if (result.IsSuccess)
				result = Invoke(applet, "InitView", args);
			if (!result.IsSuccess || (applet.Windows.Count == 0 && Stack.Contains(applet)))
				Stack.Remove(applet);
			return result;
		}

		/// <summary>
		/// Ends an applet: its clean-up runs, it leaves the stack with the applets above it, and
		/// its caller's callback gets the values.
		/// </summary>
		internal Result End(VisualApplet applet, object[] vals)
		{
			Result result = Result.Success;
			int index = Stack.IndexOf(applet);
			if (index != -1)
				Stack.RemoveRange(index, Stack.Count - index);
			applet.Windows.Clear();
			applet.InvokeCleanUp();
			if (applet.Callback != null && applet.Parent != null)
			{
				Welririx.UI.Web.Controls.Page page = applet.VContext.Page as Welririx.UI.Web.Controls.Page;
				if (page != null)
					page.Bind(applet.Parent);
				applet.Parent.VContext.Page = applet.VContext.Page;
				result = applet.Callback(vals);
			}
			return result;
		}

		/// <summary>
		/// Runs the public method of an applet whose parameters fit the arguments' count and types.
		/// </summary>
		internal static Result Invoke(VisualApplet applet, string name, object[] args)
		{
			foreach (MethodInfo method in applet.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name != name || method.ReturnType != typeof(Result))
					continue;
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]) && Attribute.IsDefined(parameters[0], typeof(ParamArrayAttribute)))
					return (Result)Invoke(method, applet, new object[] { args });
				if (parameters.Length != args.Length)
					continue;
				bool fits = true;
				for (int i = 0; i < args.Length && fits; i++)
					fits = args[i] == null ? !parameters[i].ParameterType.IsValueType : parameters[i].ParameterType.IsInstanceOfType(args[i]);
				if (fits)
					return (Result)Invoke(method, applet, args);
			}
			throw new MissingMethodException(applet.GetType().FullName, name);
		}

		private static object Invoke(MethodInfo method, object target, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>
		/// Starts the root applet of a new session and sends the browser to its window.
		/// </summary>
		internal static void StartRoot(HttpContext context, System.Web.UI.Page page, string moniker)
		{
			AppletSession session = new AppletSession();
			context.Session[SessionKey] = session;
			VisualApplet applet = Create(moniker);
			applet.Session = session;
			applet.VContext.Page = page;
			session.Stack.Add(applet);
			Result result = applet.RunSetDefaultValues();
			if (result.IsSuccess)
				result = Invoke(applet, "InitView", new object[0]);
			if (!result.IsSuccess)
				throw new InvalidOperationException(result.ToString());
			context.Response.Redirect(session.Url(), false);
		}

		/// <summary>
		/// The address of the top window.
		/// </summary>
		internal string Url()
		{
			AppletWindow window = TopWindow;
			string path = window == null ? "~/Default.aspx" : window.Path;
			return VirtualPathUtility.ToAbsolute(path.Split('?')[0]) + (path.IndexOf('?') == -1 ? "" : path.Substring(path.IndexOf('?')));
		}
	}

	/// <summary>
	/// The host's start page: starts the root applet that it names.
	/// </summary>
	public abstract class StartPage : System.Web.UI.Page
	{
		protected abstract string RootApplet { get; }

		protected override void OnLoad(EventArgs e)
		{
			AppletSession.StartRoot(Context, this, RootApplet);
			base.OnLoad(e);
		}
	}
}
