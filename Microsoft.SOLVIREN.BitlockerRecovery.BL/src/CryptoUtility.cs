using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace Microsoft.SOLVIREN.BitlockerRecovery.BL
{
    /// <summary>
    /// A class to handle various commong cryptographic activies. 
    /// </summary>
    public class CryptoUtility
    {
        /// <summary>
        /// Method receives a byte[] representation of data and SHA-256s it returning a Base64 encoded
        /// representation of the hash value. 
        /// </summary>
        /// <param name="dataToHash">A byte[] to be hashed.</param>
        /// <returns>A Base64 encoded hash value.</returns>
        public static string HashData(byte[] dataToHash)
        {
            byte[] hashedData;

            if (dataToHash == null)
                throw new ArgumentNullException("dataToHash");

            if (dataToHash.Length == 0)
                throw new ArgumentException("The byte() dataToHash must have a length greater then 0.", "dataToHash");

            SHA256 crypto = new SHA256Managed();

            // Clear runs even when hashing throws.
            try
            {
                hashedData = crypto.ComputeHash(dataToHash);
            }
            finally
            {
                // clear the sha with any keyed information it may have
                crypto.Clear();
            }

            return Convert.ToBase64String(hashedData);
        }

        /// <summary>
        /// Validates that a given HTTPClientCertificate can be validated and that the certificate's
        /// own hash matches the hash computed over its data.
        /// </summary>
        /// <param name="httpCertificate">The certificate you want to validate.</param>
        /// <returns>true if client certificate authenticates and validates.</returns>
        public static bool IsHttpCertificateValid(HttpClientCertificate httpCertificate)
        {
            bool isCertValidated = false;
            bool isCertKeyValid = false;

            isCertValidated = IsCertificateSelfValidated(httpCertificate);

            // return false. no certificate or cert is not valid.
            if (!isCertValidated)
                return false;

            isCertKeyValid = IsCertificateHashValid(httpCertificate);

            return isCertKeyValid;
        }

        /// <summary>
        /// Receives a HTTPClientCertificate and determines if its hash matches the hash computed over its data. 
        /// </summary>
        /// <param name="httpCertificate">The client certificate to be tested for validity.</param>
        /// <returns>true if the client certificate has been validated. False otherwise.</returns>
        private static bool IsCertificateHashValid(HttpClientCertificate httpCertificate)
        {
            byte[] certData = httpCertificate.Certificate;
            X509Certificate cert = new X509Certificate(certData);
            SHA1 shaHashFunc = new SHA1CryptoServiceProvider();

            // GetCertHash is the SHA-1 digest of the encoded certificate, so this confirms that
            // the parsed certificate matches the bytes received.
            byte[] computedHash = shaHashFunc.ComputeHash(certData);
            byte[] certHash = cert.GetCertHash();

            if (CompareByteArrays(certHash, computedHash))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Tests that the client certificate is valid. Ignores hash comparison checks. 
        /// </summary>
        /// <param name="httpCertificate">client certificate to be tested</param>
        /// <returns>true if cert is present and self validates.</returns>
        private static bool IsCertificateSelfValidated(HttpClientCertificate httpCertificate)
        {
            // The non-short-circuit '&' reads both properties, and the result is the same as with
            // '&&'.
            if (httpCertificate.IsPresent & httpCertificate.IsValid)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Receives a X509Certificate and obtains its public key and runs it through SHA-256
        /// then base64 encodes the results. 
        /// </summary>
        /// <param name="httpCertificate">A X509CERTIFICATE passed as a HttpClientCertificate</param>
        /// <returns>A Base64 encoded representation of the SHA-256 hashed public key.</returns>
        public static string GetPublicKeyHash(HttpClientCertificate httpCertificate)
        {
            byte[] certData = httpCertificate.Certificate;

            X509Certificate cert = new X509Certificate(certData);
            SHA256 diggest = new SHA256Managed();

            // Only the public key bytes are hashed, so reissued certificates that keep the same
            // key give the same value.
            byte[] computedCertHash = diggest.ComputeHash(cert.GetPublicKey());
            string base64Cert = Convert.ToBase64String(computedCertHash);

            return base64Cert;
        }

        /// <summary>
        /// Receives a X509Certificate and obtains its public key and runs it through SHA-256
        /// then base64 encodes the results. 
        /// </summary>
        /// <param name="certificate">A X509Certificate whose public key is run through SHA-256 then base64 encoded</param>
        /// <returns>String - base64 encoded SHA-256 digest of the public key</returns>
        public static string GetPublicKeyHash(X509Certificate certificate)
        {
            // get cert data in raw format
            byte[] certData = certificate.GetRawCertData();

            // create a new X509 so we can get a fresh unadultered manipulated copy of the original
            // raw certificate
            X509Certificate cert = new X509Certificate(certData);

            // create a new SHA-256 digest
            SHA256 diggest = new SHA256Managed();

            // run SHA-256 on the bytes of the public key of the cert
            byte[] computedCertHash = diggest.ComputeHash(cert.GetPublicKey());

            // encode the bytes to Base64
            string base64Cert = Convert.ToBase64String(computedCertHash);

            // return as a string
            return base64Cert;
        }

        /// <summary>
        /// Receives the public key hex string from the certificate and hashes it with SHA-256.
        /// </summary>
        /// <param name="publicKeyString">hex string of the key to be hashed</param>
        /// <returns>A base64 encoded hash.</returns>
        public static string GetPublicKeyHash(string publicKeyString)
        {
            SHA256 crypto = new SHA256Managed();

            // turn our hex string into bytes
            byte[] certKeyBytes = HexToBin(publicKeyString);

            // hash our cert bytes
            byte[] computedCertHash = crypto.ComputeHash(certKeyBytes);

            // base64 the bytes
            string base64Cert = Convert.ToBase64String(computedCertHash);

            return base64Cert;
        }

        /// <summary>
        /// Converts a byte[] to a hex string. 
        /// </summary>
        /// <param name="data">byte[] Of raw data that needs to be coverted</param>
        /// <returns>Hex string</returns>
        private static string BinToHex(byte[] data)
        {

            if (data != null)
            {
                StringBuilder holder = new StringBuilder();

                // we use a string builder because it is faster and uses less memory
                for (int i = 0; i < data.Length; i++)
                {
                    holder.Append(data[i].ToString("X2"));
                }

                return holder.ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Converts a Hex string into a byte[]
        /// </summary>
        /// <param name="hexString">A string representing a bytes hex data.</param>
        /// <returns>A byte[] that represents the Hex string</returns>
        public static byte[] HexToBin(string hexString)
        {
            // confirm not empty
            if (hexString == null)
                throw new System.ArgumentException("hexString cannot be null", "hexString");

            // confirm even length
            if ((hexString.Length % 2 != 0))
                throw new System.ArgumentException("Inappropriate length in hexString.", "hexString");

            // make sure there is no invalid characters
            if (Regex.IsMatch(hexString, "[^0-9A-F]+", RegexOptions.IgnoreCase))
                throw new System.ArgumentException("Non-hex values in hexString.", "hexString");

            // create the length of our array
            int length = Convert.ToInt32(hexString.Length / 2);

            // create a array to hold our final hex data
            byte[] outPut = new byte[length];

            // set index to 0
            int index = 0;

            // step two chars at a time
            for (int i = 0; i <= hexString.Length - 1; i += 2)
            {

                // grab the two chars
                string temp = hexString.Substring(i, 2);

                // convert the two chars into a int
                int val = Convert.ToInt32(temp, 16);

                // convert the int to a byte
                outPut[index] = Convert.ToByte(val);

                // increment the index
                index += 1;
            }

            return (outPut);
        }

        /// <summary>
        /// Method receives two byte[] objects and validates they are exactly alike in content.
        /// </summary>
        /// <param name="firstArray">The first byte[]</param>
        /// <param name="secondArray">The second byte[]</param>
        /// <returns>true if the arrays are exactly alike.</returns>
        private static Boolean CompareByteArrays(byte[] firstArray, byte[] secondArray)
        {
            // check the length of the arrays so we can compare them
            if (firstArray.Length != secondArray.Length)
                return false;

            // Returns at the first mismatching byte. Null arrays throw.
            int counter = 0;

            foreach (byte firstByte in firstArray)
            {
                if (firstByte != secondArray[counter])
                    return false;

                counter++;
            }

            return true;
        }
    }
}
