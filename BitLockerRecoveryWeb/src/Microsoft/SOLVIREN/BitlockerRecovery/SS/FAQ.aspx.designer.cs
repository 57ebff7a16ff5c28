namespace Microsoft.SOLVIREN.BitlockerRecovery.SS
{
    public partial class FAQ
    {
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Repeater FAQRepeater;
    }
}
