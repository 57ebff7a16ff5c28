// Stand-in for Microsoft.Practices.EnterpriseLibrary.Security.Cryptography, which no registry serves: only
// DecryptSymmetric. The provider is AES-CBC; its key (Base64) is the appSetting named as the provider, and the IV
// stands in front of the ciphertext.
using System;
using System.Configuration;
using System.Security.Cryptography;

namespace Microsoft.Practices.EnterpriseLibrary.Security.Cryptography
{
    public static class Cryptographer
    {
        public static byte[] DecryptSymmetric(string symmetricInstance, byte[] ciphertext)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(ConfigurationManager.AppSettings[symmetricInstance]);
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(ciphertext, 0, iv, 0, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(ciphertext, iv.Length, ciphertext.Length - iv.Length);
            }
        }
    }
}
