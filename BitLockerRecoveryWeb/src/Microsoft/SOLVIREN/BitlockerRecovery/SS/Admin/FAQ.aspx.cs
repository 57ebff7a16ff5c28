/*
 * Admin page with three MultiView tabs: FAQ entries edited in a GridView, email templates chosen
 * from a list and edited, and an archival-days setting. The first load fills the template list,
 * binds the FAQ grid and loads the first template into the editor; later postbacks rely on control
 * state and rebind only after changes. Menu item values are view indexes. The add, update and save
 * handlers check their own validation group before writing through CommonBL.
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
using Microsoft.Security.Application;

namespace Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin
{
    public partial class FAQ : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // LoadDD has to run first, because LoadEmail reads the list's selection, which
                // LoadDD sets to index 0.
                LoadDD();
                BindFAQDS();
                LoadEmail();
            }
        }

        protected void Menu1_MenuItemClick(object sender, MenuEventArgs e)
        {
            // Item values are view indexes: 0 rebinds the FAQ grid, 2 loads the archival days, and
            // 1 keeps the email fields as they are.
            MultiView1.ActiveViewIndex = int.Parse(e.Item.Value);
            switch (MultiView1.ActiveViewIndex)
            {
                case 0:
                    BindFAQDS();
                    break;
                case 1:
                    break;
                case 2:
                    LoadArchivalDays();
                    break;
            }
        }

        protected void SelectEmail_OnClick(object sender, EventArgs e)
        {
            LoadEmail();
            ltPreview.Text = "";
        }
        /// <summary>
        /// Refetches all templates and filters them to the selected NotificationID; dv[0] throws
        /// when no row matches. The message passes through GetSafeHtml before it is shown for
        /// editing.
        /// </summary>
        protected void LoadEmail()
        {
            string selected = lstTemplates.SelectedValue.ToString();
            DataSet dsTemplates = new DataSet();
            dsTemplates = CommonBL.GetEmailTemplateList();
            DataView dv = new DataView(dsTemplates.Tables[0], "NotificationID=" + selected, "NotificationID", DataViewRowState.CurrentRows);
            txtNotificationID.Text = dv[0]["NotificationID"].ToString();
            txtFrom.Text = dv[0]["FromAlias"].ToString();
            txtSubject.Text = dv[0]["Purpose"].ToString();
            txtMessage.Text = Microsoft.Security.Application.AntiXss.GetSafeHtml(dv[0]["Message"].ToString());
        }

        protected void PreviewEmail_OnClick(object sender, EventArgs e)
        {
            // Renders the sanitized message box text as HTML in the literal, without saving it.
            ltPreview.Text = Microsoft.Security.Application.AntiXss.GetSafeHtml(txtMessage.Text);
        }

        protected void SaveEmail_OnClick(object sender, EventArgs e)
        {
            Page.Validate("vgEditEmail");
            if (Page.IsValid)
            {
                int notificationID = int.Parse(txtNotificationID.Text.ToString());
                string from = txtFrom.Text.ToString();
                string subject = txtSubject.Text.ToString();
                // The message is sanitized again before saving, and the saved text becomes the
                // preview.
                string message = Microsoft.Security.Application.AntiXss.GetSafeHtml(txtMessage.Text.ToString());
                CommonBL.UpdateEmailTemplate(notificationID, from, subject, message);
                ltPreview.Text = message;
            }
        }

        protected void ArchiveSubmit_OnClick(object sender, EventArgs e)
        {
            Page.Validate("vgEditDays");
            if (Page.IsValid)
            {
                string name = "ArchivalDays";
                // Stored as the raw text under the ArchivalDays name.
                string value = txtDays.Text.ToString();
                CommonBL.UpdateConfigValue(name,value);
            }
        }

        protected void LoadDD()
        {
            DataSet dsTemplates = new DataSet();
            dsTemplates = CommonBL.GetEmailTemplateList();
            lstTemplates.DataSource = dsTemplates;
            lstTemplates.DataBind();
            lstTemplates.SelectedIndex = 0;

        }
 
        protected void BindFAQDS()
        {
            DataSet ds = CommonBL.GetFAQ();
            FAQEdit.DataSource = ds;
            FAQEdit.DataBind();
            // Binding also switches to the FAQ tab, so each FAQ change returns there.
            MultiView1.ActiveViewIndex = 0;
        }

        protected void FAQEdit_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName.Equals("AddNew"))
            {
                Page.Validate("vgAddFAQ");
                if (Page.IsValid)
                {
                    // New and updated entries all get sort order 0, and their text passes through
                    // GetSafeHtmlFragment first.
                    int sortOrder = 0;
                    // The new entry's text box sits in the grid's footer row.
                    TextBox txtNew = (TextBox)FAQEdit.FooterRow.FindControl("txtNewFAQ");
                    CommonBL.InsertFAQ(sortOrder, AntiXss.GetSafeHtmlFragment(txtNew.Text));
                    BindFAQDS();
                }
            }
        }

        protected void FAQEdit_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The grid shows an edit template only for the EditIndex set at binding time, so each
            // edit step sets it and rebinds; -1 leaves no row in edit mode.
            FAQEdit.EditIndex = e.NewEditIndex;
            BindFAQDS();

        }

        protected void FAQEdit_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            FAQEdit.EditIndex = -1;
            BindFAQDS();
        }

        protected void FAQEdit_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            Page.Validate("vgEditFAQ");
            if (Page.IsValid)
            {
                // The first data-key value of the edited row is the record ID.
                int recordID = int.Parse(FAQEdit.DataKeys[e.RowIndex].Values[0].ToString()); ;
                TextBox txtFAQ = (TextBox)FAQEdit.Rows[e.RowIndex].FindControl("txtEditFAQ");
                int sortOrder = 0;
                CommonBL.UpdateFAQ(recordID, sortOrder, AntiXss.GetSafeHtmlFragment(txtFAQ.Text));
                FAQEdit.EditIndex = -1;
                BindFAQDS();
            }
        }

        protected void FAQEdit_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int recordID = int.Parse(FAQEdit.DataKeys[e.RowIndex].Values[0].ToString()); ;
            CommonBL.DeleteFAQ(recordID);
            FAQEdit.EditIndex = -1;
            BindFAQDS();
        }
        protected void LoadArchivalDays()
        {
            string days = CommonBL.GetConfigValue("ArchivalDays");
            // Shows the stored text and switches to the archive tab.
            txtDays.Text = days;
            MultiView1.ActiveViewIndex = 2;
        }

    }
}
