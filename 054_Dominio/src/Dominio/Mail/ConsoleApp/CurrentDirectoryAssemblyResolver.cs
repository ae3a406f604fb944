/*
 * Answers assembly-load requests the runtime could not satisfy by looking in the process's current
 * working directory for a file named after the requested assembly, loading it if present and
 * otherwise returning null.
 */
namespace Dominio.Mail.ConsoleApp
{
    using System;
    using System.IO;
    using System.Reflection;

    using NLog;

    using Messages;

    public class CurrentDirectoryAssemblyResolver
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            try
            {
                string currentDirectory = Directory.GetCurrentDirectory();

                // Parsing the display name keeps only the simple name, dropping version, culture
                // and key token, for the file name.
                var assemblyName = new AssemblyName(args.Name);

                string pathToAssembly = Path.Combine(currentDirectory, assemblyName.Name + StringTable.AssemblyFileExtension());

                if (!File.Exists(pathToAssembly)) return null;

                Assembly assembly = Assembly.LoadFrom(pathToAssembly);

                return assembly;
            }
            catch (Exception exception)
            {
                // Load failures are logged and swallowed, so the runtime sees null, as when the
                // file is absent.
                _logger.Error(exception, StringTable.ResolveAssemblyErrorMessage());
            }

            return null;
        }
    }
}
