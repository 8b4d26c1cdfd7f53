/*
 * Supplies the .NET implementation: ids are new GUIDs in "N" format, 32 hex digits with no
 * hyphens, and random integers come from one shared Random, from 0 up to maxValue minus 1.
 */
using Intuit.Spc.Foundations.Primary.Logging;
using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Util
{

    public class GuidSpecific : Guid
    {
        private static Random sRandom = new Random();

        public GuidSpecific()
        {
            // empty
        }

        public override String CreateNewGuid()
        {
            return System.Guid.NewGuid().ToString("N");
        }

        public override int GetRandomInt(int maxValue)
        {
            return sRandom.Next(maxValue);
        }
    }
}
