/*
 * Passes an error location and description unchanged to the data layer's error log insert.
 */
using Microsoft.SOLVIREN.BitlockerRecovery.DL;

namespace Microsoft.SOLVIREN.BitlockerRecovery.BL
{
    public class LogErrorsBL
    {
        public static void InsertErrorLog(string Location, string Description)
        {
            LogErrorsDL.InsertErrorLog(Location, Description);
        }
    }
}
