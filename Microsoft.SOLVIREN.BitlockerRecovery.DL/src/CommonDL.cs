/*
 * Static methods that read and write the "BitDBSQL" database through Enterprise Library
 * stored-procedure calls. They cover recovery-record lookups, role security groups, FAQ entries,
 * configuration values, activity reports and email templates. Each method creates its own Database
 * and DbCommand, adds typed parameters and either reads rows, fills a DataSet or runs a non-query.
 * The class holds no fields, so calls share no state and need no particular order.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;

using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.SOLVIREN.BitlockerRecovery.CDE;


namespace Microsoft.SOLVIREN.BitlockerRecovery.DL
{
    public class CommonDL
    {
        #region Search
        /// <summary>
        /// Gets Identity by GUID
        /// </summary>
        public static IdentityCDE SearchGUID(string GUID, string Requestor, string RequestedFor, int RoleID)
        {
            // The result object is created before the query runs, so when no row matches, the
            // caller gets an IdentityCDE with default property values rather than null.
            IdentityCDE oIdentityCDE = new IdentityCDE();
            // DatabaseFactory resolves the connection named "BitDBSQL" from configuration on every
            // call, and every method in this class uses that same name.
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            String strCommand = "usp_GetBitLockerRecoveryInfoByIDAlias";
            DbCommand dbCommand = db.GetStoredProcCommand(strCommand);
            // The GUID travels as a string, and the four parameter names must match the
            // procedure's declared parameters exactly.
            db.AddInParameter(dbCommand, "@RecoverypasswordID", DbType.String, GUID);
            db.AddInParameter(dbCommand, "@RetrieverAlias", DbType.String, Requestor);
            db.AddInParameter(dbCommand, "@RequestedFor", DbType.String, RequestedFor);
            db.AddInParameter(dbCommand, "@RetrieverRoleID", DbType.Int32, RoleID);
            
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                // Each row overwrites the same object, so if the procedure returns several rows,
                // the caller sees only the last one.
                while (reader.Read())
                {
                    oIdentityCDE.MachineName = reader["MachineName"].ToString();
                    oIdentityCDE.RecoveryGUID = reader["RecoveryGUID"].ToString();
                    // These direct casts throw InvalidCastException if the column holds DBNull,
                    // because only TPMHash is checked for null below.
                    oIdentityCDE.RecoveryPassword = (byte[])reader["RecoveryPassword"];
                    oIdentityCDE.KeyPackage = (byte[])reader["KeyPackage"];
                    
                    // When TPMHash is DBNull, TPMFound is set to false and TPMHash is left
                    // untouched, so after several rows it can still hold an earlier row's hash.
                    if (!reader["TPMHash"].Equals(System.DBNull.Value))
                    {
                        oIdentityCDE.TPMHash = (byte[])reader["TPMHash"];
                        oIdentityCDE.TPMFound = true;
                    }
                    else
                        oIdentityCDE.TPMFound = false;

                    // The database column "Owner" fills MachineOwner, and a DBNull becomes an
                    // empty string through ToString.
                    oIdentityCDE.MachineOwner = reader["Owner"].ToString();

                }
            }
            return oIdentityCDE;
        }

        /// <summary>
        /// Returns a DataSet with one table named "SearchResults" that holds every row the admin
        /// search procedure yields for the caller's alias, role and target.
        /// </summary>
        public static DataSet Search(string SearchValue, string Requestor, string RequestedFor, int RoleID)
        {
            

            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            String strCommand = "usp_GetBitLockerRecoveryInfoAdmin";
            DbCommand dbCommand = db.GetStoredProcCommand(strCommand);
            db.AddInParameter(dbCommand, "@SearchParameter", DbType.String, SearchValue);
            db.AddInParameter(dbCommand, "@RetrieverAlias", DbType.String, Requestor);
            db.AddInParameter(dbCommand, "@RequestedFor", DbType.String, RequestedFor);
            db.AddInParameter(dbCommand, "@RetrieverRoleID", DbType.Int32, RoleID);

            // The columns are declared before loading so that the listed names carry fixed types;
            // Load then fills them by column name, and a declared column the procedure doesn't
            // return stays DBNull.
            DataTable dtSearchResults = new DataTable("SearchResults");

            dtSearchResults.Columns.Add("ID", typeof(int));
            dtSearchResults.Columns.Add("MachineName", typeof(String));
            dtSearchResults.Columns.Add("Owner", typeof(String));
            dtSearchResults.Columns.Add("RecoveryGUID", typeof(String));
            dtSearchResults.Columns.Add("RecoveryPassword", typeof(Byte[]));
            dtSearchResults.Columns.Add("KeyPackage", typeof(Byte[]));
            dtSearchResults.Columns.Add("TPMHash", typeof(Byte[]));
            dtSearchResults.Columns.Add("VolumeGUID", typeof(String));
            dtSearchResults.Columns.Add("TimeStamp", typeof(String));
            dtSearchResults.Columns.Add("RecoveryPasswordString", typeof(String));
            
            // Load consumes the reader to its end, so the table holds every returned row.
            dtSearchResults.Load(db.ExecuteReader(dbCommand));

            DataSet ds = new DataSet();
            // Callers reach the rows through Tables[0] or Tables["SearchResults"].
            ds.Tables.Add(dtSearchResults); 
                        
            return ds;
        }

        /// <summary>
        /// Returns the SGName for the role, or null if no row matches; with several rows, the last
        /// one wins.
        /// </summary>
        public static string GetAppRoleGroup(Int32 RoleID)
        {
            string sResult = null;
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            String strCommand = "[usp_GetSecurityGroupByID]";
            DbCommand dbCommand = db.GetStoredProcCommand(strCommand);
            db.AddInParameter(dbCommand, "@RoleID", DbType.Int32, RoleID);

            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    sResult = reader["SGName"].ToString();
                }
            }

            return sResult;
        }
        
        #endregion

        #region "FAQ"

        /// <summary>
        /// Returns every result set of usp_GetFAQ as a separate DataTable, in the order the
        /// procedure emits them.
        /// </summary>
        public static DataSet GetFAQQuestions()
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;
            DataSet dsFAQ;

            sCommand = "usp_GetFAQ";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            dsFAQ = db.ExecuteDataSet(dbComm);

            return dsFAQ;
        }

        /// <summary>
        /// The affected-row count is discarded, so deleting an FAQID that doesn't exist completes
        /// without any signal.
        /// </summary>
        public static void DeleteFAQ(int FAQID)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;

            sCommand = "usp_DeleteFAQ";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            db.AddInParameter(dbComm, "@FAQID", DbType.Int32, FAQID);

            db.ExecuteNonQuery(dbComm);
        }

        /// <summary>
        /// Overwrites both the sort order and the text of the entry identified by FAQID, so callers
        /// must pass the current value of any field they don't mean to change.
        /// </summary>
        public static void UpdateFAQ(int FAQID, int SortOrder, String FAQText)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;

            sCommand = "usp_UpdateFAQ";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            db.AddInParameter(dbComm, "@FAQID", DbType.Int32, FAQID);
            db.AddInParameter(dbComm, "@SortOrder", DbType.Int32, SortOrder);
            db.AddInParameter(dbComm, "@FAQText", DbType.String, FAQText);

            db.ExecuteNonQuery(dbComm);
        }

        /// <summary>
        /// No ID is passed or returned, so a caller needs GetFAQQuestions to find the new entry.
        /// </summary>
        public static void InsertFAQ(int SortOrder, String FAQText)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;

            sCommand = "usp_InsertFAQ";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);            
            db.AddInParameter(dbComm, "@SortOrder", DbType.Int32, SortOrder);
            db.AddInParameter(dbComm, "@FAQText", DbType.String, FAQText);

            db.ExecuteNonQuery(dbComm);
        }
        #endregion

        #region "Configurations"
        /// <summary>
        /// Returns null when no row matches ConfigName, but a stored NULL value comes back as ""
        /// because DBNull.ToString() is empty; with several rows, the last one wins.
        /// </summary>
        public static string GetConfigValue(string ConfigName)
        {
            string sResult = null;
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            String strCommand = "usp_GetConfigData";
            DbCommand dbCommand = db.GetStoredProcCommand(strCommand);
            db.AddInParameter(dbCommand, "@ConfigName", DbType.String, ConfigName);
           
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    sResult = reader["Value"].ToString();
                }
            }
            
            return sResult;
        }

        /// <summary>
        /// Any result of the update, such as a missing ConfigName, is not reported back to the
        /// caller.
        /// </summary>
        public static void UpdateConfigValue(string ConfigName, string ConfigValue)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;

            sCommand = "usp_UpdateConfigData";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            db.AddInParameter(dbComm, "@ConfigName", DbType.String, ConfigName);
            db.AddInParameter(dbComm, "@ConfigValue", DbType.String, ConfigValue);
            db.ExecuteNonQuery(dbComm);
        }
        #endregion

        #region "Activity Report"
        /// <summary>
        /// Both bounds go to the procedure as DateTime, and the procedure decides whether EndDate
        /// is inclusive.
        /// </summary>
        public static DataSet GetSummaryReport(DateTime StartDate, DateTime EndDate)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;
            DataSet dsReport;

            sCommand = "usp_GetActivitySummaryReport";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            db.AddInParameter(dbComm, "@StartDate", DbType.DateTime, StartDate);
            db.AddInParameter(dbComm, "@EndDate", DbType.DateTime, EndDate);
            dsReport = db.ExecuteDataSet(dbComm);
            return dsReport;
        }

        /// <summary>
        /// Takes the same date bounds as GetSummaryReport but calls the details procedure,
        /// returning whatever tables it produces.
        /// </summary>
        public static DataSet GetDetailReport(DateTime StartDate, DateTime EndDate)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;
            DataSet dsReport;

            sCommand = "usp_GetActivityDetailsReport";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            db.AddInParameter(dbComm, "@StartDate", DbType.DateTime, StartDate);
            db.AddInParameter(dbComm, "@EndDate", DbType.DateTime, EndDate);
            dsReport = db.ExecuteDataSet(dbComm);
            return dsReport;
        }
        #endregion

        #region "Email"

        /// <summary>
        /// An unknown notification type yields an EmailFormatCDE with default properties, and any
        /// DBNull column becomes an empty string.
        /// </summary>
        public static EmailFormatCDE GetEmailFormat(String Type)
        {
            EmailFormatCDE oEmailFormatCDE = new EmailFormatCDE();
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            String strCommand = "usp_GetEmailInformation";
            DbCommand dbCommand = db.GetStoredProcCommand(strCommand);
            db.AddInParameter(dbCommand, "@NotificationType", DbType.String, Type);

            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    oEmailFormatCDE.FromAlias = reader["FromAlias"].ToString();
                    oEmailFormatCDE.Purpose = reader["Purpose"].ToString();
                    oEmailFormatCDE.Message = reader["Message"].ToString();                    
                }
            }

            return oEmailFormatCDE;
        }

        /// <summary>
        /// The local dsFAQ holds the email template list here, one DataTable per result set of
        /// usp_GetEmailTemplateList.
        /// </summary>
        public static DataSet GetEmailTemplateList()
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;
            DataSet dsFAQ;

            sCommand = "usp_GetEmailTemplateList";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            dsFAQ = db.ExecuteDataSet(dbComm);

            return dsFAQ;
        }

        /// <summary>
        /// NotifID selects the template, and From, Subject and Message replace its stored values
        /// with the given strings.
        /// </summary>
        public static void UpdateEmailTemplate(int NotifID, String From, String Subject, String Message)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            string sCommand;

            sCommand = "usp_UpdateEmailTemplate";
            DbCommand dbComm = db.GetStoredProcCommand(sCommand);
            db.AddInParameter(dbComm, "@NotifID", DbType.Int32, NotifID);
            db.AddInParameter(dbComm, "@From", DbType.String, From);
            db.AddInParameter(dbComm, "@Subject", DbType.String, Subject);
            db.AddInParameter(dbComm, "@Message", DbType.String, Message);

            db.ExecuteNonQuery(dbComm);
        }

        #endregion
    }

}
