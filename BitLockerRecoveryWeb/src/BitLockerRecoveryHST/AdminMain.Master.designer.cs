namespace BitLockerRecoveryHST
{
    public partial class AdminMain
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager2;
        protected global::System.Web.UI.WebControls.Label lblProjectName;
        protected global::System.Web.UI.WebControls.Literal Retrieval;
        protected global::System.Web.UI.WebControls.Literal Reports;
        protected global::System.Web.UI.WebControls.Literal Configure;
        protected global::System.Web.UI.WebControls.Literal FAQ;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
