namespace Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin
{
    public partial class Reports
    {
        protected global::System.Web.UI.WebControls.Menu Menu1;
        protected global::System.Web.UI.WebControls.MultiView mvReports;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.View vwSummary;
        protected global::System.Web.UI.WebControls.Label lblSummary;
        protected global::System.Web.UI.WebControls.TextBox SummaryStartDate;
        protected global::System.Web.UI.WebControls.TextBox SummaryEndDate;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.Label dtSummary;
        protected global::System.Web.UI.WebControls.GridView gvSummary;
        protected global::System.Web.UI.WebControls.View vwDetail;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.TextBox DetailStartDate;
        protected global::System.Web.UI.WebControls.TextBox DetailEndDate;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Label dtDetail;
        protected global::System.Web.UI.WebControls.GridView gvDetail;
    }
}
