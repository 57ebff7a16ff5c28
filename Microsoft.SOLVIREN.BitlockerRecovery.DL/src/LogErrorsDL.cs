using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;

namespace Microsoft.SOLVIREN.BitlockerRecovery.DL
{
    /// <summary>
    /// Data Access Layer for Error Logging 
    /// </summary>
    public class LogErrorsDL
    {
        /// <summary>
        /// Call to sp to insert log
        /// </summary>
        /// <param name="Location">Location of error</param>
        /// <param name="Description">Description of error</param>
        public static void InsertErrorLog(string Location, string Description)
        {
            Database db = DatabaseFactory.CreateDatabase("BitDBSQL");
            String strCommand = "usp_UpdateLogs";
            DbCommand dbCommand = db.GetStoredProcCommand(strCommand);

            // Location is stored in the EventType parameter, so the log's event-type column holds
            // the error location. This method throws on database failure, so callers logging from
            // a catch block must handle that second failure themselves.
            db.AddInParameter(dbCommand, "@EventType", DbType.String, Location);
            db.AddInParameter(dbCommand, "@Description", DbType.String, Description);
            db.ExecuteNonQuery(dbCommand);
        }
    }
}
