/*
 * Envelope whose content JSON property carries a CorpoSolicitacaoEmpresa, referred to through the
 * Account alias.
 */
using 꼨;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using Account = 꽒.CorpoSolicitacaoEmpresa;

namespace 꽇
{
    public class DocumentoSolicitacaoEmpresa : DocumentoBase
    {
        [JsonProperty("content")]
        public Account Conteudo { get => conteudo; set => conteudo = value; }

        private Account conteudo;

    }
}
