// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Intuit.Spc.Foundations.Exception;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;

namespace Intuit.Spc.Foundations.Portability
{
   /// <summary>Makes the collections, string builders and calendars.</summary>
   public class SpcfFactory
   {
      private static readonly SpcfFactory sInstance = new SpcfFactory();

      protected SpcfFactory()
      {
      }

      public static SpcfFactory Instance
      {
         get { return sInstance; }
      }

      public virtual SpcfArrayList<T> CreateArrayList<T>()
      {
         return SpcfArrayList<T>.CreateInstance();
      }

      public virtual SpcfHashMap<K, V> CreateHashMap<K, V>()
      {
         return SpcfHashMap<K, V>.CreateInstance();
      }

      public virtual SpcfSet<T> CreateHashSet<T>()
      {
         return new SpcfHashSet<T>();
      }

      /// <summary>A set in natural order (strings: ordinal order).</summary>
      public virtual SpcfTreeSet<T> CreateTreeSet<T>()
      {
         IComparer<T> comparer = typeof(T) == typeof(string)
            ? (IComparer<T>)(object)StringComparer.Ordinal
            : Comparer<T>.Default;
         return new SpcfTreeSet<T>(comparer);
      }

      public virtual SpcfStringBuilder CreateStringBuilder()
      {
         return SpcfStringBuilder.CreateInstance();
      }

      public virtual SpcfStringBuilder CreateStringBuilder(string text)
      {
         return SpcfStringBuilder.CreateInstance(text);
      }

      /// <summary>The calendar for now.</summary>
      public virtual SpcfCalendar CreateCalendar()
      {
         return SpcfCalendar.Now;
      }

      /// <summary>Midnight UTC of the given day; month is 1-12.</summary>
      public virtual SpcfCalendar CreateCalendar(int year, int month, int day)
      {
         return new SpcfCalendar(new DateTimeOffset(year, month, day, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds());
      }
   }

   public static class SpcfSystem
   {
      public static bool IsJavaPlatform()
      {
         return false;
      }

      /// <summary>The platform's directory separator.</summary>
      public static string FileSeparator
      {
         get { return System.IO.Path.DirectorySeparatorChar.ToString(); }
      }
   }

   /// <summary>Argument checks; each throws SpcfIllegalArgumentException naming the argument.</summary>
   public static class SpcfParamValidator
   {
      public static void CheckIsNotNull(object value, string name)
      {
         if (value == null)
         {
            throw new SpcfIllegalArgumentException("Argument is null: " + name);
         }
      }

      public static void CheckIsNotNullOrEmptyString(string value, string name)
      {
         if (string.IsNullOrEmpty(value))
         {
            throw new SpcfIllegalArgumentException("Argument is null or empty: " + name);
         }
      }

      public static void CheckIsTrue(bool condition, string name)
      {
         if (!condition)
         {
            throw new SpcfIllegalArgumentException("Argument check failed: " + name);
         }
      }

      public static void CheckIsPositive(long value, string name)
      {
         if (value <= 0)
         {
            throw new SpcfIllegalArgumentException("Argument is not positive (" + value + "): " + name);
         }
      }
   }

   /// <summary>A string builder over System.Text.StringBuilder.</summary>
   public class SpcfStringBuilder
   {
      private StringBuilder mBuilder;

      protected SpcfStringBuilder(string text)
      {
         mBuilder = new StringBuilder(text);
      }

      public static SpcfStringBuilder CreateInstance()
      {
         return new SpcfStringBuilder("");
      }

      public static SpcfStringBuilder CreateInstance(string text)
      {
         return new SpcfStringBuilder(text);
      }

      public virtual SpcfStringBuilder Append(string text)
      {
         mBuilder.Append(text);
         return this;
      }

      /// <summary>Appends the number as decimal text; ints convert to long.</summary>
      public virtual SpcfStringBuilder Append(long value)
      {
         mBuilder.Append(value.ToString(CultureInfo.InvariantCulture));
         return this;
      }

      public virtual int Length
      {
         get { return mBuilder.Length; }
      }

      /// <summary>The text as UTF-8 bytes.</summary>
      public virtual byte[] Bytes
      {
         get { return Encoding.UTF8.GetBytes(mBuilder.ToString()); }
      }

      public override string ToString()
      {
         return mBuilder.ToString();
      }
   }

   /// <summary>Thrown by the configuration getters for a missing or unparsable value.</summary>
   public class SpcfApplicationException : System.Exception
   {
      public SpcfApplicationException(string message) : base(message)
      {
      }
   }
}
