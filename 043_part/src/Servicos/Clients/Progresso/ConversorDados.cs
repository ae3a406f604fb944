using System;

namespace Servicos.Clients.Progresso
{
    /// <summary>
    /// Conversions of database values. Written from its caller (ProgressClientRequest): an empty
    /// column (null, DBNull or blank text) is no Guid.
    /// </summary>
    public static class ConversorDados
    {
        public static Guid? ParaGuidNulavel(object valor)
        {
            if (valor == null || valor == DBNull.Value || string.IsNullOrWhiteSpace(valor.ToString()))
            {
                return null;
            }
            return Guid.Parse(valor.ToString());
        }
    }
}
