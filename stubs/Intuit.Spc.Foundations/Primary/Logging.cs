// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to log4net.
using System;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Intuit.Spc.Foundations.Primary.Logging
{
   /// <summary>
   /// Gives loggers, all in log4net's repository for this assembly. Until ConfigureLogger is
   /// called for a logger (or log4net is configured otherwise) it writes nothing.
   /// </summary>
   public static class SpcfLogManager
   {
      private static readonly Assembly sRepositoryAssembly = typeof(SpcfLogManager).Assembly;

      public static SpcfLogger GetLogger(Type type)
      {
         return GetLogger(type.FullName);
      }

      public static SpcfLogger GetLogger(string name)
      {
         return new SpcfLogger(LogManager.GetLogger(sRepositoryAssembly, name).Logger);
      }

      /// <summary>
      /// From now on the named logger appends each message at or above level to filePath, one
      /// line each; additive says whether messages also go on to the parent loggers. A later call
      /// for the same logger replaces this setup.
      /// </summary>
      public static void ConfigureLogger(string loggerName, string filePath, SpcfLevel level, bool additive)
      {
         Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(sRepositoryAssembly);

         PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
         layout.ActivateOptions();

         FileAppender appender = new FileAppender();
         appender.Name = loggerName;
         appender.File = filePath;
         appender.AppendToFile = true;
         appender.ImmediateFlush = true;
         appender.LockingModel = new FileAppender.MinimalLock();
         appender.Layout = layout;
         appender.ActivateOptions();

         Logger logger = (Logger)hierarchy.GetLogger(loggerName);
         logger.RemoveAllAppenders();
         logger.AddAppender(appender);
         logger.Level = level.Level;
         logger.Additivity = additive;
         hierarchy.Configured = true;
      }
   }

   /// <summary>A logger, over a log4net logger.</summary>
   public class SpcfLogger
   {
      private static readonly Type sDeclaringType = typeof(SpcfLogger);

      private ILogger mLogger;

      internal SpcfLogger(ILogger logger)
      {
         mLogger = logger;
      }

      public virtual void Trace(string message)
      {
         mLogger.Log(sDeclaringType, log4net.Core.Level.Trace, message, null);
      }

      public virtual void Debug(string message)
      {
         mLogger.Log(sDeclaringType, log4net.Core.Level.Debug, message, null);
      }

      public virtual void Info(string message)
      {
         mLogger.Log(sDeclaringType, log4net.Core.Level.Info, message, null);
      }

      public virtual void Warn(string message)
      {
         Warn(message, null);
      }

      public virtual void Warn(string message, System.Exception exception)
      {
         mLogger.Log(sDeclaringType, log4net.Core.Level.Warn, message, exception);
      }

      public virtual void Error(string message)
      {
         Error(message, null);
      }

      public virtual void Error(string message, System.Exception exception)
      {
         mLogger.Log(sDeclaringType, log4net.Core.Level.Error, message, exception);
      }
   }

   /// <summary>A logging level, over log4net's Level.</summary>
   public class SpcfLevel
   {
      public static readonly SpcfLevel Debug = new SpcfLevel(log4net.Core.Level.Debug);

      private Level mLevel;

      protected SpcfLevel(Level level)
      {
         mLevel = level;
      }

      internal Level Level
      {
         get { return mLevel; }
      }
   }
}
