using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Events;
using Welririx.Core.Security;

namespace Welririx.MetaData.MetaDataWizards
{
    /// <summary>
    /// Summary description for TableProdFamilyPrompt.
    /// </summary>
    public class TableProdFamilyPrompt : Welririx.UI.Web.Controls.Page 
    {								   
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Label lblMessage;
        protected Welririx.UI.Web.Controls.Label lblFamily;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // A missing pname leaves the label text as it is.
            if (Request.QueryString.Get("pname") != null)
            {
                // The query value is HTML-encoded because it comes from the URL and is written
                // into the page.
                lblFamily.Text += " " + HttpUtility.HtmlEncode(Request.QueryString.Get("pname"));
            }

        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run before base.OnInit, or Page_Load would not be hooked up
        /// before the Load event.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
