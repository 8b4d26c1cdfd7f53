/*
 * Identifies the three lock files the persistence layer can hold. Each is a shared instance
 * carrying a description and a type number from 0 to 2 that picks its file name. The constructor
 * is private, so the static fields are the only instances, and FileLockManager uses them as map
 * keys.
 */
#region Namespace Declarations

using System;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Threading;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

#endregion

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
	public class LockableFile
	{
		#region Constructors
	
		private LockableFile (string desc, int fileType)
		{
			mFileType = fileType;
			mDesc = desc;    
		}
	
		#endregion

		#region Object Overrides

		/// <summary>
		/// Gives the same lock file name as LockFileName; for example, MHL has type 1 and yields
		/// oipmhl.l0k, while any other type number throws InternalDataException.
		/// </summary>
		public override string ToString()
		{
			switch (mFileType) 
			{
				case 0: return mNameValueFile;
				case 1: return mMessageHistoryFile;
				case 2: return mDeliveryJobFile;
				default: throw new InternalDataException ("Unrecognized LockableFile number.");
			}
		}
		
		/// <summary>
		/// Two instances are equal when their lock file names match, while the hash comes from the
		/// description; the two agree because each of the three descriptions goes with its own file
		/// name.
		/// </summary>
		public override bool Equals (object o)
		{
			if (o is LockableFile)
			{
				LockableFile normal = (LockableFile) o;
				return normal.LockFileName.Equals (LockFileName);
			}
			return false;
		}
	
		public override int GetHashCode()
		{
			return mDesc.GetHashCode();
		}

		#endregion

		#region Properties

		public virtual string LockFileName
		{
			get
			{
				switch (mFileType) 
				{
					case 0: return mNameValueFile;
					case 1: return mMessageHistoryFile;
					case 2: return mDeliveryJobFile;
					default: throw new InternalDataException ("Unrecognized LockableFile number.");
				}
			}
		}
	
		#endregion

		#region Variables

		public static readonly LockableFile NAME_VALUE = new LockableFile ("NameValue", 0);
		public static readonly LockableFile MHL = new LockableFile ("MHL", 1);
		public static readonly LockableFile DELIVERY_JOB = new LockableFile ("DeliveryJob", 2);
		public const string mNameValueFile = "oipnvp.l0k";
		public const string mMessageHistoryFile = "oipmhl.l0k";
		public const string mDeliveryJobFile = "oipdj.l0k";
		protected int mFileType;
		protected string mDesc;
		private string mInstanceId = StringUtil.GenerateInternalId();
		private static SpcfLogger logger = SpcfLogManager.GetLogger (typeof (LockableFile));

		#endregion
	}
}
