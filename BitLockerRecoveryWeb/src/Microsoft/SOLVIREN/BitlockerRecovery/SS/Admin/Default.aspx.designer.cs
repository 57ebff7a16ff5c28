namespace Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.MultiView mvSearch;
        protected global::System.Web.UI.WebControls.View vwSearch;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.TextBox SearchValue;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.TextBox RequestedFor;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regexValideGUID;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqGUID;
        protected global::System.Web.UI.WebControls.ValidationSummary valiAllValidations;
        protected global::System.Web.UI.WebControls.View vwResults;
        protected global::System.Web.UI.WebControls.GridView Results;
        protected global::System.Web.UI.WebControls.DetailsView dvResult;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Literal FAQLink;
    }
}
