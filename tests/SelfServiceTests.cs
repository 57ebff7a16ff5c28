/*
 * Drives the self-service pages through SiteClient, signed in as user1 and other sample users.
 * Accepted signs in, accepts the agreement and returns a client on the lookup page, and AdminTests
 * reuses it. A lookup is checked by the values on the page, by the files it downloads and by the
 * mails it adds. MailsTo counts before and after a lookup because the mailbox keeps mails from
 * earlier tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace BitLockerRecovery.Tests
{
    // The self-service pages over HTTPS, signed in as the sample user user1. Tests that share rows or mail run in one collection.
    [Collection("database")]
    public class SelfServiceTests
    {
        /// <summary>
        /// Each call makes a new client with its own cookies, so the acceptance is made afresh
        /// every time.
        /// </summary>
        public static SiteClient Accepted()
        {
            SiteClient site = new SiteClient("user1");
            site.Get("Agreement.aspx");
            site.Click("I Accept");
            return site;
        }

        private static int MailsTo(string alias)
        {
            // The newline before "To:" keeps headers such as Reply-To from matching.
            return Directory.GetFiles(DirectoryMailTests.Mailbox).Count(f => File.ReadAllText(f).Contains("\nTo: " + alias + "@localhost"));
        }

        [Fact]
        public void DefaultNeedsTheAgreementAccepted()
        {
            SiteClient site = new SiteClient("user1");
            site.Get("Default.aspx");
            // Until the agreement is accepted, Default.aspx redirects to the agreement.
            Assert.EndsWith("/Agreement.aspx", site.Location.AbsolutePath);
            site.Click("I Do Not Accept");
            Assert.EndsWith("/Agreement.aspx", site.Location.AbsolutePath);
            // Declining records nothing that lets the user through, so Default.aspx still
            // redirects.
            site.Get("Default.aspx");
            Assert.EndsWith("/Agreement.aspx", site.Location.AbsolutePath);
            site.Click("I Accept");
            Assert.EndsWith("/Default.aspx", site.Location.AbsolutePath);
            Assert.Contains("RecoveryGUID", site.Page);
        }

        [Fact]
        public void LookupShowsTheKeyAndMailsRequestorManagerAndOwner()
        {
            int[] before = new[] { "user1", "mgr1", "owner1" }.Select(MailsTo).ToArray();
            SiteClient site = Accepted();
            // The key ID is given in lowercase, and the lookup must still find the record.
            site.Click("Submit", "RecoveryGUID", DataTests.KeyWithTPM.ToLower());
            foreach (string shown in new[] { "MACHINE1", "localhost\\owner1", DataTests.KeyWithTPM, "111111-222222-333333-444444-555555-666666-777777-888888" })
                Assert.Contains(shown, site.Page);
            // The requestor, manager and owner must each get exactly one more mail.
            Assert.Equal(before.Select(n => n + 1), new[] { "user1", "mgr1", "owner1" }.Select(MailsTo));
        }

        [Fact]
        public void UnknownOrEmptyKeyIDFindsNothing()
        {
            SiteClient site = Accepted();
            // An ID that has no record gives the no-records message.
            site.Click("Submit", "RecoveryGUID", "00000000-0000-0000-0000-000000000000");
            Assert.Contains("No records found", site.Page);

            // The page logs this message for an empty submission, using the page path as the event
            // type.
            string bypass = "user1: Client-side validation has been bypassed but server-side validation failed.";
            long logged = DataTests.Logs("/Default.aspx", bypass);
            // Posting directly skips the browser's validation, so the empty value reaches the
            // server check.
            site.Click("Submit", "RecoveryGUID", "");
            Assert.Contains("An error has occurred.", site.Page);
            Assert.DoesNotContain("Recovery password:", site.Page);
            // Exactly one log row is added for the empty submission.
            Assert.Equal(logged + 1, DataTests.Logs("/Default.aspx", bypass));
        }

        [Fact]
        public void KeyPackageAndTPMOwnerFileDownload()
        {
            SiteClient site = Accepted();
            site.Click("Submit", "RecoveryGUID", DataTests.KeyWithTPM);
            Assert.Equal("KEYPACKAGE-MACHINE1", site.Click("Download Key Package"));
            // The self-service download names the file after the recovery key ID.
            Assert.Equal("attachment; filename=" + DataTests.KeyWithTPM + "_KeyPackage.kpg", site.Response.Content.Headers.GetValues("Content-Disposition").Single());
            XmlDocument tpm = new XmlDocument();
            tpm.LoadXml(site.Click("Download TPM Owner File"));
            Assert.Equal("k7vvBXRWY3l0cGFzc3dvcmRoYXNoMDAx=", tpm.SelectSingleNode("/tpmOwnerData/ownerAuth").InnerText);

            site.Click("Back");
            // This second sample key has no TPM owner file, so its download button is rendered
            // disabled.
            site.Click("Submit", "RecoveryGUID", "2B8E4D6F-2222-4A2B-8C3D-000000000002");
            Assert.Contains("123456-234567-345678-456789-567890-678901-789012-890123", site.Page);
            // The pattern allows other attributes between the caption and disabled.
            Assert.Matches("value=\"Download TPM Owner File\"[^>]*disabled=\"disabled\"", site.Page);
        }

        [Fact]
        public void FAQListsTheQuestions()
        {
            // mgr2 has no manager in the directory, which the page's role lookup reads too.
            foreach (string alias in new[] { "user1", "mgr2" })
                Assert.Contains("Where do I find the recovery key ID?", new SiteClient(alias).Get("FAQ.aspx"));
        }
    }
}
