namespace Microsoft.SOLVIREN.BitlockerRecovery.SS
{
    public partial class Agreement
    {
        protected global::System.Web.UI.WebControls.Button btnDontAgree;
    }
}
