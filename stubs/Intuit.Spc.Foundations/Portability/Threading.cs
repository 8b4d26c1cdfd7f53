// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
namespace Intuit.Spc.Foundations.Portability.Threading
{
   /// <summary>A thread, over System.Threading.Thread.</summary>
   public class SpcfThread
   {
      private System.Threading.Thread mThread;

      protected SpcfThread(System.Threading.Thread thread)
      {
         mThread = thread;
      }

      public static SpcfThread CurrentThread
      {
         get { return new SpcfThread(System.Threading.Thread.CurrentThread); }
      }

      public static void Sleep(int millis)
      {
         System.Threading.Thread.Sleep(millis);
      }

      /// <summary>The thread's name; null when it has none.</summary>
      public virtual string Name
      {
         get { return mThread.Name; }
      }

      /// <summary>The managed thread id.</summary>
      public virtual int Id
      {
         get { return mThread.ManagedThreadId; }
      }
   }
}
