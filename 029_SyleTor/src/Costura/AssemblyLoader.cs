/*
 * Serves assemblies the runtime can't find from this assembly's own manifest resources. Attach
 * subscribes ResolveAssembly to the current AppDomain's AssemblyResolve event once. Each request
 * is checked first against a cache of names known to be absent, then against already loaded
 * assemblies, and only then looked up in the resource tables the static constructor fills. The
 * image, with symbols when a symbol entry exists, is passed to Assembly.Load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace Costura
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, because AssemblyResolve may be raised on several threads at once.
        /// </summary>
        private static object nullCacheLock = new object();
        /// <summary>
        /// Full requested names that had no embedded resource; later requests for them return null
        /// immediately.
        /// </summary>
        private static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Keyed by lower-case simple name, prefixed with the culture name for satellite requests;
        /// the values are resource names.
        /// </summary>
        private static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Same keys, but only for entries that also embed symbols; a missing key means the
        /// assembly loads without symbols.
        /// </summary>
        private static Dictionary<string, string> symbolNames = new Dictionary<string, string>();
        /// <summary>
        /// 0 until the first Attach, then 1; it is changed only through Interlocked.
        /// </summary>
        private static int isAttached;

        static AssemblyLoader()
        {
            assemblyNames.Add("conexoesdbodbc", "costura.conexoesdbodbc.dll");
            assemblyNames.Add("costura", "costura.costura.dll");
            symbolNames.Add("costura", "costura.costura.pdb");
            assemblyNames.Add("databaseintegration", "costura.databaseintegration.dll");
            assemblyNames.Add("efintegration", "costura.efintegration.dll");
            assemblyNames.Add("entityframework", "costura.entityframework.dll");
            assemblyNames.Add("entityframework.sqlserver", "costura.entityframework.sqlserver.dll");
            assemblyNames.Add("entityframework6.npgsql", "costura.entityframework6.npgsql.dll");
            assemblyNames.Add("microsoft.bcl.asyncinterfaces", "costura.microsoft.bcl.asyncinterfaces.dll");
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll");
            assemblyNames.Add("npgsql", "costura.npgsql.dll");
            symbolNames.Add("npgsql", "costura.npgsql.pdb");
            assemblyNames.Add("onviomessengercommons", "costura.onviomessengercommons.dll");
            assemblyNames.Add("system.buffers", "costura.system.buffers.dll");
            assemblyNames.Add("system.componentmodel.annotations", "costura.system.componentmodel.annotations.dll");
            assemblyNames.Add("system.data.sqlite", "costura.system.data.sqlite.dll");
            assemblyNames.Add("system.diagnostics.diagnosticsource", "costura.system.diagnostics.diagnosticsource.dll");
            assemblyNames.Add("system.memory", "costura.system.memory.dll");
            assemblyNames.Add("system.net.websockets.client.managed", "costura.system.net.websockets.client.managed.dll");
            assemblyNames.Add("system.numerics.vectors", "costura.system.numerics.vectors.dll");
            assemblyNames.Add("system.runtime.compilerservices.unsafe", "costura.system.runtime.compilerservices.unsafe.dll");
            assemblyNames.Add("system.text.encodings.web", "costura.system.text.encodings.web.dll");
            assemblyNames.Add("system.text.json", "costura.system.text.json.dll");
            assemblyNames.Add("system.threading.tasks.extensions", "costura.system.threading.tasks.extensions.dll");
            assemblyNames.Add("system.valuetuple", "costura.system.valuetuple.dll");
        }

        /// <summary>
        /// A null culture becomes empty, which matches a neutral culture's empty Name.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Simple name and culture are compared case-insensitively, while version and public key
        /// token are not compared, so any loaded version satisfies the request.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();
                if (String.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase)
                    && String.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// A name ending in .compressed is inflated with DeflateStream into a MemoryStream rewound
        /// to 0, so Length and Read in ReadStream work on it; none of the names registered above
        /// end that way.
        /// </summary>
        static Stream LoadStream(string fullName)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            if (fullName.EndsWith(".compressed"))
            {
                using (var gzipStream = executingAssembly.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(gzipStream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(deflateStream, memStream);
                    memStream.Position = 0;
                    return memStream;
                }
            }

            return executingAssembly.GetManifestResourceStream(fullName);
        }

        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }
            return null;
        }

        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Returns null when no image resource is registered for the key.
        /// </summary>
        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // For example, Newtonsoft.Json with neutral culture gives the key newtonsoft.json and
            // the resource costura.newtonsoft.json.dll; a de-DE request gives
            // de-DE.newtonsoft.json, which has no entry, so null is returned.
            var assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                assemblyName = requestedAssemblyName.CultureInfo.Name + "." + assemblyName;
            }
            byte[] assemblyData;
            using (var stream = LoadStream(assemblyNames, assemblyName))
            {
                if (stream == null)
                {
                    return null;
                }
                assemblyData = ReadStream(stream);
            }

            using (var stream = LoadStream(symbolNames, assemblyName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }

            return Assembly.Load(assemblyData);
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            // The lock covers only the cache lookup, not the slower scan and load below.
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            var requestedAssemblyName = new AssemblyName(e.Name);

            // Returning a loaded match avoids loading a second copy from resources.
            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    // Cached before the fallback, so a repeat of this exact name returns null
                    // without trying Assembly.Load again.
                    nullCache[e.Name] = true;
                }

                // Only retargetable references get a plain Assembly.Load; for the others null is
                // returned and the runtime reports the load failure.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }

            return assembly;
        }


        public static void Attach()
        {
            // Exchange returns the old value, so only the first caller sees 0 and subscribes;
            // without this, later calls would add the handler again.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            var currentDomain = AppDomain.CurrentDomain;
            currentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
