/*
 * Drives the administration pages through SiteClient, signed in as admin1, and checks what each
 * page renders or downloads. Search opens the retrieval page and submits a lookup, and the
 * returned client stays on the result page so later clicks act on it. Tests that change shared
 * rows, such as a mail template or the archival days, put the old values back in a finally block.
 * The xUnit collection keeps these tests from running alongside the other database tests, which
 * read the same rows and mailbox.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml;
using Microsoft.SOLVIREN.BitlockerRecovery.BL;
using Xunit;

namespace BitLockerRecovery.Tests
{
    // The administration pages over HTTPS, signed in as the sample administrator admin1.
    [Collection("database")]
    public class AdminTests
    {
        /// <summary>
        /// RequestedFor must be a domain\alias that the page can resolve, or the result page shows
        /// the invalid-alias message instead of rows.
        /// </summary>
        private static SiteClient Search(string value, string requestedFor)
        {
            SiteClient admin = new SiteClient("admin1");
            admin.Get("Admin/Default.aspx");
            admin.Click("Search", "SearchValue", value, "RequestedFor", requestedFor);
            return admin;
        }

        [Fact]
        public void AdminMasterLetsAdministratorsInAndSendsOthersToDefault()
        {
            // user1 is in "Former BitLocker Recovery Admins", whose name holds the admin group's.
            SiteClient user = SelfServiceTests.Accepted();
            // Location is the URL of the last HTML page after SiteClient has followed the
            // redirects, so each admin page must end at /Default.aspx for a non-administrator.
            foreach (string page in new[] { "Admin/Default.aspx", "Admin/Configure.aspx", "Admin/Reports.aspx" })
            {
                user.Get(page);
                Assert.Equal("/Default.aspx", user.Location.AbsolutePath);
            }
            // The Retrieval link is part of the admin navigation, so a non-administrator's FAQ
            // page must not contain it.
            Assert.DoesNotContain(">Retrieval</a>", user.Get("FAQ.aspx"));

            SiteClient admin = new SiteClient("admin1");
            string faq = admin.Get("FAQ.aspx");
            Assert.Contains("Where do I find the recovery key ID?", faq);
            foreach (string link in new[] { "Admin/Default.aspx'>Retrieval", "Admin/Reports.aspx'>Reports", "Admin/Configure.aspx'>Configure", "FAQ.aspx'>Help" })
                Assert.Contains(link, faq);
        }

        [Fact]
        public void RetrievalShowsDecryptedRowsAndDownloadsTheirFiles()
        {
            // The alias nobody cannot be resolved, so the page refuses the search before showing
            // any recovery data.
            Assert.Contains("Invalid domain\\alias was entered.", Search("MACHINE1", "localhost\\nobody").Page);

            SiteClient admin = Search("MACHINE1", "localhost\\owner1");
            Assert.Contains("111111-222222-333333-444444-555555-666666-777777-888888", admin.Page);
            Assert.Contains(DataTests.KeyWithTPM, admin.Page);
            // Click returns the response body, so the key package download can be compared as
            // text.
            Assert.Equal("KEYPACKAGE-MACHINE1", admin.Click("Download Key Package"));
            XmlDocument tpm = new XmlDocument();
            tpm.LoadXml(admin.Click("Download TPM Owner File"));
            Assert.Equal("k7vvBXRWY3l0cGFzc3dvcmRoYXNoMDAx=", tpm.SelectSingleNode("/tpmOwnerData/ownerAuth").InnerText);
            // The admin download names the file after the machine, while the self-service download
            // names it after the recovery key ID.
            Assert.Equal("attachment; filename=MACHINE1_TPMOwnerFile.tpm", admin.Response.Content.Headers.GetValues("Content-Disposition").Single());
        }

        [Fact]
        public void ConfigureAddsEditsCancelsAndDeletesAFAQ()
        {
            // A Guid suffix makes the FAQ text unique, so the Contains and DoesNotContain checks
            // refer only to this row.
            string text = "FAQ " + Guid.NewGuid().ToString("N");
            SiteClient admin = new SiteClient("admin1");
            admin.Get("Admin/Configure.aspx");
            Assert.Contains(text, admin.Click("Add", "txtNewFAQ", text));
            // SiteClient clicks the first button on the page whose caption is Edit.
            admin.Click("Edit");
            Assert.Contains(text + " edited", admin.Click("Update", "txtEditFAQ", text + " edited"));
            admin.Click("Edit");
            Assert.DoesNotContain("txtEditFAQ", admin.Click("Cancel"));
            Assert.DoesNotContain(text, admin.Click("Delete"));
        }

        [Fact]
        public void ConfigurePreviewsAndSavesAMailTemplateThatTheNextLookupUses()
        {
            // Takes a snapshot of template 2 so that the finally block can write back its sender,
            // subject and message.
            DataRow manager = CommonBL.GetEmailTemplateList().Tables[0].Select("NotificationID = 2").Single();
            string subject = "Manager notice " + Guid.NewGuid().ToString("N");
            SiteClient admin = new SiteClient("admin1");
            admin.Get("Admin/Configure.aspx");
            admin.Click("Email Templates");
            Assert.Contains("value=\"bitlockerrecovery\"", admin.Click("Select", "lstTemplates", "2"));
            // Preview must drop the script element but keep the paragraph, with the placeholder
            // still unexpanded.
            Assert.DoesNotContain("<script>alert(1)", admin.Click("Preview", "txtMessage", "<p>Preview {MachineName}</p><script>alert(1)</script>"));
            Assert.Contains("<p>Preview {MachineName}</p>", admin.Page);
            try
            {
                admin.Click("Save", "txtSubject", subject, "txtMessage", "<p>{Requestor} asked for {MachineName}</p>");
                // A self-service lookup by user1 mails with the saved template, so {Requestor}
                // becomes user1 and {MachineName} becomes MACHINE1 in the body.
                SelfServiceTests.Accepted().Click("Submit", "RecoveryGUID", DataTests.KeyWithTPM);
                // The manager and the owner each get the "Manager" template.
                Assert.Equal(2, DirectoryMailTests.MailsWith("Subject: " + subject).Count(m => m.Contains("user1 asked for MACHINE1")));
            }
            finally
            {
                CommonBL.UpdateEmailTemplate(2, (string)manager["FromAlias"], (string)manager["Purpose"], (string)manager["Message"]);
            }
        }

        [Fact]
        public void ConfigureLoadsAndSavesArchivalDaysAndRefusesNonNumbers()
        {
            SiteClient admin = new SiteClient("admin1");
            admin.Get("Admin/Configure.aspx");
            // The archival tab shows the stored value of 90, which the finally block restores.
            Assert.Contains("value=\"90\"", admin.Click("Archival"));
            try
            {
                admin.Click("Save Days", "txtDays", "30");
                Assert.Equal("30", CommonBL.GetConfigValue("ArchivalDays"));
                // Neither "thirty" nor an empty field may replace the stored value, so 30 must
                // still be read back afterwards.
                admin.Click("Save Days", "txtDays", "thirty");
                admin.Click("Save Days", "txtDays", "");
                Assert.Equal("30", CommonBL.GetConfigValue("ArchivalDays"));
            }
            finally
            {
                CommonBL.UpdateConfigValue("ArchivalDays", "90");
            }
        }

        [Fact]
        public void ReportsShowSummaryAndDetailOfARangeWithARetrieval()
        {
            // The search records a retrieval by admin1 today, which the summary report for today
            // must list.
            SiteClient admin = Search("MACHINE1", "localhost\\owner1");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            admin.Get("Admin/Reports.aspx");
            // An empty start date gives the validation message instead of a report.
            Assert.Contains("Enter a valid start and end date.", admin.Click("Show Summary", "SummaryStartDate", "", "SummaryEndDate", today));
            Assert.Contains("<td>localhost\\admin1</td>", admin.Click("Show Summary", "SummaryStartDate", today, "SummaryEndDate", today));
            // A range years back excludes today's retrieval.
            Assert.DoesNotContain("<td>localhost\\admin1</td>", admin.Click("Show Summary", "SummaryStartDate", "2000-01-01", "SummaryEndDate", "2000-01-02"));
            admin.Click("Detail");
            Assert.Contains("Enter a valid start and end date.", admin.Click("Show Detail", "DetailStartDate", today, "DetailEndDate", "next week"));
            // The detail report lists the alias that the retrieval was made for.
            Assert.Contains("<td>localhost\\owner1</td>", admin.Click("Show Detail", "DetailStartDate", today, "DetailEndDate", today));
        }
    }
}
