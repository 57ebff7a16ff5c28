/*
 * Calls the data and business layers directly against the MariaDB sample data, without the web
 * pages. Each test restores what it changed or works on rows it made unique with a Guid. Logs
 * counts rows of the Logs table through its own parameterized connection, and SelfServiceTests
 * uses it to compare counts before and after a page action. KeyWithTPM is the sample recovery key
 * ID that the other test classes also look up.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using Microsoft.SOLVIREN.BitlockerRecovery.BL;
using Microsoft.SOLVIREN.BitlockerRecovery.CDE;
using Microsoft.SOLVIREN.BitlockerRecovery.DL;
using MySqlConnector;
using Xunit;

namespace BitLockerRecovery.Tests
{
    // Through the DL and BL against the MariaDB that services.sh started, with the sample records of stubs/.
    [Collection("database")]
    public class DataTests
    {
        /// <summary>
        /// The sample record behind this ID has MACHINE1, owner localhost\owner1 and a TPM owner
        /// file.
        /// </summary>
        public const string KeyWithTPM = "7F1A9C0E-1111-4A2B-8C3D-000000000001";

        public static long Logs(string eventType, string description)
        {
            using (MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["BitDBSQL"].ConnectionString))
            {
                connection.Open();
                MySqlCommand count = new MySqlCommand("SELECT COUNT(*) FROM Logs WHERE EventType = @e AND Description = @d", connection);
                count.Parameters.AddWithValue("@e", eventType);
                count.Parameters.AddWithValue("@d", description);
                // Convert.ToInt64 accepts whatever numeric type the driver returns for COUNT(*).
                return Convert.ToInt64(count.ExecuteScalar());
            }
        }

        [Fact]
        public void FAQIsInsertedUpdatedAndDeleted()
        {
            string text = "FAQ " + Guid.NewGuid();
            CommonBL.InsertFAQ(0, text);
            // The text holds no quote, so the DataTable filter stays valid. Single fails if the
            // insert produced no row or more than one.
            DataRow row = CommonBL.GetFAQ().Tables[0].Select("FAQText = '" + text + "'").Single();
            int id = (int)row["FAQID"];
            CommonBL.UpdateFAQ(id, 5, text + " edited");
            Assert.Equal(text + " edited", CommonBL.GetFAQ().Tables[0].Select("FAQID = " + id).Single()["FAQText"]);
            CommonBL.DeleteFAQ(id);
            Assert.Empty(CommonBL.GetFAQ().Tables[0].Select("FAQID = " + id));
        }

        [Fact]
        public void ConfigValueIsUpdatedThenRead()
        {
            string before = CommonBL.GetConfigValue("ArchivalDays");
            CommonBL.UpdateConfigValue("ArchivalDays", "45");
            Assert.Equal("45", CommonBL.GetConfigValue("ArchivalDays"));
            CommonBL.UpdateConfigValue("ArchivalDays", before);
            // A setting that does not exist gives null rather than throwing.
            Assert.Null(CommonBL.GetConfigValue("NoSuchSetting"));
        }

        [Fact]
        public void UpdatedTemplateIsWhatGetEmailFormatGives()
        {
            DataRow template = CommonBL.GetEmailTemplateList().Tables[0].Select("NotificationType = 'Manager'").Single();
            int id = (int)template["NotificationID"];
            string message = (string)template["Message"];
            try
            {
                CommonBL.UpdateEmailTemplate(id, "sender2", "Subject 2", "Body {MachineName}");
                EmailFormatCDE format = CommonDL.GetEmailFormat("Manager");
                // Comparing arrays checks the sender, subject and message in one assertion.
                Assert.Equal(new[] { "sender2", "Subject 2", "Body {MachineName}" }, new[] { format.FromAlias, format.Purpose, format.Message });
            }
            finally
            {
                // Restores the template's original fields even when the assertion fails.
                CommonBL.UpdateEmailTemplate(id, (string)template["FromAlias"], (string)template["Purpose"], message);
            }
        }

        [Fact]
        public void SearchGUIDFindsTheKeyAndBothReportsCountTheRequest()
        {
            // A random retriever alias keeps this test's report rows apart from retrievals made by
            // other tests.
            string retriever = "localhost\\" + Guid.NewGuid().ToString("N");
            IdentityCDE hit = CommonDL.SearchGUID(KeyWithTPM, retriever, retriever, 1);
            Assert.Equal("MACHINE1", hit.MachineName);
            Assert.Equal("localhost\\owner1", hit.MachineOwner);
            Assert.True(hit.TPMFound);
            // RecoveryPassword holds the encrypted bytes, and decrypting them gives the sample
            // password.
            Assert.Equal("111111-222222-333333-444444-555555-666666-777777-888888", Encryption.DecryptBitlocker(hit.RecoveryPassword));
            // An unknown ID still returns an object, but with a null password.
            Assert.Null(CommonDL.SearchGUID("00000000-0000-0000-0000-000000000000", retriever, retriever, 1).RecoveryPassword);

            Func<DataSet, DataRow[]> mine = ds => ds.Tables[0].Rows.Cast<DataRow>().Where(r => (string)r["RetrieverAlias"] == retriever).ToArray();
            // Both lookups above count, including the one that found nothing, so this retriever
            // has 2 retrievals today.
            Assert.Equal(2L, Convert.ToInt64(mine(CommonBL.GetSummaryReport(DateTime.Today, DateTime.Today)).Single()["Retrievals"]));
            // The detail report has one row per request, so 2 here.
            Assert.Equal(2, mine(CommonBL.GetDetailReport(DateTime.Today, DateTime.Today)).Length);
            // The range from five to three days ago ends before today, so the new rows are
            // excluded.
            Assert.Empty(mine(CommonBL.GetDetailReport(DateTime.Today.AddDays(-5), DateTime.Today.AddDays(-3))));
        }

        [Fact]
        public void SearchRowsCarryThePasswordStringColumn()
        {
            // Role 3 is the role whose group is BitLocker Recovery Admins, as AdminRoleHasItsGroup
            // checks.
            DataTable rows = CommonBL.Search("MACHINE1", "localhost\\admin1", "localhost\\user1", 3).Tables[0];
            Assert.Equal(KeyWithTPM, rows.Rows.Cast<DataRow>().Single()["RecoveryGUID"]);
            Assert.True(rows.Columns.Contains("RecoveryPasswordString"));
        }

        [Fact]
        public void AdminRoleHasItsGroup()
        {
            Assert.Equal("BitLocker Recovery Admins", CommonDL.GetAppRoleGroup(3));
        }

        [Fact]
        public void InsertErrorLogAddsALogRow()
        {
            string description = "test " + Guid.NewGuid();
            LogErrorsBL.InsertErrorLog("DataTests", description);
            // The first argument is stored as the EventType, and exactly one row must carry this
            // unique description.
            Assert.Equal(1L, Logs("DataTests", description));
        }
    }
}
