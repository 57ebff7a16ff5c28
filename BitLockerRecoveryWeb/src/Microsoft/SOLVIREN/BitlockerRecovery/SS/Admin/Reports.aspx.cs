/*
 * Admin page that runs a summary or a detail report over a date range and binds it to a grid. Menu
 * item values pick the MultiView tab. Each report button parses its two date boxes and stops with
 * a message if either fails. Otherwise it stamps today's date on the report and binds the DataSet
 * that CommonBL returns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security;
using Microsoft.SOLVIREN.BitlockerRecovery.BL;

namespace Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin
{
    public partial class Reports : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void Menu1_MenuItemClick(object sender, MenuEventArgs e)
        {
            mvReports.ActiveViewIndex = int.Parse(e.Item.Value);
                // Neither tab needs extra work when switching, so both cases only break.
                switch (mvReports.ActiveViewIndex)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                }
        }


        protected void SummaryReport_OnClick(object sender, EventArgs e)
        {
            DateTime date1, date2;
            // TryParse follows the server's culture, and the start and end are passed on in
            // whatever order they were typed.
            bool r1 = DateTime.TryParse(SummaryStartDate.Text.ToString(), out date1);
            bool r2 = DateTime.TryParse(SummaryEndDate.Text.ToString(), out date2);
            if (!r1 || !r2)
            {
                lblMessage.Text = "Enter a valid start and end date.";
                return;
            }
            // The label shows the day the report was run, not the range.
            dtSummary.Text = DateTime.Today.ToShortDateString();
            DataSet ds = new DataSet();
            ds = CommonBL.GetSummaryReport(date1, date2);
            gvSummary.DataSource = ds;
            gvSummary.DataBind();
        }
        protected void DetailReport_OnClick(object sender, EventArgs e)
        {
            DateTime date1, date2;
            bool r1 = DateTime.TryParse(DetailStartDate.Text.ToString(), out date1);
            bool r2 = DateTime.TryParse(DetailEndDate.Text.ToString(), out date2);
            if (!r1 || !r2)
            {
                lblMessage.Text = "Enter a valid start and end date.";
                return;
            }
            dtDetail.Text = DateTime.Today.ToShortDateString();
            DataSet ds = new DataSet();
            ds = CommonBL.GetDetailReport(date1, date2);
            gvDetail.DataSource = ds;
            gvDetail.DataBind();
        }
    }
}
