/*
 * Saves and loads one Persistable object at a fixed file path through a platform-specific binary
 * serializer chosen at run time. Each Store or Load creates a new serializer, initializes it with
 * the path, runs the object's PreSerialize before writing or PostSerialize after reading, and
 * deinitializes it in a finally block so the serializer is released even when writing or reading
 * throws.
 */
using System;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    public class PersistenceSerializer
    {
        private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof (PersistenceSerializer));

        private const String JAVA_CLASS_NAME =
            "com.intuit.spc.oip.messaging.client.core.persistence.specific.BinaryFileSerializerJAVA";

        private const String DOTNET_CLASS_NAME =
            "Intuit.Spc.Oip.Messaging.Client.Core.Persistence.Specific.BinaryFileSerializerNET";
        private String mFilePath;

        internal PersistenceSerializer(String path)
        {
            mFilePath = path;
        }

        public virtual void Store(Persistable obj)
        {
            BinaryFileSerializer internalSerializer = Serializer;
            // The flag is true here and false in Load, which passes the same path.
            internalSerializer.Initialize(mFilePath, true);
            try
            {
                obj.PreSerialize();
                internalSerializer.WriteObject(obj);
            }
            finally
            {
                internalSerializer.Deinitialize();
            }
        }

        public virtual Persistable Load()
        {
            // have a look at the file first
            SpcfFile checkFile = SpcfFile.CreateFile(mFilePath);
            // An unreadable file only logs a warning; Load still tries to read and leaves any
            // failure to the serializer.
            if (!checkFile.CanRead())
            {
                logger.Warn("Unable to read file " + mFilePath + " - deserialization will likely fail.");
            }

            BinaryFileSerializer internalSerializer = Serializer;
            internalSerializer.Initialize(mFilePath, false);
            try
            {
                Persistable obj = (Persistable) internalSerializer.ReadObject();
                // A null result is returned as is, without PostSerialize.
                if (null != obj)
                {
                    obj.PostSerialize();
                }
                return obj;
            }
            finally
            {
                internalSerializer.Deinitialize();
            }
        }

        private BinaryFileSerializer Serializer
        {
            get
            {
                String assemblyName = "";
                String className = JAVA_CLASS_NAME;
                // On the Java platform the assembly name stays empty and the Java class name is
                // used; otherwise the .NET class is looked up by this assembly's full name.
                if (!SpcfSystem.IsJavaPlatform())
                {
                    assemblyName = SpcfClass.CreateAssemblyFullName("Intuit.Spc.Oip.Messaging.Client.Core",
                                                                    typeof (PersistenceSerializer));
                    className = DOTNET_CLASS_NAME;
                }
                return (BinaryFileSerializer) SpcfClass.CreateInstanceFromName(assemblyName, className);
            }
        }
    }
}
