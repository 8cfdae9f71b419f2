/*
 * Hooks assembly resolution so that libraries missing from disk are loaded from resources embedded
 * in this executable. The hook must be installed before any type from those libraries is first
 * used.
 */
using System;
using System.IO;
using System.Reflection;

namespace AlleTor
{ 
    public class DLLManager
    {
        static public void LoadEmbeddedDLL()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (s, a) =>
            {
                // Keeps the simple name, so "FluentFTP, Version=..., Culture=..." becomes
                // "FluentFTP".
                string shortName = a.Name.Substring(0, a.Name.IndexOf(","));
                string[] actualDLLs = new string[] { "AlleTorCore", "FluentFTP", "Renci.SshNet" };
                
                string resourceName = "AlleTor.DLLs." + shortName + ".dll";

                // A case-insensitive match on one of the three listed names selects a resource at
                // the namespace root instead of under DLLs.
                foreach (string actualFileName in actualDLLs)
                {
                    if (string.Compare(shortName, actualFileName, true) == 0)
                    {
                        resourceName = "AlleTor." + shortName + ".dll";
                        break;
                    }
                }

                try
                {
                    // Any failure, such as a missing resource, returns null so the runtime reports
                    // the load failure as usual.
                    return LoadEmbededDLL(resourceName );
                }
                catch { return null; }
            };
        }
        
        private static Assembly LoadEmbededDLL(string resourceName)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();

            using (Stream input = thisAssembly.GetManifestResourceStream(resourceName))
            {                
                byte[] data = new byte[input.Length];                
                input.Read(data, 0, data.Length);
                return Assembly.Load(data );
            }
        }
    }
}
