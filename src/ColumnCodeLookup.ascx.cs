/*
 * Declares the controls of the code lookup user control that CodeDefinitionSearchApplet loads in
 * InitView. The applet passes the strings "gCodeTable" and "ebName" to its control lookups,
 * matching these field names. Renaming either field can therefore break those lookups. The
 * code-behind itself only wires an empty Load handler.
 */
using System;
using System.ComponentModel;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using  Welririx.UI.Web.Controls;
using Welririx.Search;
using Welririx.MetaData;
using Welririx.MetaData.Tables;
using Welririx.Core;
using Welririx.Core.Diagnostics;
using Welririx.Core.SystemConfig;
using Welririx.Core.Data;

namespace Welririx.MetaData.MetaDataWizards
{
	public class ColumnCodeLookup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		/// <summary>
		/// The applet fills this with a selected row's CommonID and reads it back as the name when
		/// finishing.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcProductFam;
		protected Welririx.UI.Web.Controls.GridColumn gcCommon;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button4;
		protected Welririx.UI.Web.Controls.Button button5;
		/// <summary>
		/// The applet reads this grid's selected rows, their CommonID cells and its SelectedKey.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gCodeTable;
		protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
		protected Welririx.UI.Web.Controls.Button button6;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the Load handler is attached before base
			// initialization proceeds.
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
