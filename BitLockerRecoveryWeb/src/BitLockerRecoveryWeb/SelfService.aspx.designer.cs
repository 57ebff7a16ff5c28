namespace BitLockerRecoveryWeb
{
    public partial class SelfService
    {
        protected global::System.Web.UI.WebControls.TextBox dummyfield;
        protected global::System.Web.UI.WebControls.MultiView mvSelfService;
        protected global::System.Web.UI.WebControls.View vwSearch;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox RecoveryGUID;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regexValideGUID;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqGUID;
        protected global::System.Web.UI.WebControls.ValidationSummary valiAllValidations;
        protected global::System.Web.UI.WebControls.View vwResults;
        protected global::System.Web.UI.WebControls.Label lblMachineName;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lblUser;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblRecoveryGUID;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblRecoveryPassword;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Button Button3;
        protected global::System.Web.UI.WebControls.TextBox hdKeyPackage;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Button btnTPMHash;
        protected global::System.Web.UI.WebControls.TextBox hdTPMHash;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
