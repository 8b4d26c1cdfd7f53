/*
 * Implements the file serializer with BinaryFormatter over a FileStream. Initialize opens the file
 * for writing (created or truncated) or for reading, as the direction flag says, and sets up a
 * formatter whose binder refuses types from assemblies outside an allowed list. WriteObject and
 * ReadObject then work only in the matching direction, and Deinitialize closes the stream.
 * Initialize must run before the other calls, since the streams and formatter start out null.
 */
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence.Specific
{
    public class BinaryFileSerializerNET : BinaryFileSerializer
    {
        private Stream mInputStream;
        private Stream mOutputStream;
        private IFormatter mFormatter;

        public BinaryFileSerializerNET()
            : base()
        {
            mInputStream = null;
            mOutputStream = null;
            mFormatter = null;
        }

        public override void WriteObject(object obj)
        {
            // make sure we are writing
            if (IsOutput())
            {
                mFormatter.Serialize(mOutputStream, obj);
            }
            else
            {
                // Calling WriteObject on an instance opened for reading throws SpcfIOException.
                throw new SpcfIOException();
            }
        }

        public override object ReadObject()
        {
            if (!IsOutput())
            {
	            // Each call reads the next object in the order the objects were written.
	            return mFormatter.Deserialize(mInputStream);
            }

	        throw new SpcfIOException();
        }

        public override void Initialize(string fileName, bool output)
        {
            base.Initialize(fileName, output);

            try
            {
                // open file
                // apply filter stream
                if (IsOutput())
                {
                    // FileShare.Read lets others read the file while it is being written; the
                    // reading side uses FileShare.ReadWrite so it can open a file that a writer
                    // still holds.
                    mOutputStream = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                    mInputStream = null;
                }
                else
                {
                    mOutputStream = null;
                    mInputStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }

                mFormatter = new BinaryFormatter();
                mFormatter.Binder = new PersistedTypeBinder();
            }
            catch (IOException exp)
            {
                // Only IOException is wrapped as SpcfIOException; other exceptions from
                // FileStream, such as UnauthorizedAccessException, pass through unchanged.
                throw new SpcfIOException(exp.Message, exp);
            }

        }

        public override void Deinitialize()
        {
            // clean up open stuff
            try
            {
                if (IsOutput())
                {
                    // Closes only the stream for the direction chosen in Initialize.
                    mOutputStream.Close();
                    mOutputStream = null;
                }
                else
                {
                    mInputStream.Close();
                    mInputStream = null;
                }

                mFormatter = null;
            }
            catch (IOException exp)
            {
                throw new SpcfIOException(exp);
            }
        }

        ///<summary>
        /// Only lets types from the framework and the application's own assemblies be read back.
        ///</summary>
        private sealed class PersistedTypeBinder : SerializationBinder
        {
            /// <summary>
            /// Throws SerializationException for any type whose assembly's simple name is not
            /// allowed; for allowed ones it returns null, which leaves the formatter to resolve the
            /// type in its usual way.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                string simpleName = new AssemblyName(assemblyName).Name;
                if (!IsAllowedAssembly(simpleName))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return null;
            }

            private static bool IsAllowedAssembly(string simpleName)
            {
                // Allows mscorlib, System, any System.* assembly and the application's own
                // assembly name prefix, compared ordinally and case-sensitively.
                return simpleName == "mscorlib"
                    || simpleName == "System"
                    || simpleName.StartsWith("System.", StringComparison.Ordinal)
                    || simpleName.StartsWith("Intuit.Spc.", StringComparison.Ordinal);
            }
        }
    }

}
