/*
 * Holds fixed values: XML tag pieces and an XPath for an exportacaoContaAzul document with
 * infBaixas, two key names, situation codes, an active code, a layout version, a host name, and
 * one changeable static date.
 */
using System;

namespace DominioESocialService.DTO
{
    public class ContasPagarBaixaConstants
    {
        public const string InicioTagExportacao = "<exportacaoContaAzul>";
        /// <summary>
        /// The opening tag carries a versao attribute, so it is not the exact mirror of
        /// FimTagInfBaixas; the XPath selects infBaixas directly under the root.
        /// </summary>
        public const string InicioTagInfBaixas = "<infBaixas versao =\"1.0\">";
        public const string FimTagExportacao = "</exportacaoContaAzul>";
        public const string FimTagInfBaixas = "</infBaixas>";
        public const string XPathInfBaixas = "//exportacaoContaAzul/infBaixas";
        public const string ChaveContasPagarEscrita = "GEATENDIMENTO_CONTAS_PAGAR_ESCRITA";
        public const string ChaveContasPagarFolha = "GEATENDIMENTO_CONTAS_PAGAR_FOLHA";
        public const int CodigoSituacao4 = 4;
        public const int CodigoSituacao5 = 5;
        public const int CodigoSituacao7 = 7;
        public const int CodigoSituacao8 = 8;
        public const int CodigoSituacao9 = 9;
        public const int CodigoAtivo = 1;
        public const int VersaoLayout = 1;
        public const string HostPortal = "servicos.example";

        /// <summary>
        /// Not const: one static field shared by the whole process, null until some code assigns
        /// it.
        /// </summary>
        public static DateTime? DataUltimaConsulta;
    }
}
