using System;
using System.ComponentModel;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Diagnostics;
using Welririx.Core.SystemConfig;
using Welririx.Search;
using Welririx.MetaData.Tables;

namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// Wizard page for editing a column's name, description, required flag and search order fields.
	/// </summary>
	public class ColumnEdit : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox DescriptionBox;
		protected Welririx.UI.Web.Controls.CheckBox cbRequired;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.UserControlContainer uccExtraInfo;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		/// <summary>
		/// The grid and criteria search order boxes are bound by id from the markup; keep their
		/// names in step with it.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox GridSearchOrderEditBox;
		protected Welririx.UI.Web.Controls.EditBox CriteriaSearchOrderEditBox;
		protected Welririx.UI.Web.Controls.EditBox EditBox1;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the base runs its own init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
