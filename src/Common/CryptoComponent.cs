using System;
using System.Security.Cryptography;

namespace NordeTo.Droid.Common
{
    /// <summary>Decrypts the clips as the API sends them: AES-256 in CBC mode, the 16-byte IV first.</summary>
    public static class CryptoComponent
    {
        private static readonly byte[] Key = Convert.FromBase64String("2ECqop1NUViIE5Mlhd5viDkquylXe4ZHUXxI/pgIbfo=");

        public static byte[] Decrypt(byte[] data)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            return aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
        }
    }
}
