// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System;

namespace Intuit.Spc.Foundations.Exception
{
   /// <summary>Thrown by the SpcfParamValidator checks; it is a System.ArgumentException.</summary>
   public class SpcfIllegalArgumentException : ArgumentException
   {
      public SpcfIllegalArgumentException(string message) : base(message)
      {
      }
   }
}
