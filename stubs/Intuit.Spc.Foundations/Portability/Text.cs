// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System;
using System.Globalization;
using Intuit.Spc.Foundations.Portability.Util;

namespace Intuit.Spc.Foundations.Portability.Text
{
   /// <summary>
   /// Formats and parses calendars. Only the pattern "S" is known: milliseconds since
   /// 1970-01-01 UTC as decimal text.
   /// </summary>
   public static class SpcfDateFormat
   {
      private const string MILLIS_PATTERN = "S";

      public static string Format(SpcfCalendar calendar, string pattern)
      {
         CheckPattern(pattern);
         return calendar.TimeInMilliseconds.ToString(CultureInfo.InvariantCulture);
      }

      public static SpcfCalendar Parse(string text, string pattern)
      {
         CheckPattern(pattern);
         return new SpcfCalendar(long.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
      }

      private static void CheckPattern(string pattern)
      {
         if (pattern != MILLIS_PATTERN)
         {
            throw new ArgumentException("Unsupported date pattern: " + pattern, "pattern");
         }
      }
   }
}
