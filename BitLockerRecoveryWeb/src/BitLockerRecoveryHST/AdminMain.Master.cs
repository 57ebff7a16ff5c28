/*
 * Restricts pages that use this master to the admin role and fills its navigation links. Each load
 * parses the configured admin role ID and compares it with what ADGroupLookup returns for it. A
 * mismatch redirects to the default page. Otherwise the link HTML is written into the four
 * literals.
 */
namespace BitLockerRecoveryHST
{
    using System;
    using System.Configuration;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Microsoft.SOLVIREN.BitlockerRecovery.BL;

    public partial class AdminMain : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // int.Parse throws if the AppAdminRoleID setting is missing or not a number.
            int adminID = int.Parse(ConfigurationSettings.AppSettings["AppAdminRoleID"]);
            int adID = CommonBL.ADGroupLookup(adminID);
            if (adID != adminID)
                Response.Redirect("~\\Default.aspx");
            
            // ResolveClientUrl makes the ~ paths work from pages in any folder.
            Retrieval.Text = "<a class='NavLink' href='" + this.ResolveClientUrl("~/Admin/Default.aspx") + "'>Retrieval</a>";
            Reports.Text = "<a class='NavLink' href='" + this.ResolveClientUrl("~/Admin/Reports.aspx") + "'>Reports</a>";
            Configure.Text = "<a class='NavLink' href='" + this.ResolveClientUrl("~/Admin/Configure.aspx") + "'>Configure</a>"; FAQ.Text = "<a class='NavLink' href='" + this.ResolveClientUrl("~/FAQ.aspx") + "'>Help</a>";
        }
    }
}
