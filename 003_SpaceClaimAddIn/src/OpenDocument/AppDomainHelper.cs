/*
 * Creates APIHelper in a new application domain whose base directory is the add-in assembly's
 * folder, and returns a proxy to it. Both the current domain and the new one get an
 * AssemblyResolve handler. That handler looks up missing assemblies by simple name in the
 * executing assembly's folder.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;
using Utils;

namespace SpaceClaimAddIn.OpenDocument
{
    internal class AppDomainHelper
    {
        public static APIHelper CreateTypeInNewDomain(string domainName)
        {
            // Blocks the calling thread for ten seconds before each new domain is created.
            Thread.Sleep(10000);
            Type currentType = typeof(APIHelper);

            var worker      = (APIHelper)CreateTypeInNewDomain(domainName, 
                                                           currentType.Assembly.Location, 
                                                           currentType.FullName);

            return worker;
        }

        private static object CreateTypeInNewDomain(string domainName, string assemblyPath, string typeName)
        {
            // Removing the handler before adding it keeps one subscription however many domains
            // are created.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            // The initializer runs inside the new domain and registers the same resolve handler
            // there. The directory argument it receives is not read by it.
            AppDomainSetup domainInfo               = new AppDomainSetup
                                                      {
                                                          AppDomainInitializer          = AssemblyResolveInitializer,
                                                          AppDomainInitializerArguments = new[] { Path.GetDirectoryName(assemblyPath) },
                                                          ApplicationBase               = Path.GetDirectoryName(assemblyPath)
                                                      };

            var currentEvidence = AppDomain.CurrentDomain.Evidence;
            var evidence   = new System.Security.Policy.Evidence(currentEvidence);

            AppDomain domain = AppDomain.CreateDomain(domainName, evidence, domainInfo);

            // Because APIHelper derives from MarshalByRefObject, this returns a proxy, and the
            // APIHelper constructor runs in the new domain.
            return domain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, typeName);
        }

        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyName = args.Name;
            var assemblyRequested = new AssemblyName(assemblyName);
            // Example: a request for "Utils, Culture=neutral" gives the simple name Utils, which
            // resolves to Utils.dll in the executing assembly's folder.
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).MakeEndWithSeparator(), assemblyRequested.Name + ".dll");

            if (File.Exists(path))
            {
                return Assembly.LoadFrom(path);
            }
            else
            {
                Log.Trace("Unable to find assembly " + path);
            }

            // Returning null lets the runtime report the load failure in its usual way.
            return null;
        }

        static void AssemblyResolveInitializer(string[] initArgs)
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }
    }
}
