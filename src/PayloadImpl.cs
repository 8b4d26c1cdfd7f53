/*
 * Holds a message payload as a byte array plus a map of string properties, with the content type
 * kept as one of those properties. Callers fill it through SetProperty, ContentType and
 * PayloadBytes, then AssertIsSubmittable checks property names, values and the combined size
 * before sending. Size is the property map's byte count plus the content length, tested against a
 * 1 MiB cap. BytesForChecksumCalc turns the same state into one byte array, properties first in
 * sorted key order, then the content.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;


namespace Intuit.Spc.Oip.Messaging.Client.Core
{
    public class PayloadImpl : IPayload
    {
        /// <summary>
        /// Builds a small sample payload with a text/xml content type, the bytes of a fixed string
        /// as content, and one property.
        /// </summary>
        public static PayloadImpl GenerateTestInstance()
        {
            PayloadImpl result = new PayloadImpl();
            result.ContentType = "text/xml";
            SpcfStringBuilder contentSb = SpcfFactory.Instance.CreateStringBuilder("test content string");
            result.PayloadBytes = contentSb.Bytes;
            result.SetProperty("testKey", "testValue");
            return result;
        }

        public virtual void _setProperties(SpcfMap<string, string> propertyMap)
        {
            // Replaces the map reference itself, so later changes made through either this object
            // or the caller's map are seen by both.
            mPropertyMap = propertyMap;
        }

        public const int MAX_PAYLOAD_SIZE_BYTES = 1048576;

        public static byte[] CombineByteArrays(byte[] arg1, byte[] arg2)
        {

            byte[] b1 = new byte[0];
            byte[] b2 = new byte[0];
            // Only both inputs null gives null; a single null side is treated as empty, so
            // CombineByteArrays(null, [7]) returns [7].
            if (null == arg1 && null == arg2) return null;
            if (null != arg1) b1 = arg1;
            if (null != arg2) b2 = arg2;
            byte[] cat = new byte[b1.Length + b2.Length];
            int i = 0;
            for (i = 0; i < b1.Length; i++)
            {
                cat[i] = b1[i];
            }

            // The first loop leaves i at b1.Length, so b2 is written right after b1; for [1,2] and
            // [3], cat becomes [1,2,3].
            for (int j = 0; j < b2.Length; j++)
            {
                cat[i++] = b2[j];
            }

            return cat;
        }

        public const string KEY_CONTENT_TYPE = "content-type";

        public virtual string ContentType
        {
            // Stored under the content-type key in the property map, so it is counted by
            // CalculateTotalSize and included in BytesForChecksumCalc like any other property.
            get { return GetProperty(KEY_CONTENT_TYPE); }
            set { SetProperty(KEY_CONTENT_TYPE, value); }
        }

        public virtual byte[] PayloadContent
        {
            get { return mByteArrayContent; }
        }

        public virtual SpcfMap<string, string> Properties
        {
            get { return mPropertyMap; }
        }

        public virtual SpcfCollection<string> PropertyKeysOrdered
        {
            get
            {
                // A tree set sorts the keys, giving a fixed order whatever the hash map's
                // iteration order is.
                SpcfTreeSet<string> treeSet = SpcfFactory.Instance.CreateTreeSet<string>();
                treeSet.AddAll(Properties.KeyList);
                return treeSet;
            }
        }

        public virtual byte[] PayloadBytes
        {
            set
            {
                // Null is stored as an empty array so the content field stays non-null and
                // CalculateTotalSize can read its Length.
                if (null == value)
                {
                    mByteArrayContent = new byte[0];
                    return;
                }

                mByteArrayContent = value;
            }
        }

        public virtual int MaxAllowableSize
        {
            get { return MAX_PAYLOAD_SIZE_BYTES; }
        }

        public virtual byte[] BytesForChecksumCalc
        {
            get
            {
                // cat all the elements of the message payload
                // (well, at least all the ones we have...)
                // iterate through then, appending each key & value to the end of this string
                string propertiesString = "";

                // Keys and values are joined with no separator, so properties a=1 and b=2 give the
                // string a1b2.
                foreach (string key in PropertyKeysOrdered)
                {
                    propertiesString = propertiesString + key + GetProperty(key);
                }

                SpcfStringBuilder contentSb = SpcfFactory.Instance.CreateStringBuilder(propertiesString);


                // The property string's bytes come first, then the content bytes; with empty
                // content the result is just the property bytes.
                return CombineByteArrays(contentSb.Bytes, mByteArrayContent);
            }
        }

        public PayloadImpl()
        {
        }

        protected byte[] mByteArrayContent = new byte[0];

        protected SpcfMap<string, string> mPropertyMap = SpcfHashMap<object, object>.CreateInstance<string, string>();

        public virtual string GetProperty(string name)
        {
            return mPropertyMap.GetItem(name);
        }

        public virtual void SetProperty(string key, string propValue)
        {
            // Setting null on a key that already has a value removes that key instead of storing
            // null.
            if (null == propValue && null != GetProperty(key))
            {
                mPropertyMap.Remove(key);
                return;
            }

            mPropertyMap.Add(key, propValue);
        }

        /// <summary>
        /// Determine whether the payload content size, in bytes, exceeds the maximum
        /// allowable OIP payload size. Note that this also includes all property values.
        /// </summary>
        /// <returns>true if the payload exceeds the maximum allowable payload size, false if not.</returns>
        public virtual bool ExceedsMaxAllowableSize()
        {
            // The comparison is strict, so a total of exactly 1048576 bytes does not exceed the
            // cap.
            int size = CalculateTotalSize();
            return size > MAX_PAYLOAD_SIZE_BYTES;
        }

        public virtual void AssertIsSubmittable()
        {
            string propValue;
            String errorString;

            // Each key must be an OIP Name and each value an OIP Description; the first failing
            // pair throws, and the size check runs only after all pairs pass.
            foreach (string key in mPropertyMap.KeyList)
            {
                propValue = GetProperty(key);
                // First check it is a string by OIP standards
                if (!StringUtil.IsNameType(key))
                {
                    errorString = "Payload property key " + key + " is not of type OIP Name.";
                    throw new InvalidParameterException(errorString, "IPayload.Property." + key);
                }


                //Next check it is a DESCRIPTION type by OIP standards
                if (!StringUtil.IsDescriptionType(propValue))
                {
                    errorString = "Payload propValue for key " + key + " is no of type OIP Description.";
                    throw new InvalidParameterException(errorString, "IPayload.Property." + key);
                }
            }

            // less than or equal is correct
            if (ExceedsMaxAllowableSize())
            {
                errorString = "Maximum Payload size for all properties, ContentType, and ";
                errorString += "payload content has been exceeded. Current/max size is ";
                errorString += CalculateTotalSize() + "/" + MAX_PAYLOAD_SIZE_BYTES + ".";
                throw new InvalidParameterException(errorString, "IPayload.MaxSize");
            }
        }

        public virtual int CalculateTotalSize()
        {
            int size = 0;
            // The property map, content type included, is counted by StringUtil.CountMapBytes and
            // then added to the raw content length.
            size += StringUtil.CountMapBytes(mPropertyMap);

            size += mByteArrayContent.Length;
            return size;
        }
    }
}
