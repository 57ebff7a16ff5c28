/*
 * Shows FAQ entries in a repeater, and in PreInit chooses the admin master page when the role
 * lookup returns the configured admin role ID.
 */
namespace Microsoft.SOLVIREN.BitlockerRecovery.SS
{
    using System;
    using System.Data;
    using System.Configuration;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using BitLockerRecovery;
    using Microsoft.SOLVIREN.BitlockerRecovery.BL;

    public partial class FAQ : System.Web.UI.Page
    {
        protected void Page_PreInit(object sender, EventArgs e)
        {
            // MasterPageFile can only be changed in PreInit, before the master is applied; users
            // who are not admins keep the page's default master.
            int adminID = int.Parse(ConfigurationSettings.AppSettings["AppAdminRoleID"]);
            int adID = CommonBL.ADGroupLookup(adminID);
            if (adID == adminID)
                this.MasterPageFile = "~/AdminMain.master";
        }
    
        protected void Page_Load(object sender, EventArgs e)
        {
            // Rebinds on every request, postbacks included.
            BindFAQDS();
        }

        protected void BindFAQDS()
        {
            DataSet dsFAQ = CommonBL.GetFAQ();

            FAQRepeater.DataSource = dsFAQ;
            FAQRepeater.DataBind();
        }
    }
}
