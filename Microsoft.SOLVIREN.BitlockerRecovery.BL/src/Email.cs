/*
 * Sends one HTML notification email for the alias passed in EmailTo, built from a stored template
 * of the given type. The recipient's display name comes from an AD lookup in
 * MachineInfo.UserDomain, the sender and subject come from the template, and the other
 * placeholders are filled from Requestor, TimeDate and MachineInfo. Optional header and footer
 * images are embedded as linked resources. A failure while sending is written to the error log
 * rather than thrown, so callers are never told whether delivery worked.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net.Mail;
using System.Text;
using Microsoft.SOLVIREN.BitlockerRecovery.CDE;
using Microsoft.SOLVIREN.BitlockerRecovery.DL;

namespace Microsoft.SOLVIREN.BitlockerRecovery.BL
{
    public class Email
    {
        public static void SendEmail(string EmailTo, string EmailType, string Requestor, IdentityCDE MachineInfo, string TimeDate)
        {
            string EmailDomain = ConfigurationSettings.AppSettings["EmailDomain"];
            string FromEmail, Purpose;

            char[] delimiterChars = {'@'};

            //verify one email address was provided
            if (EmailTo != "")
            {
                //append the configured email domain to email person for DL
                EmailTo += EmailDomain;

                // When the configured domain begins with '@', the split leaves the alias in
                // words[0]: for "jdoe" plus "@" and a domain, words[0] is "jdoe", which is then
                // matched against sAMAccountName.
                string[] words = new string[2];
                words = EmailTo.Split(delimiterChars);

                // This is null when no AD entry matches or the entry has no displayName, and the
                // Replace below then simply removes the {EmailTo} placeholder.
                string EmailFriendlyName = CommonBL.ADLookup(MachineInfo.UserDomain, "sAMAccountName=" + CommonBL.EscapeLdapFilterValue(words[0]), "displayName");

                EmailFormatCDE EmailMessageOut = new EmailFormatCDE();   //get email template
                EmailMessageOut = CommonDL.GetEmailFormat(EmailType);

                FromEmail = EmailMessageOut.FromAlias + EmailDomain;
                Purpose = EmailMessageOut.Purpose;
                string Message = EmailMessageOut.Message;

                //format various parts of email with actual values
                Message = Message.Replace("{EmailTo}", EmailFriendlyName);
                Message = Message.Replace("{Requestor}", Requestor);
                Message = Message.Replace("{TimeDate}", TimeDate);
                Message = Message.Replace("{MachineName}", MachineInfo.MachineName);
                Message = Message.Replace("{RecoveryKeyID}", MachineInfo.RecoveryGUID);
                Message = Message.Replace("{Owner}", MachineInfo.MachineOwner);

                //backslash needs to be escaped before sending to email
                string InstallPath = ConfigurationSettings.AppSettings["InstallPath"];
                InstallPath = InstallPath.Replace("\\", "\\\\");

                //Add images to email
                string LeftImageLoc = ConfigurationSettings.AppSettings["LeftEmailImage"];
                string RightImageLoc = ConfigurationSettings.AppSettings["RightEmailImage"];
                AlternateView avHtml = AlternateView.CreateAlternateViewFromString(Message, null, "text/html");
                // Each image is attached only if its file exists under InstallPath, so a missing
                // image is dropped silently. Its ContentId is the name an HTML body can reference
                // as cid:LeftImage or cid:RightImage.
                if (File.Exists(InstallPath + LeftImageLoc))
                {
                    LinkedResource Header = new LinkedResource(InstallPath + LeftImageLoc);
                    Header.ContentId = "LeftImage";
                    avHtml.LinkedResources.Add(Header);
                }
                if (File.Exists(InstallPath + RightImageLoc))
                {
                    LinkedResource Footer = new LinkedResource(InstallPath + RightImageLoc);
                    Footer.ContentId = "RightImage";
                    avHtml.LinkedResources.Add(Footer);
                }

                //Build email
                MailAddress sendFrom = new MailAddress(FromEmail);
                MailAddress sendTo = new MailAddress(EmailTo);
                MailMessage mmMessage = new MailMessage(sendFrom, sendTo);
                mmMessage.Subject = Purpose;
                mmMessage.IsBodyHtml = true;
                mmMessage.Priority = MailPriority.High;
                mmMessage.AlternateViews.Add(avHtml);

                //Send message
                try
                {
                    using (SmtpClient SMTPServer = new SmtpClient())
                    {
                        // No host or port is set here, so they come from the application's mail
                        // configuration, and the client authenticates to that server as the
                        // process's own Windows account.
                        SMTPServer.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                        SMTPServer.Send(mmMessage);
                    }
                }
                catch (Exception ex)
                {
                    LogErrorsBL.InsertErrorLog("Email failure", ex.Message + ": Stack Trace: " + ex.StackTrace);
                }
                finally
                {
                    // Disposing the message closes its view and the image files linked to it.
                    mmMessage.Dispose();
                }
            }
        }
    }
}
