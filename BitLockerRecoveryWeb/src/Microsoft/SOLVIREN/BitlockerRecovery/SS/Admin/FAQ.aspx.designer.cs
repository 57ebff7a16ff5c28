namespace Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin
{
    public partial class FAQ
    {
        protected global::System.Web.UI.WebControls.Menu Menu1;
        protected global::System.Web.UI.WebControls.MultiView MultiView1;
        protected global::System.Web.UI.WebControls.View FAQTab;
        protected global::System.Web.UI.WebControls.GridView FAQEdit;
        protected global::System.Web.UI.WebControls.View EmailTab;
        protected global::System.Web.UI.WebControls.ListBox lstTemplates;
        protected global::System.Web.UI.WebControls.Button SelectEmail;
        protected global::System.Web.UI.WebControls.TextBox txtNotificationID;
        protected global::System.Web.UI.WebControls.TextBox txtFrom;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqGUID;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtSubject;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Button PreviewEmail;
        protected global::System.Web.UI.WebControls.Button SaveEmail;
        protected global::System.Web.UI.WebControls.ValidationSummary valiEditEmail;
        protected global::System.Web.UI.WebControls.Literal ltPreview;
        protected global::System.Web.UI.WebControls.View ArchiveTab;
        protected global::System.Web.UI.WebControls.TextBox txtDays;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regexDays;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
