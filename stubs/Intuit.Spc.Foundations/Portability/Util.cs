// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System;
using System.Globalization;

namespace Intuit.Spc.Foundations.Portability.Util
{
   /// <summary>A point in time, kept as milliseconds since 1970-01-01 UTC.</summary>
   [Serializable]
   public class SpcfCalendar
   {
      private long mMillis;

      internal SpcfCalendar(long millis)
      {
         mMillis = millis;
      }

      /// <summary>A new calendar for the current time.</summary>
      public static SpcfCalendar Now
      {
         get { return new SpcfCalendar(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()); }
      }

      /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
      public virtual long TimeInMilliseconds
      {
         get { return mMillis; }
      }

      /// <summary>Negative when this is earlier than other, 0 when equal, positive when later (or other is null).</summary>
      public virtual int CompareTo(SpcfCalendar other)
      {
         return other == null ? 1 : mMillis.CompareTo(other.mMillis);
      }

      /// <summary>For example "2006-01-29 00:00:00.000 UTC".</summary>
      public override string ToString()
      {
         return DateTimeOffset.FromUnixTimeMilliseconds(mMillis)
            .ToString("yyyy-MM-dd HH:mm:ss.fff 'UTC'", CultureInfo.InvariantCulture);
      }
   }
}
