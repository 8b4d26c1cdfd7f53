/*
 * Base for MD5 checksums over a byte array: the bytes come through the constructor or the
 * write-only Bytes property, which rejects null, and subclasses compute the digest as bytes or as
 * text.
 */
using System;
using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    public abstract class MD5Checksum
    {
        protected byte[] mBytes;

        public MD5Checksum()
        {
            mBytes = null;
        }

        public MD5Checksum(byte[] bytes)
        {
            Bytes=bytes;
        }

        public virtual byte[] Bytes
        {
            set
            {
		        SpcfParamValidator.CheckIsNotNull(value, "bytes");

		        mBytes = value;
            }
        }

        public abstract String _getChecksumAsString();


        public abstract byte[] _getChecksumAsByteArray();

    }

}
