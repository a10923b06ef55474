using System;
using System.Security.Cryptography;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>RSA keys, as base64 text.</summary>
    public static class RSAHelper
    {
        /// <summary>Makes a key pair: the public key (SubjectPublicKeyInfo) and the private key (PKCS#8).</summary>
        public static void GetKeys(int keySize, out string publicKey, out string privateKey)
        {
            using (var rsa = RSA.Create(keySize))
            {
                publicKey = Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
                privateKey = Convert.ToBase64String(rsa.ExportPkcs8PrivateKey());
            }
        }
    }
}
