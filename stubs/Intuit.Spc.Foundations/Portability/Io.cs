// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System;
using System.IO;

namespace Intuit.Spc.Foundations.Portability.Io
{
   public enum SpcfFileLockEnum
   {
      /// <summary>Nothing else, in this or another process, may open the file meanwhile.</summary>
      WRITE_LOCK
   }

   /// <summary>A file path, over System.IO.File.</summary>
   public class SpcfFile
   {
      private string mPath;

      protected SpcfFile(string path)
      {
         mPath = path;
      }

      public static SpcfFile CreateInstance(string path)
      {
         return new SpcfFile(path);
      }

      /// <summary>Same as CreateInstance: nothing is created on disk.</summary>
      public static SpcfFile CreateFile(string path)
      {
         return new SpcfFile(path);
      }

      /// <summary>
      /// Opens the file for reading and writing, creating it when missing. With WRITE_LOCK a
      /// second open, also from this process, throws SpcfFileLockException while this stream is
      /// open; other failures throw SpcfIOException.
      /// </summary>
      public static SpcfStream OpenForBinaryRandomAccess(string path, SpcfFileLockEnum lockType)
      {
         FileShare share = lockType == SpcfFileLockEnum.WRITE_LOCK ? FileShare.None : FileShare.ReadWrite;
         try
         {
            return new SpcfStream(new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, share));
         }
         catch (IOException e)
         {
            if (IsLockViolation(e))
            {
               throw new SpcfFileLockException("File is locked: " + path, e);
            }
            throw new SpcfIOException("Unable to open " + path, e);
         }
         catch (System.Exception e) when (e is UnauthorizedAccessException || e is ArgumentException
                                          || e is NotSupportedException)
         {
            throw new SpcfIOException("Unable to open " + path, e);
         }
      }

      /// <summary>
      /// Whether opening failed because someone holds the file: on Windows the sharing or lock
      /// violation (32, 33); elsewhere .NET reports the failed flock as errno EWOULDBLOCK (Linux 11,
      /// macOS 35).
      /// </summary>
      private static bool IsLockViolation(IOException e)
      {
         if (e.GetType() != typeof(IOException))
         {
            return false;
         }
         int code = e.HResult & 0xFFFF;
         if (OperatingSystem.IsWindows())
         {
            return code == 32 || code == 33;
         }
         return code == 11 || code == 35;
      }

      public virtual bool Exists()
      {
         return File.Exists(mPath);
      }

      /// <summary>True when the file exists and can be opened for reading.</summary>
      public virtual bool CanRead()
      {
         try
         {
            using (new FileStream(mPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
               return true;
            }
         }
         catch (System.Exception)
         {
            return false;
         }
      }

      /// <summary>True when the file exists and is not read-only.</summary>
      public virtual bool CanWrite()
      {
         return File.Exists(mPath) && (File.GetAttributes(mPath) & FileAttributes.ReadOnly) == 0;
      }

      /// <summary>Deletes the file; a missing file is no error.</summary>
      public virtual void Delete()
      {
         File.Delete(mPath);
      }

      /// <summary>Moves the file to newPath; this object keeps its old path.</summary>
      public virtual void Move(string newPath)
      {
         File.Move(mPath, newPath);
      }

      /// <summary>The whole path, as given.</summary>
      public virtual string Path
      {
         get { return mPath; }
      }

      /// <summary>The file name with its extension, e.g. "report.txt".</summary>
      public virtual string Name
      {
         get { return System.IO.Path.GetFileName(mPath); }
      }

      /// <summary>The extension with its dot, e.g. ".txt"; "" when there is none.</summary>
      public virtual string FileExtension
      {
         get { return System.IO.Path.GetExtension(mPath); }
      }
   }

   public static class SpcfDirectory
   {
      public static bool Exists(string path)
      {
         return Directory.Exists(path);
      }
   }

   /// <summary>An open file, over System.IO.Stream.</summary>
   public class SpcfStream
   {
      private Stream mStream;

      protected internal SpcfStream(Stream stream)
      {
         mStream = stream;
      }

      /// <summary>Writes one byte and flushes it to the file.</summary>
      public virtual void Write(byte value)
      {
         mStream.WriteByte(value);
         mStream.Flush();
      }

      public virtual void Close()
      {
         mStream.Dispose();
      }
   }

   /// <summary>An I/O failure; it is a System.IO.IOException.</summary>
   public class SpcfIOException : IOException
   {
      public SpcfIOException()
      {
      }

      public SpcfIOException(string message, System.Exception inner) : base(message, inner)
      {
      }

      public SpcfIOException(System.Exception inner) : base(inner.Message, inner)
      {
      }
   }

   /// <summary>The file is locked by another holder.</summary>
   public class SpcfFileLockException : SpcfIOException
   {
      public SpcfFileLockException(string message, System.Exception inner) : base(message, inner)
      {
      }
   }
}
