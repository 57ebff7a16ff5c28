/*
 * Master page that checks on every load whether the request came over a secure connection and, if
 * it did not, redirects it to the default page.
 */
namespace BitLockerRecoveryWeb
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    public partial class Master : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Request.IsSecureConnection)
            {
                this.Response.Redirect(this.ResolveClientUrl("~/Default.aspx"));
            }
        }
    }
}
