/*
 * Decrypts stored BitLocker recovery data with the Enterprise Library symmetric provider
 * configured under the name held in symmProvider, and returns the plaintext bytes read as ASCII
 * text.
 */
using System;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Security.Cryptography;

namespace Microsoft.SOLVIREN.BitlockerRecovery.BL
{
    public class Encryption
    {
        private const string symmProvider = "symprovider";

        public static string DecryptBitlocker(byte[] EncryptedValue)
        {
            try
            {
                string DecryptedString;
                System.Text.ASCIIEncoding ASCIIEncoding = new System.Text.ASCIIEncoding();
                byte[] PlainVal = Cryptographer.DecryptSymmetric(symmProvider, EncryptedValue);
                // ASCII decoding turns any byte above 127 into '?'.
                DecryptedString = ASCIIEncoding.GetString(PlainVal);
                return DecryptedString;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
