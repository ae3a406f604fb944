/*
 * Extends the action data with the state of a remote request: record identifiers, endpoint,
 * asynchronous operation tracking, missing required columns and error details. getMethodOnvio
 * derives the HTTP method from the action type and the update flag.
 */
using System;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio
{
    public class DadosAcaoOnvio : DadosAcao
    {
        /// <summary>
        /// Set by the controller when an Id node is written; it makes inserts use PUT and limits
        /// NotFound and Conflict mapping to new records.
        /// </summary>
        public bool ibAtualizacaoRegistro { get; set; }

        public string isEndPoint { get; set; }

        public Guid iGuidContabil { get; set; }

        public Guid iGuidOnvio { get; set; }

        public Guid iGuidChain { get; set; }

        public int iiCodigoUsuario { get; set; }

        public bool ibRegistroConflitado { get; set; }

        public Guid iOnvioCoreId { get; set; }

        public DateTime? iDataHoraProximaConsultaOperation { get; set; }

        public string iOperationLocation { get; set; }

        public bool ibPermiteReenvio { get; set; }

        public System.Collections.Generic.List<DadosColuna> listaColunasObrigatoriasVazias { get; set; }

        public ContabilDocumentsPreUploadV1Dto dtoRetornoPublicacao { get; set; }

        public DadosErroOnvio iDadosErroOnvio { get; set; }

        public SimpleDtoConsultaAssincrona dtoRetornoConsultaAssincrona { get; set; }

        /// <summary>
        /// An insert uses PUT for a known record or a table without POST, otherwise POST; a delete
        /// uses DELETE; any other action type, including None, gives GET.
        /// </summary>
        public RequisicaoRESTFul.EMethod getMethodOnvio()
        {
            RequisicaoRESTFul.EMethod llmethod;

            switch (ilAcao)
            {
                case ActionType.Insert:
                    if (ibAtualizacaoRegistro || !iDadosTabela.ibUsaMetodoPost)
                    {
                        llmethod = RequisicaoRESTFul.EMethod.PUT;
                    }
                    else
                    {
                        llmethod = RequisicaoRESTFul.EMethod.POST;
                    }
                    break;
                case ActionType.Delete:
                    llmethod = RequisicaoRESTFul.EMethod.DELETE;
                    break;
                default:
                    llmethod = RequisicaoRESTFul.EMethod.GET;
                    break;
            }

            return llmethod;
        }
    }
}
