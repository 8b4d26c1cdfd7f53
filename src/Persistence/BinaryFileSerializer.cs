/*
 * Base for file serializers: Initialize stores the file name and a direction flag, subclasses open
 * the file and implement WriteObject, ReadObject and Deinitialize, and IsOutput and IsInput report
 * the stored direction.
 */
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Core.Tls;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl;
using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    public abstract class BinaryFileSerializer
    {
        private String mFileName;
        private bool mOutput;

        public BinaryFileSerializer()
        {
            // empty
        }

        /// <summary>
        /// Subclasses override this to open the file after calling the base version.
        /// </summary>
        public virtual void Initialize(String fileName, bool output)
        {
            mFileName = fileName;
            mOutput = output;
        }

        protected virtual bool IsOutput()
        {
            return mOutput;
        }

        /// <summary>
        /// Always the opposite of IsOutput, so an instance either reads or writes, never both.
        /// </summary>
        protected virtual bool IsInput()
        {
            return !mOutput;
        }
        virtual protected string FileName
        {
            get
            {
                return mFileName;
            }
        }

        public abstract void Deinitialize();

        public abstract void WriteObject(object obj);

        public abstract object ReadObject();
    }

}
