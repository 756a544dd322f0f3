using System;
using System.ComponentModel;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Diagnostics;
using Welririx.Core.SystemConfig;

namespace Welririx.MetaData.MetaDataWizards
{
	/// <summary>
	/// First wizard page, where the column type is chosen from a drop-down of three items.
	/// </summary>
	public class ColumnType : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
		protected Welririx.UI.Web.Controls.UserControlContainer uccDescription;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		/// <summary>
		/// Drop-down whose items are the three dropDownItem fields declared above.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbTypes;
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
			// InitializeComponent sets HeaderTitle before base.OnInit, so the base sees the title
			// during its own init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.HeaderTitle = "Column Wizard";
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
