/*
 * Checks the hashing, hex and decryption helpers on fixed inputs. None of these tests touch the
 * database or the mailbox, so the class is outside the database collection. The certificate test
 * makes a fresh certificate with the openssl program. The decryption test encrypts with the
 * configured key and lays out the bytes the same way the Cryptographer stub reads them.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Microsoft.SOLVIREN.BitlockerRecovery.BL;
using Xunit;

namespace BitLockerRecovery.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void HashDataGivesBase64Sha256AndRefusesNullOrEmpty()
        {
            // This is the SHA-256 digest of "abc" in Base64.
            Assert.Equal("ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", CryptoUtility.HashData(Encoding.ASCII.GetBytes("abc")));
            Assert.Throws<ArgumentNullException>(() => CryptoUtility.HashData(null));
            // xUnit's Assert.Throws checks the exact exception type, so null must give
            // ArgumentNullException here and an empty array plain ArgumentException.
            Assert.Throws<ArgumentException>(() => CryptoUtility.HashData(new byte[0]));
        }

        [Fact]
        public void HexToBinRoundTripsAndRefusesNullOddLengthAndNonHex()
        {
            byte[] bytes = { 0x00, 0x7f, 0xab, 0xff };
            // Lowercase hex without dashes, here "007fabff", must give back the four bytes.
            Assert.Equal(bytes, CryptoUtility.HexToBin(BitConverter.ToString(bytes).Replace("-", "").ToLower()));
            // Null must throw plain ArgumentException rather than a subclass, "abc" has an odd
            // length and "0g" holds a non-hex digit.
            foreach (string bad in new[] { null, "abc", "0g" })
                Assert.Throws<ArgumentException>(() => CryptoUtility.HexToBin(bad));
        }

        [Fact]
        public void PublicKeyHashOfCertificateEqualsHashOfItsPublicKeyHex()
        {
            // Mono has no CertificateRequest: openssl makes the certificate.
            ProcessStartInfo start = new ProcessStartInfo("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout /dev/null -subj /CN=test -outform DER");
            // The private key goes to /dev/null and the DER certificate to standard output, which
            // is read here.
            start.RedirectStandardOutput = true;
            start.UseShellExecute = false;
            MemoryStream der = new MemoryStream();
            using (Process openssl = Process.Start(start))
                openssl.StandardOutput.BaseStream.CopyTo(der);
            X509Certificate cert = new X509Certificate(der.ToArray());
            string hex = BitConverter.ToString(cert.GetPublicKey()).Replace("-", "");
            // Both overloads must agree when the hex is the certificate's public key bytes in
            // uppercase without dashes.
            Assert.Equal(CryptoUtility.GetPublicKeyHash(hex), CryptoUtility.GetPublicKeyHash(cert));
        }

        [Fact]
        public void GenerateTPMXMLParsesWithDeclarationFirstAndHoldsTheHash()
        {
            string xml = CommonBL.GenerateTPMXML("q1w2e3r4t5y6u7i8o9p0=", "MACHINE1", "localhost\\owner1");
            // XmlDocument.LoadXml refuses an XML declaration that is not at the very start, so the
            // string must begin with it.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", xml);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            Assert.Equal("q1w2e3r4t5y6u7i8o9p0=", doc.SelectSingleNode("/tpmOwnerData/ownerAuth").InnerText);
        }

        [Fact]
        public void DecryptBitlockerReturnsWhatTheConfiguredKeyEncrypted()
        {
            string password = "123456-234567-345678-456789-567890-678901-789012-890123";
            using (Aes aes = Aes.Create())
            {
                // Uses the same symprovider appSetting that the Cryptographer stub reads. The
                // stored bytes are the IV followed by the ciphertext, as DecryptSymmetric expects.
                aes.Key = Convert.FromBase64String(ConfigurationManager.AppSettings["symprovider"]);
                byte[] plain = Encoding.ASCII.GetBytes(password);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] stored = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(stored, 0);
                cipher.CopyTo(stored, aes.IV.Length);
                Assert.Equal(password, Encryption.DecryptBitlocker(stored));
            }
        }
    }
}
