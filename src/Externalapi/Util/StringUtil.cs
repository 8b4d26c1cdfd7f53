using System.Text;
using Intuit.Spc.Foundations.Portability.Collections;

namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Util
{
   /// <summary>
   /// The string rules every validator of the client rests on.
   /// </summary>
   public class StringUtil
   {
      private const int MAX_NAME_LENGTH = 64;
      private const int MAX_DESCRIPTION_LENGTH = 256;

      /// <summary>Null, or only white space.</summary>
      public static bool IsEmptyString(string s)
      {
         return s == null || s.Trim().Length == 0;
      }

      /// <summary>1 to 64 characters, each a letter, a digit, '_', '-' or '.'.</summary>
      public static bool IsNameType(string s)
      {
         if (s == null || s.Length == 0 || s.Length > MAX_NAME_LENGTH)
         {
            return false;
         }
         foreach (char c in s)
         {
            if (!char.IsLetterOrDigit(c) && c != '_' && c != '-' && c != '.')
            {
               return false;
            }
         }
         return true;
      }

      /// <summary>Not null, at most 256 characters, no control characters.</summary>
      public static bool IsDescriptionType(string s)
      {
         if (s == null || s.Length > MAX_DESCRIPTION_LENGTH)
         {
            return false;
         }
         foreach (char c in s)
         {
            if (char.IsControl(c))
            {
               return false;
            }
         }
         return true;
      }

      /// <summary>A message id follows the name rules.</summary>
      public static bool IsMessageId(string s)
      {
         return IsNameType(s);
      }

      /// <summary>A new unique id without '-'.</summary>
      public static string GenerateInternalId()
      {
         return System.Guid.NewGuid().ToString("N");
      }

      /// <summary>The UTF-8 bytes of every key and value; a null value counts 0.</summary>
      public static int CountMapBytes(SpcfMap<string, string> map)
      {
         int count = 0;
         foreach (string key in map.KeyList)
         {
            count += Encoding.UTF8.GetByteCount(key);
            string value = map.GetItem(key);
            if (value != null)
            {
               count += Encoding.UTF8.GetByteCount(value);
            }
         }
         return count;
      }
   }
}
