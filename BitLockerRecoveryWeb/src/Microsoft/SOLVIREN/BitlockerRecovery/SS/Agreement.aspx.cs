/*
 * Records in session whether the user accepted the agreement, which SelfService's Page_Load checks
 * before serving. Each non-postback load resets the flag to "false". Accepting sets it to "true"
 * and redirects to Default.aspx, and declining sets it to "false" and stays on the page.
 */
namespace Microsoft.SOLVIREN.BitlockerRecovery.SS
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    public partial class Agreement : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Session["Accepted"] = "false";
                if(HttpContext.Current.User == null)
                    HttpContext.Current.ApplicationInstance.Application.Clear();
            }

        }
        
        protected void btnAccept_Click(object sender, EventArgs e)
        {
            Session["Accepted"] = "true";
            Response.Redirect("Default.aspx");
        }

        protected void btnNotAccept_Click(object sender, EventArgs e)
        {
            Session["Accepted"] = "false";
        }
    }
}
