// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System.Globalization;
using System.Text.RegularExpressions;

namespace Intuit.Spc.Foundations.Primary
{
   /// <summary>An int parsed from decimal text with an optional sign (no white space).</summary>
   public class SpcfInteger
   {
      private const NumberStyles STYLE = NumberStyles.AllowLeadingSign;

      private int mValue;

      /// <summary>Parses text; bad text throws as ParseInt does.</summary>
      public SpcfInteger(string text)
      {
         mValue = ParseInt(text);
      }

      private SpcfInteger(int value)
      {
         mValue = value;
      }

      public virtual int IntValue()
      {
         return mValue;
      }

      /// <summary>The parsed value, or null when text is null or not an int.</summary>
      public static SpcfInteger ValueOf(string text)
      {
         int value;
         if (int.TryParse(text, STYLE, CultureInfo.InvariantCulture, out value))
         {
            return new SpcfInteger(value);
         }
         return null;
      }

      /// <summary>Bad text throws FormatException (null: ArgumentNullException; too large: OverflowException).</summary>
      public static int ParseInt(string text)
      {
         return int.Parse(text, STYLE, CultureInfo.InvariantCulture);
      }
   }

   public static class SpcfStringUtil
   {
      /// <summary>Splits text around the matches of the regular expression (Regex.Split).</summary>
      public static string[] Split(string text, string regex)
      {
         return Regex.Split(text, regex);
      }
   }
}
