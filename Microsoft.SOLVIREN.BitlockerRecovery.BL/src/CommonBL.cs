using Microsoft.SOLVIREN.BitlockerRecovery.CDE;
using Microsoft.SOLVIREN.BitlockerRecovery.DL;
using System;
using System.Data;
using System.DirectoryServices;
using System.Text;
using System.Web;

namespace Microsoft.SOLVIREN.BitlockerRecovery.BL
{
    public class CommonBL
    {
        /// <summary>
        /// Returns the key record for GUID and adds the domain and the manager's alias of
        /// RequestedFor, which must be in DOMAIN\alias form.
        /// </summary>
        public static IdentityCDE SearchGUID(string GUID, string Requestor, string RequestedFor, int RoleID)
        {
            IdentityCDE inputCDE = new IdentityCDE();
            inputCDE = CommonDL.SearchGUID(GUID, Requestor, RequestedFor, RoleID);

            char[] delimiterChars = { '\\' };
            string[] words = new string[2];
            // Split replaces the two-slot array. Without a backslash only one part exists and
            // words[1] throws.
            words = RequestedFor.Split(delimiterChars);

            string UserDomain, Filter;
            string UserDN;
            UserDomain = words[0];
            inputCDE.UserDomain = UserDomain;
            // The alias is escaped so characters such as '*' or '(' cannot change the meaning of
            // the LDAP filter.
            Filter = "sAMAccountName=" + EscapeLdapFilterValue(words[1]);

            //get the users manager DN
            UserDN = ADLookup(UserDomain, Filter, "manager");
            //then get the alias for the manager
            // The DN is escaped like the alias, since DNs such as "CN=Doe\, John (Sales),..." hold '\' and
            // parentheses. Without a manager there is no one to look up, and the alias is empty.
            inputCDE.UserMngrAlias = UserDN == null ? "" : ADLookup(UserDomain, "distinguishedName=" + EscapeLdapFilterValue(UserDN), "mailNickname");

            return inputCDE;
        }

        public static DataSet Search(string SearchValue, string Requestor, string RequestedFor, int RoleID)
        {
            return CommonDL.Search(SearchValue, Requestor, RequestedFor, RoleID);
        }

        public static DataSet GetFAQ()
        {
            return CommonDL.GetFAQQuestions();
        }

        /// <summary>
        /// AuthUser must be DOMAIN\alias. MemberOf holds the group names joined by '|', as built by
        /// ADLookupAry.
        /// </summary>
        public static IdentityCDE GetUserADData(string AuthUser)
        {
            char[] delimiterChars = { '\\' };
            string[] words = new string[2];
            words = AuthUser.Split(delimiterChars);
            string UserDomain = words[0];
            string Filter = "sAMAccountName=" + EscapeLdapFilterValue(words[1]);

            IdentityCDE outputCDE = new IdentityCDE();
            outputCDE.UserDomain = UserDomain;
            outputCDE.UserAlias = ADLookup(UserDomain, Filter, "sAMAccountName");
            // This is a separate directory search from the alias lookup, so each property costs
            // its own round trip.
            outputCDE.MemberOf = ADLookupAry(UserDomain, Filter, "memberOf");
            //first get the users manager DN
            string UserDN = ADLookup(UserDomain, Filter, "manager");
            //then get the alias for the manager, empty for a user without one (see SearchGUID)
            outputCDE.UserMngrAlias = UserDN == null ? "" : ADLookup(UserDomain, "distinguishedName=" + EscapeLdapFilterValue(UserDN), "mailNickname");

            return outputCDE;
        }

        /// <summary>
        /// Returns only the first value of ADProperty, or null when no entry matches or the matching
        /// entry does not carry the property.
        /// </summary>
        public static string ADLookup(string Domain, string Filter, string ADProperty)
        {
            string UserDomainAlias = null;

            //open domain connection
            string auxPath = "LDAP://" + Domain;
            DirectoryEntry searchDE = new DirectoryEntry(auxPath);
            // Binding happens here, so a domain that cannot be reached fails before any search
            // runs.
            searchDE.RefreshCache();

            //setup search
            DirectorySearcher deSearch = new DirectorySearcher(searchDE);
            deSearch.SearchScope = SearchScope.Subtree;
            deSearch.Filter = Filter;
            deSearch.PropertiesToLoad.Add(ADProperty);

            //initiate search
            SearchResult results = deSearch.FindOne();

            //populate user struct
            if (results != null && results.Properties.Contains(ADProperty))
            {
                // A multi-valued attribute is reduced to its first value.
                UserDomainAlias = results.Properties[ADProperty][0].ToString();
            }


            deSearch.Dispose();
            searchDE.Close();
            return UserDomainAlias;
        }

        /// <summary>
        /// Reduces each DN value to its first RDN value. For example, "CN=Group A,OU=Groups,DC=x"
        /// gives "Group A|". Two values give "Group A|Other|", always with a trailing '|'.
        /// </summary>
        protected static string ADLookupAry(string Domain, string Filter, string ADProperty)
        {
            string auxPath = "LDAP://" + Domain;
            StringBuilder ListHolder = new StringBuilder();

            DirectoryEntry searchDE = new DirectoryEntry(auxPath);
            searchDE.RefreshCache();
            DirectorySearcher deSearch = new DirectorySearcher(searchDE);
            deSearch.SearchScope = SearchScope.Subtree;
            deSearch.Filter = Filter;
            deSearch.PropertiesToLoad.Add(ADProperty);

            SearchResult results = deSearch.FindOne();

            // FindOne returns null when nothing matches, and this line needs a result.
            int x = (results.Properties[ADProperty].Count);
            string RawADString;
            int CNStart, CNEnd;

            for (int i = 0; i < x; i++)
            {
                RawADString = (string)results.Properties[ADProperty][i];

                //chop out domain name
                CNStart = RawADString.IndexOf("=", 1);
                // Both searches start at index 1, so a leading '=' or ',' is skipped. In the
                // example above CNStart is 2, CNEnd is 10 and Substring(3, 7) gives "Group A".
                CNEnd = RawADString.IndexOf(",", 1);

                // A single value without '=' discards the whole list and returns null, not a
                // partial list.
                if (-1 == CNStart)  //if "=" can't be found, fail out
                {
                    deSearch.Dispose();
                    searchDE.Close();
                    return null;
                }
                else
                {
                    ListHolder.Append(RawADString.Substring(CNStart + 1, (CNEnd - CNStart - 1)));
                    ListHolder.Append("|");
                }
            }
            deSearch.Dispose();
            searchDE.Close();
            return ListHolder.ToString();
        }

        /// <summary>
        /// Escapes the LDAP filter special characters as \hex. For example, "a*b(" becomes
        /// "a\2ab\28". Each character is handled once, so the order of the cases does not matter. A
        /// null input gives null.
        /// </summary>
        internal static string EscapeLdapFilterValue(string Value)
        {
            if (Value == null)
                return null;

            StringBuilder Escaped = new StringBuilder();
            foreach (char c in Value)
            {
                switch (c)
                {
                    case '\\': Escaped.Append("\\5c"); break;
                    case '*': Escaped.Append("\\2a"); break;
                    case '(': Escaped.Append("\\28"); break;
                    case ')': Escaped.Append("\\29"); break;
                    case '\0': Escaped.Append("\\00"); break;
                    default: Escaped.Append(c); break;
                }
            }
            return Escaped.ToString();
        }

        /// <summary>
        /// Returns RoleID when the signed-in user belongs to the group mapped to that role,
        /// otherwise 1.
        /// </summary>
        public static int ADGroupLookup(int RoleID)
        {
            int AuthRole = 0;
            //Get the AD group name for the App role
            string AppRoleGroup = CommonDL.GetAppRoleGroup(RoleID);

            //Get the user that is logged in
            string UserAlias = HttpContext.Current.User.Identity.Name.ToLower();
            
            IdentityCDE outputCDE = new IdentityCDE();

            //Get user AD object
            outputCDE = GetUserADData(UserAlias);

            // Split gives each group name whole, so a name that only appears inside a longer one
            // does not match. A null MemberOf throws here.
            if (Array.IndexOf(outputCDE.MemberOf.Split('|'), AppRoleGroup) >= 0)  //find the AD group name in the AD group list
                AuthRole = RoleID;     //if group was found, role authorization passed
            else
                AuthRole = 1;         //if group was not found, service lowest AuthRole

            return AuthRole;
        }

        public static void InsertFAQ(int SortOrder, string FAQText)
        {
            CommonDL.InsertFAQ(SortOrder, FAQText);
        }

        public static void DeleteFAQ(int FAQID)
        {
            CommonDL.DeleteFAQ(FAQID);
        }

        public static void UpdateFAQ(int FAQID, int SortOrder, string FAQDesc)
        {
            CommonDL.UpdateFAQ(FAQID, SortOrder, FAQDesc);
        }

        /// <summary>
        /// TPMHash is inserted as-is, so it must not contain XML markup characters or the file will
        /// not parse.
        /// </summary>
        public static string GenerateTPMXML(string TPMHash, string MachineName, string UserAlias)
        {
            //Generate TPM Values
            string DocumentStart = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            string DocumentHeader = "<!--";
            DocumentHeader += "This page is a backup of TPM (Trusted Platform Module) owner ";
            DocumentHeader += "authorization information. Upon request, use the authorization information to ";
            DocumentHeader += "prove ownership of the computer's TPM. ";
            DocumentHeader += "Please keep this file in a secure location away from your computer's local hard drive. ";
            DocumentHeader += "--> ";
            string DocumentDetail = "<tpmOwnerData> ";
            DocumentDetail += "<ownerAuth>" + TPMHash + "</ownerAuth> ";
            DocumentDetail += "</tpmOwnerData> ";

            // The XML declaration must stay first. Nothing may come before it in the file.
            string OutputMessage = DocumentStart + DocumentHeader + DocumentDetail;

            return OutputMessage;
        }

        public static string GetConfigValue(string ConfigName)
        {
            return CommonDL.GetConfigValue(ConfigName);
        }

        public static void UpdateConfigValue(string ConfigName, string ConfigValue)
        {
            CommonDL.UpdateConfigValue(ConfigName, ConfigValue);
        }

        /// <summary>
        /// Each end is widened by one day. For example, 1–3 March is queried as 28 February–4
        /// March.
        /// </summary>
        public static DataSet GetSummaryReport(DateTime StartDate, DateTime EndDate)
        {
            //add and subtract days to make the search inclusive of the dates
            return CommonDL.GetSummaryReport(StartDate.AddDays(-1), EndDate.AddDays(1));
        }

        public static DataSet GetDetailReport(DateTime StartDate, DateTime EndDate)
        {
            //add and subtract days to make the search inclusive of the dates
            return CommonDL.GetDetailReport(StartDate.AddDays(-1), EndDate.AddDays(1));
        }

        public static DataSet GetEmailTemplateList()
        {
            return CommonDL.GetEmailTemplateList();
        }

        public static void UpdateEmailTemplate(int NotifID, string From, string Subject, string Message)
        {
            CommonDL.UpdateEmailTemplate(NotifID, From, Subject, Message);
        }
    }
}
