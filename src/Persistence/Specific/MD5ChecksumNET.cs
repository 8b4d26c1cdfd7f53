/*
 * Computes the MD5 digest of the stored bytes, either as the raw 16-byte hash or as 32 lowercase
 * hex characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence.Specific
{
    public class MD5ChecksumNET : MD5Checksum
    {
        public MD5ChecksumNET()
            : base()
        {
            // empty
        }

        public MD5ChecksumNET(byte[] bytes)
            : base(bytes)
        {
            // empty
        }

        public override String _getChecksumAsString()
        {
            byte[] result = _getChecksumAsByteArray();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                // Each byte becomes two hex digits with any leading zero kept, so a byte of 10 is
                // written "0a".
                sb.Append(result[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public override byte[] _getChecksumAsByteArray()
        {
            MD5 md5 = MD5.Create();

            // Hashes a copy of the bytes; Bytes must be set first, since the parameterless
            // constructor leaves them null.
            byte[] convertedBytes = new byte[mBytes.Length];
            for (int i = 0; i < mBytes.Length; i++)
            {
                convertedBytes[i] = mBytes[i];
            }

            byte[] result = md5.ComputeHash(convertedBytes);

            return result;
        }

    }

}
