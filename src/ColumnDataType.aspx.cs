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
	/// Wizard page for choosing a column's data type; its fields are bound from the markup by id.
	/// </summary>
	public class ColumnDataType : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Drop-down holding the data type choice; any renaming must match the markup id.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbDataType;
		protected Welririx.UI.Web.Controls.UserControlContainer uccExtraInfo;
		protected Welririx.UI.Web.Controls.UserControlContainer uccDescription;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button4;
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
