// Stand-in for the platform: the page base - binds to the top applet, carries posted values and
// rules to it, and renders what the applet has to show.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		private readonly ArrayList scripts = new ArrayList();
		private readonly Hashtable disabledButtons = new Hashtable();
		private AppletSession session;
		private bool redirected;

		/// <summary>
		/// The title shown above the page; the window's title when not set.
		/// </summary>
		public string HeaderTitle { get; set; }

		/// <summary>
		/// Namespace (less "Welririx.") of the applet that the page belongs to; the topmost
		/// running applet of that namespace gets the page.
		/// </summary>
		public string Applet { get; set; }

		internal VisualApplet BoundApplet { get; private set; }

		/// <summary>
		/// Carries out a command: tree commands change the bound applet's trees at once, scripts
		/// and button states are rendered.
		/// </summary>
		public Result AddCommand(Command command)
		{
			TreeCommand treeCommand = command as TreeCommand;
			CmdSetInternalButtonDisabled disable = command as CmdSetInternalButtonDisabled;
			if (treeCommand != null)
				treeCommand.Apply(Tree.Roots(BoundApplet, treeCommand.TreeId));
			else if (disable != null)
				disabledButtons[disable.ButtonId] = disable.Disabled;
			else if (command is CmdRenderScript)
				scripts.Add(((CmdRenderScript)command).Script);
			return Result.Success;
		}

		internal bool IsButtonDisabled(string id)
		{
			return id != null && disabledButtons[id] != null && (bool)disabledButtons[id];
		}

		protected override void OnPreInit(EventArgs e)
		{
			session = AppletSession.Current(Context);
			if (session == null || session.Top == null)
			{
				Response.Redirect("~/Default.aspx", false);
				Context.ApplicationInstance.CompleteRequest();
				redirected = true;
			}
			else
			{
				Bind(session.Top);
			}
			base.OnPreInit(e);
		}

		/// <summary>
		/// Gives the page to the applet: its rules and commands work on it.
		/// </summary>
		internal void Bind(VisualApplet applet)
		{
			BoundApplet = applet;
			applet.VContext.Page = this;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (redirected)
				return;
			if (Applet != null)
			{
				for (int i = session.Stack.Count - 1; i >= 0; i--)
					if (session.Stack[i].GetType().Namespace == "Welririx." + Applet)
					{
						Bind((VisualApplet)session.Stack[i]);
						break;
					}
			}
			Result result;
			try
			{
				if (Request.HttpMethod == "POST")
				{
					result = PostBack();
				}
				else
				{
					// a tree's nodes come anew with each first load of its page
					foreach (Control control in PageControls.All(this))
						if (control is Tree)
							BoundApplet.Trees.Remove(control.ID);
					result = BoundApplet.RunInitialLoad();
					if (result.IsSuccess)
						result = BoundApplet.RunToWindowObjects(Form);
				}
			}
			catch (Exception ex)
			{
				result = new Result(1, ResultSeverity.Severe, ex.Message, ex);
			}
			if (!result.IsSuccess)
				session.ErrorMessage = result.ToString();
			if (!redirected)
				base.OnLoad(e);
		}

		/// <summary>
		/// Posted values go into the controls and their bound components, then the message box
		/// answer or the rule runs; when the top window changed the browser goes to it.
		/// </summary>
		private Result PostBack()
		{
			Result result = Result.Success;
			AppletWindow before = session.TopWindow;
			foreach (IValueControl control in PageControls.ValueControls(this))
			{
				control.ReadPost(Request.Form);
				BoundApplet.ControlValues[((Control)control).ID] = control.Value;
				if (control.Binding != null && control.Binding.Length > 0)
					Bindings.Set(BoundApplet.CompList, control.Binding, control.Value);
			}

			string answer = Request.Form["__msgbox"];
			if (answer != null && session.MessageBoxes.Count > 0)
			{
				CmdShowMessageBox box = (CmdShowMessageBox)session.MessageBoxes[0];
				session.MessageBoxes.RemoveAt(0);
				if (box.Callback != null)
					result = box.Callback(answer);
			}

			string rule = Request.Form["__rule"];
			if (result.IsSuccess && rule != null && rule.Length > 0)
			{
				string[] parts = rule.Split('|');
				if (parts.Length == 3)
					result = ((IRuleControl)PageControls.Find(this, parts[0], false)).Act(BoundApplet, parts[1], parts[2]);
				else
					result = AppletSession.Invoke(BoundApplet, rule, new object[0]);
			}

			if (session.TopWindow != before)
			{
				Response.Redirect(session.Url(), false);
				Context.ApplicationInstance.CompleteRequest();
				redirected = true;
			}
			return result;
		}

		/// <summary>
		/// Renders the page with the applet's messages at the top of its form.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (redirected)
				return;
			StringWriter page = new StringWriter();
			base.Render(new HtmlTextWriter(page));
			string html = page.ToString();
			int form = html.IndexOf("<form");
			int top = form == -1 ? 0 : html.IndexOf('>', form) + 1;
			writer.Write(html.Substring(0, top) + Messages() + html.Substring(top));
		}

		/// <summary>
		/// The title, the rule's error, the validation messages, the open message boxes and the
		/// scripts; what is shown once is dropped.
		/// </summary>
		private string Messages()
		{
			StringBuilder html = new StringBuilder();
			AppletWindow window = session.TopWindow;
			string title = HeaderTitle ?? (window != null ? window.Title : null);
			if (title != null)
				html.Append("<h1 id=\"wrTitle\">").Append(HttpUtility.HtmlEncode(title)).Append("</h1>");
			if (session.ErrorMessage != null)
				html.Append("<div class=\"wrError\">").Append(HttpUtility.HtmlEncode(session.ErrorMessage)).Append("</div>");
			foreach (DictionaryEntry entry in session.ValidationMessages)
				html.AppendFormat("<span class=\"wrValidation\" data-for=\"{0}\">{1}</span>", entry.Key, HttpUtility.HtmlEncode((string)entry.Value));
			foreach (CmdShowMessageBox box in session.MessageBoxes)
			{
				html.Append("<div class=\"wrMessageBox\"><p>").Append(box.Message.Replace("\n", "<br>")).Append("</p>");
				foreach (CmdShowMessageBox.MessageBoxButton button in box.Buttons)
					html.AppendFormat("<button type=\"submit\" name=\"{0}\" value=\"{1}\">{1}</button>", box.Callback == null ? "__dismiss" : "__msgbox", button);
				html.Append("</div>");
			}
			html.Append("<script>function wrPost(r){var f=document.forms[0],i=document.createElement('input');i.type='hidden';i.name='__rule';i.value=r;f.appendChild(i);f.submit();}</script>");
			foreach (string script in scripts)
				html.Append("<script>").Append(script).Append("</script>");
			session.ErrorMessage = null;
			session.ValidationMessages.Clear();
			for (int i = session.MessageBoxes.Count - 1; i >= 0; i--)
				if (((CmdShowMessageBox)session.MessageBoxes[i]).Callback == null)
					session.MessageBoxes.RemoveAt(i);
			return html.ToString();
		}
	}
}
