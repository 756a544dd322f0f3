// Stand-in for the platform: the web controls of the wizards' pages, in their plainest HTML.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// A text box; its value is its text.
	/// </summary>
	public class EditBox : Control, IValueControl
	{
		public enum TextFormats
		{
			None,
			Integer,
			Numeric,
			Currency,
			Time
		}

		public event EventHandler TextChanged;

		public string Binding { get; set; }
		public TextFormats FormatType { get; set; }
		/// <summary>
		/// Offers the browser's date and time picker.
		/// </summary>
		public bool HasPopupButton { get; set; }

		public string Text
		{
			get { return (string)ViewState["Text"] ?? ""; }
			set { ViewState["Text"] = value; }
		}

		public object Value
		{
			get { return Text; }
			set { Text = value == null ? "" : value.ToString(); }
		}

		public void ReadPost(NameValueCollection form)
		{
			string posted = form[UniqueID];
			if (posted != null && posted != Text)
			{
				Text = posted;
				if (TextChanged != null)
					TextChanged(this, EventArgs.Empty);
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			string type = HasPopupButton ? "datetime-local" : "text";
			string mode = FormatType == TextFormats.None || FormatType == TextFormats.Time ? "text" : (FormatType == TextFormats.Integer ? "numeric" : "decimal");
			writer.Write("<input type=\"{0}\" inputmode=\"{1}\" id=\"{2}\" name=\"{3}\" value=\"{4}\" />", type, mode, ClientID, UniqueID, HttpUtility.HtmlAttributeEncode(Text));
		}
	}

	public class CheckBox : Control, IValueControl
	{
		public string Binding { get; set; }
		public string Text { get; set; }

		public bool Checked
		{
			get { return ViewState["Checked"] != null && (bool)ViewState["Checked"]; }
			set { ViewState["Checked"] = value; }
		}

		public object Value
		{
			get { return Checked; }
			set { Checked = value != null && Convert.ToBoolean(value); }
		}

		public void ReadPost(NameValueCollection form)
		{
			Checked = form[UniqueID] != null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<label><input type=\"checkbox\" id=\"{0}\" name=\"{1}\" value=\"on\"{2} /> {3}</label>", ClientID, UniqueID, Checked ? " checked" : "", HttpUtility.HtmlEncode(Text));
		}
	}

	/// <summary>
	/// Text as HTML.
	/// </summary>
	public class Label : Control
	{
		public string Text
		{
			get { return (string)ViewState["Text"] ?? ""; }
			set { ViewState["Text"] = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<span id=\"{0}\">{1}</span>", ClientID, Text);
		}
	}

	public class DropDownItem
	{
		public DropDownItem() {}

		public DropDownItem(string text, string value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; set; }
		public string Value { get; set; }
	}

	/// <summary>
	/// A drop-down list; its value is the chosen item's value. With a Rule, a change runs it.
	/// </summary>
	[ParseChildren(true, "Items")]
	public class DropDownBox : Control, IValueControl
	{
		private readonly List<DropDownItem> items = new List<DropDownItem>();

		public string Binding { get; set; }
		public string Rule { get; set; }
		/// <summary>
		/// The value chosen while no other is.
		/// </summary>
		public string DefaultValue { get; set; }

		[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
		public List<DropDownItem> Items { get { return items; } }

		public void AddItem(DropDownItem item)
		{
			items.Add(item);
		}

		public object Value
		{
			get { return (string)ViewState["Value"] ?? DefaultValue ?? (items.Count > 0 ? items[0].Value : null); }
			set { ViewState["Value"] = value == null ? null : value.ToString(); }
		}

		public void ReadPost(NameValueCollection form)
		{
			if (form[UniqueID] != null)
				Value = form[UniqueID];
		}

		protected override object SaveViewState()
		{
			List<string> pairs = new List<string>();
			foreach (DropDownItem item in items)
				pairs.Add(item.Text + "\n" + item.Value);
			return new Pair(base.SaveViewState(), pairs.ToArray());
		}

		protected override void LoadViewState(object savedState)
		{
			Pair pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			items.Clear();
			foreach (string text in (string[])pair.Second)
				items.Add(new DropDownItem(text.Split('\n')[0], text.Split('\n')[1]));
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<select id=\"{0}\" name=\"{1}\"", ClientID, UniqueID);
			if (Rule != null)
				writer.Write(" data-rule=\"{0}\" onchange=\"wrPost('{0}')\"", Rule);
			writer.Write(">");
			string value = (string)Value;
			foreach (DropDownItem item in items)
				writer.Write("<option value=\"{0}\"{1}>{2}</option>", HttpUtility.HtmlAttributeEncode(item.Value), item.Value == value ? " selected" : "", HttpUtility.HtmlEncode(item.Text));
			writer.Write("</select>");
		}
	}

	public class RadioChoice
	{
		public string DisplayText { get; set; }
		public string Value { get; set; }
	}

	/// <summary>
	/// Radio buttons; the value is the chosen one's. With a Rule, a change runs it.
	/// </summary>
	[ParseChildren(true, "Choices")]
	public class RadioButtonArray : Control, IValueControl
	{
		private readonly List<RadioChoice> choices = new List<RadioChoice>();

		public string Binding { get; set; }
		public string Rule { get; set; }

		[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
		public List<RadioChoice> Choices { get { return choices; } }

		public object Value
		{
			get { return ViewState["Value"]; }
			set { ViewState["Value"] = value == null ? null : value.ToString(); }
		}

		public void ReadPost(NameValueCollection form)
		{
			if (form[UniqueID] != null)
				Value = form[UniqueID];
		}

		protected override object SaveViewState()
		{
			List<string> texts = new List<string>();
			foreach (RadioChoice choice in choices)
				texts.Add(choice.DisplayText);
			return new Pair(base.SaveViewState(), texts.ToArray());
		}

		protected override void LoadViewState(object savedState)
		{
			Pair pair = (Pair)savedState;
			base.LoadViewState(pair.First);
			string[] texts = (string[])pair.Second;
			for (int i = 0; i < texts.Length && i < choices.Count; i++)
				choices[i].DisplayText = texts[i];
		}

		protected override void Render(HtmlTextWriter writer)
		{
			foreach (RadioChoice choice in choices)
			{
				writer.Write("<label><input type=\"radio\" name=\"{0}\" value=\"{1}\"{2}", UniqueID, HttpUtility.HtmlAttributeEncode(choice.Value), choice.Value == (string)Value ? " checked" : "");
				if (Rule != null)
					writer.Write(" data-rule=\"{0}\" onchange=\"wrPost('{0}')\"", Rule);
				writer.Write(" /> {0}</label><br>", HttpUtility.HtmlEncode(choice.DisplayText));
			}
		}
	}

	/// <summary>
	/// A button of a navigation bar; a click runs its rule.
	/// </summary>
	public class Button
	{
		public enum PredefinedButtons
		{
			Other,
			OK,
			Cancel,
			Previous,
			Next,
			Finish
		}

		public string ID { get; set; }
		public string Text { get; set; }
		public string Rule { get; set; }
		public PredefinedButtons PredefinedType { get; set; }
	}

	[ParseChildren(true, "Items")]
	public class NavigationBar : Control
	{
		private readonly List<Button> items = new List<Button>();

		[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
		public List<Button> Items { get { return items; } }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div id=\"{0}\">", ClientID);
			foreach (Button button in items)
			{
				bool disabled = ((Page)Page).IsButtonDisabled(button.ID);
				writer.Write("<button type=\"submit\" name=\"__rule\" value=\"{0}\"{1}{2}>{3}</button> ", button.Rule, button.ID == null ? "" : " id=\"" + button.ID + "\"", disabled ? " disabled" : "", HttpUtility.HtmlEncode(button.Text ?? button.PredefinedType.ToString()));
			}
			writer.Write("</div>");
		}
	}

	/// <summary>
	/// A titled box of HTML; with an edit rule it offers an Edit button that runs it.
	/// </summary>
	public class SubProcessBox : Control
	{
		public string Title
		{
			get { return (string)ViewState["Title"]; }
			set { ViewState["Title"] = value; }
		}

		public string Inner
		{
			get { return (string)ViewState["Inner"]; }
			set { ViewState["Inner"] = value; }
		}

		public string OnEditRuleId
		{
			get { return (string)ViewState["OnEditRuleId"]; }
			set { ViewState["OnEditRuleId"] = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<fieldset id=\"{0}\"><legend>{1}</legend>{2}", ClientID, HttpUtility.HtmlEncode(Title), Inner);
			if (OnEditRuleId != null)
				writer.Write("<button type=\"submit\" name=\"__rule\" value=\"{0}\">Edit</button>", OnEditRuleId);
			writer.Write("</fieldset>");
		}
	}

	/// <summary>
	/// Holds the user control that SwapView put into it; it comes back on the next postback.
	/// </summary>
	public class UserControlContainer : Control
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			VisualApplet applet = ((Page)Page).BoundApplet;
			string view = applet == null ? null : (string)applet.Swaps[VisualApplet.SwapKey(Page, ID)];
			if (view != null)
				LoadView(view);
		}

		internal Control LoadView(string view)
		{
			Control content = Page.LoadControl(view);
			content.ID = ID + "_content";
			Controls.Clear();
			Controls.Add(content);
			return content;
		}
	}

	/// <summary>
	/// The user control a SwapView loaded.
	/// </summary>
	public class CmdSwapView : Welririx.UI.Web.Events.Command
	{
		internal CmdSwapView(Control content)
		{
			Content = content;
		}

		public Control Content { get; private set; }
	}

	/// <summary>
	/// Layout-only controls of the designer; they render their children.
	/// </summary>
	public class GroupBox : Control {}

	public class TextTemplate : Control {}

	public class Splitter : Control {}

	public class SearchGridLayout : Control {}
}
