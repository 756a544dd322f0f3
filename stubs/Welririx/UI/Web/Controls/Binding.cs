// Stand-in for the platform: what the page base knows of its controls - the value controls, the
// controls that run rules, finding controls, and bindings "CompId.Property.Path".
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// A control whose value the applet reads and writes, optionally bound to a component.
	/// </summary>
	internal interface IValueControl
	{
		string Binding { get; }
		object Value { get; set; }
		void ReadPost(NameValueCollection form);
	}

	/// <summary>
	/// A control whose posted actions ("id|action|argument") set its state and run a rule.
	/// </summary>
	internal interface IRuleControl
	{
		Result Act(VisualApplet applet, string action, string argument);
	}

	internal static class PageControls
	{
		/// <summary>
		/// The control under the root whose id is the text, or contains it.
		/// </summary>
		internal static Control Find(Control root, string id, bool containing)
		{
			if (root == null)
				return null;
			foreach (Control control in root.Controls)
			{
				if (control.ID != null && (containing ? control.ID.IndexOf(id) != -1 : control.ID == id))
					return control;
				Control found = Find(control, id, containing);
				if (found != null)
					return found;
			}
			return null;
		}

		internal static ArrayList ValueControls(Control root)
		{
			ArrayList list = new ArrayList();
			foreach (Control control in All(root))
				if (control is IValueControl)
					list.Add(control);
			return list;
		}

		/// <summary>
		/// Every control under the root, depth first.
		/// </summary>
		internal static ArrayList All(Control root)
		{
			ArrayList list = new ArrayList();
			if (root != null)
				foreach (Control control in root.Controls)
				{
					list.Add(control);
					list.AddRange(All(control));
				}
			return list;
		}
	}

	/// <summary>
	/// Reads and writes a component property by its binding, e.g. "Table.ProductFamily.Name".
	/// </summary>
	internal static class Bindings
	{
		internal static object Get(ComponentList components, string binding)
		{
			string[] parts = binding.Split('.');
			object target = components.GetByID(parts[0]);
			for (int i = 1; i < parts.Length && target != null; i++)
				target = target.GetType().GetProperty(parts[i]).GetValue(target, null);
			return target;
		}

		internal static void Set(ComponentList components, string binding, object value)
		{
			int last = binding.LastIndexOf('.');
			object target = Get(components, binding.Substring(0, last));
			if (target == null)
				return;
			PropertyInfo property = target.GetType().GetProperty(binding.Substring(last + 1));
			property.SetValue(target, Convert(value, property.PropertyType), null);
		}

		private static object Convert(object value, Type type)
		{
			string text = value as string;
			if (text == null || type == typeof(string))
				return value;
			if (type.IsEnum)
				return Enum.Parse(type, text, true);
			if (text.Trim().Length == 0)
				return Activator.CreateInstance(type);
			return System.Convert.ChangeType(text.Trim(), type);
		}
	}
}
