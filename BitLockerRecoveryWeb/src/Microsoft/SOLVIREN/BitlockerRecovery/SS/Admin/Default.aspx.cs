/*
 * Lets an administrator search recovery records on behalf of a named domain\alias and download a
 * row's key package or TPM XML. btnSubmit_OnClick checks the requested-for account in the
 * directory, searches as the signed-in user, decrypts each row's password into the
 * RecoveryPasswordString column and binds the Results grid. The download handlers take their
 * values from the clicked row's data keys and send the file through SelfService.DownloadFile.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Microsoft.SOLVIREN.BitlockerRecovery.BL;
using Microsoft.SOLVIREN.BitlockerRecovery.CDE;

namespace Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnSubmit_OnClick(object sender, EventArgs e)
        {
            char[] delimiter = new char[] { '\\' };
            // If validation fails, the handler returns without setting a message.
            Page.Validate("valiAllValidations");
            if (Page.IsValid)
            {
                try
                {


                    string strSearchValue = this.SearchValue.Text.ToString();
                    string strRequestedFor = this.RequestedFor.Text.ToString().ToLower();
                    string strUserID = HttpContext.Current.User.Identity.Name.ToLower();
                    string[] temp;
                    temp = new string[2];
                    temp = strRequestedFor.Split(delimiter);
                    string user = CommonBL.ADLookup(temp[0].ToString(), "sAMAccountName=" + temp[1].ToString(), "manager");
                    // A null lookup result is reported as an invalid domain\alias, and no search
                    // runs.
                    if (user != null)
                    {
                        IdentityCDE UserInfo = new IdentityCDE();
                        UserInfo = CommonBL.GetUserADData(strUserID);
                        DataSet ds = new DataSet();
                        // The search gets the signed-in user's domain\alias, the lowercased
                        // requested-for text and the value 3.
                        ds = CommonBL.Search(strSearchValue, UserInfo.UserDomain + "\\" + UserInfo.UserAlias, strRequestedFor, 3);
                        // No tables and an empty first table both count as no records.
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            // Cleared before the rows, so that a row whose password fails to decrypt
                            // leaves its message.
                            lblMessage.Text = "";
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                try
                                {
                                    // A row whose cast or decryption fails is logged and left
                                    // without a password string, while the other rows still bind.
                                    byte[] encPassword = (byte[])dr["RecoveryPassword"];
                                    dr["RecoveryPasswordString"] = Encryption.DecryptBitlocker(encPassword);
                                }
                                catch (Exception ex)
                                {
                                    lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                                    LogErrorsBL.InsertErrorLog(Request.Path.ToString(), Request.RawUrl + ": " + ex.Message);
                                }
                            }
                            this.Results.DataSource = ds;
                            this.Results.DataBind();
                            mvSearch.SetActiveView(vwResults);

                        }
                        else
                        {
                            lblMessage.Text = "No records found";
                            mvSearch.SetActiveView(vwSearch);

                        }
                        // Set after both search outcomes, but not for an invalid account or an
                        // exception.
                        FAQLink.Text = "<a href='" + this.ResolveClientUrl("~/FAQ.aspx") + "'>FAQ</a>";
                    }
                    else
                    {
                        lblMessage.Text = "Invalid domain\\alias was entered.";
                        mvSearch.SetActiveView(vwSearch);
                    }
                }
                catch (Exception ex)
                {
                    lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                    LogErrorsBL.InsertErrorLog(Request.Path.ToString(), Request.RawUrl + ": " + ex.Message);
                }
            }
            else
                return;


        }
        /// <summary>
        /// Finds the clicked row through the button's NamingContainer, a GridViewRow, and reads
        /// RecoveryGUID and KeyPackage from its DataKey, so both must be among the grid's
        /// DataKeyNames.
        /// </summary>
        protected void btnDownloadKeyPackage_OnClick(object sender, EventArgs e)
        {
            // The row's values come from the grid's data keys.
            DataKey row = Results.DataKeys[((GridViewRow)((Control)sender).NamingContainer).RowIndex];
            string filename = row["RecoveryGUID"] + System.Configuration.ConfigurationSettings.AppSettings["KeyPackageFileName"];
            try
            {
                // The key package bytes are decoded as ASCII, as on the self-service page.
                BitLockerRecoveryWeb.SelfService.DownloadFile(Response, filename, new System.Text.ASCIIEncoding().GetString((byte[])row["KeyPackage"]));
            }
            catch (Exception ex)
            {
                lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                LogErrorsBL.InsertErrorLog(Request.Path.ToString(), "Error downloading KeyPackage:" + Request.RawUrl + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Reads TPMHash, MachineName and Owner from the clicked row's DataKey; the hash is
        /// decrypted only here and wrapped as XML with the machine and owner.
        /// </summary>
        protected void btnDownloadTPM_OnClick(object sender, EventArgs e)
        {
            DataKey row = Results.DataKeys[((GridViewRow)((Control)sender).NamingContainer).RowIndex];
            string filename = row["MachineName"] + System.Configuration.ConfigurationSettings.AppSettings["TPMHashFileName"];
            try
            {
                string TPM = CommonBL.GenerateTPMXML(Encryption.DecryptBitlocker((byte[])row["TPMHash"]), row["MachineName"].ToString(), row["Owner"].ToString());
                BitLockerRecoveryWeb.SelfService.DownloadFile(Response, filename, TPM);
            }
            catch (Exception ex)
            {
                lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                LogErrorsBL.InsertErrorLog(Request.Path.ToString(), Request.RawUrl + ": " + ex.Message);
            }
        }
        protected void btnBack_OnClick(object sender, EventArgs e)
        {

            // The grid and message keep their last values while hidden.
            mvSearch.SetActiveView(vwSearch);
        }
    }
}
