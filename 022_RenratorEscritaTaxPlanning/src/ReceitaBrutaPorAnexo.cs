/*
 * Records the share of gross revenue assigned to one AnexoId/SecaoId/TabelaId and the CFOP group
 * it draws on, and maps that group to a revenue-type code.
 */
using Renrator.Escrita.Tax.Planning;
using Newtonsoft.Json;
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Renrator.Escrita.Tax.Planning
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class ReceitaBrutaPorAnexo
    {
        public const string CFOPS_COMERCIO_INTERNO = "COMERCIO-INTERNO";
        public const string CFOPS_COMERCIO_EXTERNO = "COMERCIO-EXTERNO";
        public const string CFOPS_INDUSTRIA_INTERNO = "INDUSTRIA-INTERNO";
        public const string CFOPS_INDUSTRIA_EXTERNO = "INDUSTRIA-EXTERNO";
        public const string CFOPS_SERVICOS_INTERNO = "SERVICOS-INTERNO";
        public const string CFOPS_SERVICOS_EXTERNO = "SERVICOS-EXTERNO";

        public long AnexoId { get; set; }
        public long SecaoId { get; set; }
        public long TabelaId { get; set; }
        public decimal PercentualReceitaBruta { get; set; }
        /// <summary>
        /// Meant to hold one of the six CFOPS_ constants; getTipoReceita treats any other value,
        /// including the initial one, as A.
        /// </summary>
        public String ConsiderarCFOPsde { get; set; }

        public ReceitaBrutaPorAnexo()
        {
            AnexoId = 0;
            SecaoId = 0;
            TabelaId = 0;
            PercentualReceitaBruta = 0.0m;
            ConsiderarCFOPsde = String.Empty;
        }

        /// <summary>
        /// Clamps to the range 0–100: -5 is stored as 0 and 120 as 100. Assigning the property
        /// directly skips the clamp.
        /// </summary>
        public void setPercentualReceitaBruta(decimal percentual)
        {
            if (percentual < 0)
            {
                percentual = 0;
            }
            if (percentual > 100)
            {
                percentual = 100;
            }

            PercentualReceitaBruta = percentual;
        }

        /// <summary>
        /// INTERNO constants map to I, EXTERNO constants to E, and anything else to A. The match is
        /// exact and case-sensitive, so a differently cased string falls through to A.
        /// </summary>
        public string getTipoReceita()
        {
            string retorno = "A";
            switch (ConsiderarCFOPsde)
            {
                case CFOPS_COMERCIO_INTERNO:
                case CFOPS_INDUSTRIA_INTERNO:
                case CFOPS_SERVICOS_INTERNO:
                    retorno = "I"; 
                    break;
                case CFOPS_COMERCIO_EXTERNO:
                case CFOPS_INDUSTRIA_EXTERNO:
                case CFOPS_SERVICOS_EXTERNO:
                    retorno = "E"; 
                    break;
            }

            return retorno;
        }
    }
}
