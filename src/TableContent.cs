using Welririx.Core.AccessControl;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Controls;

namespace Welririx.MetaData.MetaDataWizards
{
    /// <summary>
	/// Page of the Table Content Wizard.
	/// </summary>
    public class TableContent : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Grid gColumns;
        protected Welririx.UI.Web.Controls.Label lblDescription;
        protected Welririx.UI.Web.Controls.Label lblDescriptionTitle;
        protected Welririx.UI.Web.Controls.Label lblIntro;
        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate1;
        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate2;
        protected Welririx.UI.Web.Controls.TextTemplate TextTemplate3;
        protected Welririx.UI.Web.Controls.Splitter Splitter1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// InitializeComponent runs before base.OnInit so the header title and the Load handler are
        /// in place before the base page initializes.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }


        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeaderTitle = "Table Content Wizard";
            this.Load += new System.EventHandler(this.Page_Load);

        }
    }
}
