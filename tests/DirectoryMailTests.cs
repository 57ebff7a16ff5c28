/*
 * Checks the directory lookups and mail sending through the business layer against the LDAP and
 * SMTP servers. Each delivered mail is a separate file in Mailbox, and files from earlier tests
 * stay there. MailsWith therefore filters by text, usually a Guid that a test has just put into
 * the mail. SelfServiceTests and AdminTests read the same mailbox.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.SOLVIREN.BitlockerRecovery.BL;
using Microsoft.SOLVIREN.BitlockerRecovery.CDE;
using Xunit;

namespace BitLockerRecovery.Tests
{
    // Through the BL against the slapd and aiosmtpd that services.sh started, with the sample users of stubs/ldap.
    [Collection("database")]
    public class DirectoryMailTests
    {
        public const string Mailbox = "/var/tmp/bitlocker/mail/new";

        /// <summary>
        /// Reads every file in the mailbox on each call, so callers must pass text that only their
        /// own mail contains.
        /// </summary>
        public static string[] MailsWith(string text)
        {
            // Bodies come quoted-printable: the soft line breaks are joined.
            return Directory.GetFiles(Mailbox).Select(f => File.ReadAllText(f).Replace("=\n", "")).Where(m => m.Contains(text)).ToArray();
        }

        [Fact]
        public void UserADDataHasAliasManagerAndGroups()
        {
            IdentityCDE user = CommonBL.GetUserADData("localhost\\admin1");
            // MemberOf joins the group names with '|' and ends with a trailing '|'.
            Assert.Equal(new[] { "localhost", "admin1", "mgr1", "Employees|BitLocker Recovery Admins|" },
                new[] { user.UserDomain, user.UserAlias, user.UserMngrAlias, user.MemberOf });
            // An account that does not exist gives null.
            Assert.Null(CommonBL.ADLookup("localhost", "sAMAccountName=nobody", "manager"));
        }

        [Fact]
        public void SearchGUIDGivesTheManagerOfRequestedFor()
        {
            // owner1's manager has a DN with "\," and parentheses; mgr2 has no manager.
            Assert.Equal("mgr2", CommonBL.SearchGUID(DataTests.KeyWithTPM, "localhost\\user1", "localhost\\owner1", 1).UserMngrAlias);
            // A requested-for account without a manager gives an empty string, not null.
            Assert.Equal("", CommonBL.SearchGUID(DataTests.KeyWithTPM, "localhost\\user1", "localhost\\mgr2", 1).UserMngrAlias);
        }

        [Fact]
        public void SendEmailSendsTheTemplateWithTheMachinesValues()
        {
            IdentityCDE machine = CommonBL.SearchGUID(DataTests.KeyWithTPM, "localhost\\user1", "localhost\\user1", 1);
            string when = Guid.NewGuid().ToString("N");
            Email.SendEmail("owner1", "Requestor", "user1", machine, when);
            string mail = MailsWith(when).Single();
            Assert.Contains("To: owner1@localhost", mail);
            Assert.Contains("Subject: BitLocker recovery password retrieved", mail);
            Assert.Contains("Dear Owner One,", mail);
            Assert.Contains("user1 retrieved the BitLocker recovery password of MACHINE1 (owner localhost\\owner1), recovery key ID " + DataTests.KeyWithTPM, mail);

            // An empty recipient sends nothing, so no mail carries the new marker.
            Email.SendEmail("", "Requestor", "user1", machine, when + "x");
            Assert.Empty(MailsWith(when + "x"));
        }
    }
}
