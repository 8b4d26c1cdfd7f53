using System.Collections.Generic;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Primary;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    public class FileNameComparator : ISpcfComparator<object>, IComparer<object>
    {
        public FileNameComparator()
        {
        }

        /// <summary>
        /// Only when both names start with "J" are the digits after the extensions' dots parsed as
        /// integers, and the order is by descending number: extension .5 sorts before .3. Any other
        /// pair compares as equal.
        /// </summary>
        public virtual int Compare(object arg0, object arg1)
        {
            // Both arguments must be non-null and be SpcfFile instances.
            SpcfParamValidator.CheckIsTrue(arg0 != null && arg1 != null, "args cannot be null");
            SpcfFile cf0 = (SpcfFile)arg0;
            SpcfFile cf1 = (SpcfFile)arg1;
            string s0 = cf0.FileExtension;
            string s1 = cf1.FileExtension;
            if (cf0.Name.StartsWith("J") && cf1.Name.StartsWith("J"))
            {
                SpcfInteger i0 = new SpcfInteger(s0.Substring(1));
                SpcfInteger i1 = new SpcfInteger(s1.Substring(1));
                if (i0.IntValue() < i1.IntValue())
                {
                    return 1;
                }

                if (i0.IntValue() > i1.IntValue())
                {
                    return -1;
                }
            }

            return 0;
        }
    }
}
