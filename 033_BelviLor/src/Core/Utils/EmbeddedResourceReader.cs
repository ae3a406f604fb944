using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BelviLor.Core.Utils
{
    /// <summary>
    /// Lê recursos embutidos (página do chat, estilos, scripts) como texto UTF-8.
    /// </summary>
    public static class EmbeddedResourceReader
    {
        /// <summary>Conteúdo do recurso; FileNotFoundException quando o assembly não o tem.</summary>
        public static string Read(Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new FileNotFoundException("Recurso embutido não encontrado: " + resourceName);
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>Nome completo do recurso que termina com ".fileName" (sem diferenciar maiúsculas), ou null.</summary>
        public static string FindByName(Assembly assembly, string fileName)
        {
            return assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
