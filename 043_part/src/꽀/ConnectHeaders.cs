using System.Collections.Generic;

namespace 꽀
{
    /// <summary>
    /// Headers das requisições à Connect API
    /// </summary>
    public static class ConnectHeaders
    {
        private const string ForbiddenMessage = "O servidor retornou um erro: [403] Proibido";

        /// <summary>
        /// Retorna headers para a Connect API
        /// </summary>
        public static Dictionary<string, string> GetHeaders()
        {
            return new Dictionary<string, string>
            {
                { a.gv.꼨꼾(), a.gv.꼨꼩() }
            };
        }
    }
}
