/*
 * Lets a signed-in user fetch a recovery record by GUID and shows its machine, owner, decrypted
 * recovery password, key package and, when present, TPM hash. Page_Load sends users without the
 * session's accepted flag to the agreement page. btnSubmit_Click looks up the caller's directory
 * data, searches by GUID, fills the labels and hidden text boxes, mails notifications and shows
 * the results view. The download handlers read those controls back on a later postback and send
 * them through DownloadFile, which the admin search page also calls.
 */
namespace BitLockerRecoveryWeb
{
    using System;
    using System.Data;
    using System.Configuration;
    using System.Collections;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Text;
    using System.Data.SqlClient;
    using System.Web.Configuration;
    using Microsoft.SOLVIREN.BitlockerRecovery.BL;
    using Microsoft.SOLVIREN.BitlockerRecovery.CDE;
    using Microsoft.Security.Application;

    public partial class SelfService : System.Web.UI.Page
    {
        /// <summary>
        /// A new page instance serves each request, so this holds data only during the submit;
        /// later postbacks rely on the controls instead.
        /// </summary>
        private IdentityCDE UserInfo = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Passes only once Agreement.aspx has stored "true" under Accepted.
            if (Session["Accepted"] != "true")
                Response.Redirect("Agreement.aspx");

        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // The caller's alias and manager alias from this lookup address the emails, and its
            // domain and alias scope the search.
            string strUserID = HttpContext.Current.User.Identity.Name.ToLower();
            //*********** To Get User And Manager Name
            UserInfo = new IdentityCDE();
            UserInfo = CommonBL.GetUserADData(strUserID);
            string UserAlias = UserInfo.UserAlias;
            string mngrAlias = UserInfo.UserMngrAlias;
            Page.Validate("UserSearch");
            string MachineOwnerAlias;
            char[] delimiter = new char[] { '\\' };
            string[] temp;
            if (Page.IsValid)
            {
                try
                {
                    string recoveryGUID = RecoveryGUID.Text.ToString().ToUpper();
                    // UserInfo is replaced by the search result; the caller's domain\alias fills
                    // two of the arguments.
                    UserInfo = CommonBL.SearchGUID(recoveryGUID, UserInfo.UserDomain + "\\" + UserInfo.UserAlias, UserInfo.UserDomain + "\\" + UserInfo.UserAlias, 1);
                    // A null password is treated as no match and shows "No records found" on the
                    // search view.
                    if (UserInfo.RecoveryPassword != null)
                    {
                        // The download handlers read these label texts back, so the TPM file name
                        // and XML get the HTML-encoded forms.
                        lblMachineName.Text = Microsoft.Security.Application.AntiXss.HtmlEncode(UserInfo.MachineName);
                        lblUser.Text = Microsoft.Security.Application.AntiXss.HtmlEncode(UserInfo.MachineOwner);
                        lblRecoveryGUID.Text = UserInfo.RecoveryGUID.ToUpper();
                        if (UserInfo.MachineOwner == "unknown" || UserInfo.MachineOwner == "")
                            MachineOwnerAlias = "";
                        else
                        {
                            temp = new string[2];
                            temp = UserInfo.MachineOwner.Split(delimiter);
                            MachineOwnerAlias = temp[1];
                        }

                        lblRecoveryPassword.Text = Encryption.DecryptBitlocker(UserInfo.RecoveryPassword);

                        ASCIIEncoding enc = new ASCIIEncoding();
                        // Kept as ASCII text in a hidden box so btnDownloadKeyPackage_OnClick can
                        // send it on a later postback.
                        string strKeyPackage = enc.GetString(UserInfo.KeyPackage);
                        hdKeyPackage.Text = strKeyPackage;

                        string strTPMHash = enc.GetString(UserInfo.TPMHash);
                        // The TPM download is enabled only when TPMFound is set and the hash's
                        // first five bytes are not all zero.
                        if (UserInfo.TPMFound == true && !strTPMHash.StartsWith("\0\0\0\0\0", StringComparison.Ordinal))
                        {
                            hdTPMHash.Text = Microsoft.SOLVIREN.BitlockerRecovery.BL.Encryption.DecryptBitlocker(UserInfo.TPMHash);
                            btnTPMHash.Enabled = true;
                        }
                        else
                            btnTPMHash.Enabled = false;

                        // Mail failures are caught here so the results view is still shown, along
                        // with the error message.
                        try
                        {
                            // The requester and manager are always mailed; the machine owner is
                            // mailed too, under the "Manager" role string, when its alias differs
                            // from the requester's.
                            Email.SendEmail(UserAlias, "Requestor", UserAlias, UserInfo, DateTime.Today.ToShortDateString());
                            Email.SendEmail(mngrAlias, "Manager", UserAlias, UserInfo, DateTime.Today.ToShortDateString());
                            if (UserAlias != MachineOwnerAlias)
                                Email.SendEmail(MachineOwnerAlias, "Manager", UserAlias, UserInfo, DateTime.Today.ToShortDateString());
                        }
                        catch (Exception ex)
                        {
                            lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                            LogErrorsBL.InsertErrorLog(Request.Path.ToString(), Request.RawUrl + ": " + ex.Message + ": Stack Trace: " + ex.StackTrace);
                        }
                        mvSelfService.SetActiveView(vwResults);
                    }
                    else
                    {
                        lblMessage.Text = "No records found";
                        mvSelfService.SetActiveView(vwSearch);
                    }
                }
                catch (Exception ex)
                {
                    lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                    LogErrorsBL.InsertErrorLog(Request.Path.ToString(), Request.RawUrl + ": " + ex.Message + ": Stack Trace: " + ex.StackTrace);
                }
            }
            else
            {
                // Server-side validation of group UserSearch failed; the log records the
                // requester's alias.
                lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                LogErrorsBL.InsertErrorLog(Request.Path.ToString(), UserAlias + ": Client-side validation has been bypassed but server-side validation failed.");
                return;

            }
        }

        /// <summary>
        /// The hidden boxes are only hidden, so their text stays until a later submit overwrites
        /// it.
        /// </summary>
        protected void btnBack_OnClick(object sender, EventArgs e)
        {
            mvSelfService.SetActiveView(vwSearch);
            hdTPMHash.Visible = false;
            hdKeyPackage.Visible = false;
            RecoveryGUID.Text = null;
            lblMessage.Text = null;
        }

        protected void btnDownloadTPM_OnClick(object sender, EventArgs e)
        {
            // The file name is the encoded machine name plus the TPMHashFileName setting; the XML
            // wraps the decrypted hash held in hdTPMHash.
            string filename = lblMachineName.Text + System.Configuration.ConfigurationSettings.AppSettings["TPMHashFileName"];
            try
            {
                string TPM = CommonBL.GenerateTPMXML(hdTPMHash.Text, lblMachineName.Text, lblUser.Text);
                DownloadFile(Response, filename, TPM);
            }
            catch (Exception ex)
            {
                lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                LogErrorsBL.InsertErrorLog(Request.Path.ToString(), Request.RawUrl + ": " + ex.Message + ": Stack Trace: " + ex.StackTrace);
            }
        }
        protected void btnDownloadKeyPackage_OnClick(object sender, EventArgs e)
        {
            // Names the file by the displayed GUID plus the KeyPackageFileName setting.
            string filename = lblRecoveryGUID.Text + System.Configuration.ConfigurationSettings.AppSettings["KeyPackageFileName"];
            try
            {
                DownloadFile(Response, filename, hdKeyPackage.Text);
            }
            catch (Exception ex)
            {
                lblMessage.Text = "An error has occurred.  It has been logged for follow-up by the system administrator.";
                LogErrorsBL.InsertErrorLog(Request.Path.ToString(), "Error downloading KeyPackage:" + Request.RawUrl + ": " + ex.Message + ": Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Static so the admin search page can pass its own Response; exceptions are rethrown for
        /// the caller's catch to log.
        /// </summary>
        public static void DownloadFile(HttpResponse Response, string FileName, string FileContent)
        {
            try
            {
                Response.ContentType = "application/x-download";
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + FileName);
                Response.Write(FileContent);
                // The file is sent and the page after it suppressed. Response.End would abort the thread, and the
                // callers' catch blocks would log that abort as an error on every download.
                Response.Flush();
                Response.SuppressContent = true;
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
