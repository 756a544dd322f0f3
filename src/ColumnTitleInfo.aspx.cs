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
	/// Wizard page for a column's title, description and required flag.
	/// </summary>
	public class ColumnTitleInfo : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.EditBox DescriptionBox;
		protected Welririx.UI.Web.Controls.CheckBox cbRequired;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent sets Applet and HeaderTitle before base.OnInit, so the base sees
			// them during its own init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ebName.TextChanged += new System.EventHandler(this.ebName_TextChanged);
			this.Applet = "MetaData.MetaDataWizards";
			this.HeaderTitle = "Column Title Information";
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void ebName_TextChanged(object sender, System.EventArgs e)
		{
		
		}
	}

}
