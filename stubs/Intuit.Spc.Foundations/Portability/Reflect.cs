// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System;
using System.Reflection;

namespace Intuit.Spc.Foundations.Portability.Reflect
{
   /// <summary>Finds and creates classes by name.</summary>
   public static class SpcfClass
   {
      /// <summary>
      /// The full name of the assembly that holds typeInIt (simpleName is its simple name), for
      /// CreateInstanceFromName.
      /// </summary>
      public static string CreateAssemblyFullName(string simpleName, Type typeInIt)
      {
         return typeInIt.Assembly.FullName;
      }

      /// <summary>
      /// A new instance of className made with its parameterless constructor. The class is looked
      /// up in the named assembly, or in every loaded assembly when assemblyName is null or empty.
      /// </summary>
      public static object CreateInstanceFromName(string assemblyName, string className)
      {
         Type type = null;
         if (string.IsNullOrEmpty(assemblyName))
         {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
               type = assembly.GetType(className, false);
               if (type != null)
               {
                  break;
               }
            }
            if (type == null)
            {
               throw new TypeLoadException("Class not found in the loaded assemblies: " + className);
            }
         }
         else
         {
            type = Assembly.Load(assemblyName).GetType(className, true);
         }
         return Activator.CreateInstance(type, true);
      }

      /// <summary>The full type name of obj, e.g. "Ns.MyJob".</summary>
      public static string ClassNameForObject(object obj)
      {
         return obj.GetType().FullName;
      }
   }
}
