/*
 * Sends three kinds of request to a remote task service: activity conclusions, file uploads and
 * document-existence checks. Each request carries the company and user ids as request headers. A
 * conclusion is sent once per month between an initial and a final competence date, and sending
 * stops at the first failed post. When any call fails, its message, or a default text when the
 * reply had none, is written as a warning through a database helper bound to the connection and
 * action data given at construction. The Retorno is then handed back to the caller.
 */
using System;
using atendimento.AtendimentoSolbenor.Dranenex.Api;
using atendimento.AtendimentoSolbenor.Dranenex.Api.Body;
using atendimento.Enums;
using ConexoesDBODBC;

namespace atendimento.AtendimentoOnvio.Dranenex
{
    public class ControleRequisicaoDranenex
    {
        /// <summary>
        /// Action data and connection are read only when a failure warning is written by
        /// insereAviso.
        /// </summary>
        private DadosAcaoOnvio iDadosAcaoOnvio;
        private MultiConexaoSybase iConexao;

        private GravaLog iGravaLog { get; set; }
        private DranenexRequester iDranenexRequester { get; set; }

        public ControleRequisicaoDranenex(GravaLog aGravaLog, DadosAcaoOnvio aDadosAcaoOnvio, MultiConexaoSybase aConexao)
        {
            iGravaLog = aGravaLog;
            // The requester is built on the caller's logger, so request logging goes to the same
            // log as this class.
            iDranenexRequester = new DranenexRequester(iGravaLog);
            iConexao = aConexao;
            iDadosAcaoOnvio = aDadosAcaoOnvio;
        }

        /// <summary>
        /// Mutates the request object during the call. Ids and the competence range are blanked so
        /// they are not sent in the body, and the task id and competence range are put back
        /// afterwards. The sequential, company and user ids stay null on return, and isCompetence
        /// keeps the last month posted. retorno starts as a failure, so when the final date is
        /// earlier than the initial one no post is made and the failure branch below writes a
        /// warning.
        /// </summary>
        public Retorno concluirAtividade(DranenexConclusionRequest aDranenexConclusion)
        {
            Retorno retorno = new Retorno(false);
            string isSequentialId, isInitialCompetence, isFinalCompetence, isContabilTaskId;
            DranenexHeader gHeader = new DranenexHeader();

            // The header object is built once and reused for every monthly post below.
            gHeader.add("x-company-id", aDranenexConclusion.isCompanyId);
            gHeader.add("x-user-id", aDranenexConclusion.isUserId);

            isSequentialId = aDranenexConclusion.isSequentialId;//id da atividade no dranenex
            isContabilTaskId = aDranenexConclusion.isContabilTaskId;//id da agenda no NVS

            //Remove campos usados no header
            aDranenexConclusion.isSequentialId = null;
            aDranenexConclusion.isCompanyId = null;
            aDranenexConclusion.isUserId = null;
            aDranenexConclusion.isContabilTaskId = null;

            //Guarda os dados das competencias e dos ids na variaveis
            isInitialCompetence = aDranenexConclusion.isInitialCompetence;
            isFinalCompetence = aDranenexConclusion.isFinalCompetence;

            //Converte as variaveis para dateTime
            DateTime DateInitialCompetence = Convert.ToDateTime(isInitialCompetence);
            DateTime DateFinalCompetence = Convert.ToDateTime(isFinalCompetence);

            //deixa sem data pois o dranenex nao aceita no body
            aDranenexConclusion.isFinalCompetence = null;
            aDranenexConclusion.isInitialCompetence = null;
            // Inclusive month walk. For example, an initial competence on the 1st of January and a
            // final one on the 1st of March give three posts, for 01, 02 and 03 of that year. The
            // comparison includes the day of the month.
            while (DateFinalCompetence >= DateInitialCompetence)
            {
                //apos setar atribui ao corpo
                aDranenexConclusion.isCompetence = DateInitialCompetence.ToString("MM/yyyy");

                iGravaLog.gravarLog("iniciando conclusão de atividade: "+isSequentialId+ " para a competencia: "+ aDranenexConclusion.isCompetence, 1, 0);
                // The sequential id is substituted into the path template, so the same id is
                // posted once for every month in the range.
                retorno = iDranenexRequester.Post<DranenexConclusionResponse>("/dominio/task/{sequential_id}/conclusion".Replace("{sequential_id}", isSequentialId), aDranenexConclusion, gHeader);
                // The first failure ends the loop, so later months are not sent and retorno keeps
                // that failure for the warning below.
                if (!retorno.sucesso) 
                {
                    break;
                }
                DateInitialCompetence = DateInitialCompetence.AddMonths(1); //Adiciona 1 mês
            }
            //adiciona os dados às variaveis novamente
            aDranenexConclusion.isContabilTaskId = isContabilTaskId;
            aDranenexConclusion.isInitialCompetence = isInitialCompetence;
            aDranenexConclusion.isFinalCompetence = isFinalCompetence;


            if (!retorno.sucesso)
            {
                // A failed reply may carry no text, so a generic retry message is used for both
                // the warning and the caller.
                if (string.IsNullOrEmpty(retorno.mensagem))
                    retorno.mensagem = "Erro ao enviar a conclusão para o Dranenex Processos. Por favor aguarde alguns minutos e tente novamente.";
                insereAviso(retorno.mensagem);
            }
            iGravaLog.gravarLog("finalizando conclusão de atividade", 1, 0);

            return retorno;
        }

        /// <summary>
        /// Uploads the file found at the given path under the same company and user headers.
        /// Failure handling matches the conclusion call, including the same default message text.
        /// </summary>
        public Retorno uploadArquivo(string asCompanyId, string asUserid, string asCaminhoArquivo)
        {
            iGravaLog.gravarLog("iniciando upload de arquivo", 1, 0);
            Retorno retorno;
            DranenexHeader gHeader = new DranenexHeader();

            gHeader.add("x-company-id", asCompanyId);
            gHeader.add("x-user-id", asUserid);

            retorno = iDranenexRequester.Upload<DranenexUploadResponse>("/dominio/document/upload", asCaminhoArquivo, gHeader);
            if (!retorno.sucesso)
            {
                if (string.IsNullOrEmpty(retorno.mensagem))
                    retorno.mensagem = "Erro ao enviar a conclusão para o Dranenex Processos. Por favor aguarde alguns minutos e tente novamente.";
                insereAviso(retorno.mensagem);
            }
            iGravaLog.gravarLog("finalizando upload de arquivo", 1, 0);
            return retorno;
        }

        /// <summary>
        /// Posts the document description as the body; the response type comes from the requester's
        /// generic parameter. A failure is recorded as a warning in the same way as the other
        /// calls.
        /// </summary>
        public Retorno validarArquivoExiste(string asCompanyId, string asUserid, DranenexExistsRequest aDocument)
        {
            iGravaLog.gravarLog("iniciando validação de existencia do arquivo", 1, 0);
            Retorno retorno;
            DranenexHeader gHeader = new DranenexHeader();

            gHeader.add("x-company-id", asCompanyId);
            gHeader.add("x-user-id", asUserid);

            retorno = iDranenexRequester.Post<DranenexExistsResponse>("/dominio/document/exists", aDocument, gHeader);
            if (!retorno.sucesso)
            {
                if (string.IsNullOrEmpty(retorno.mensagem))
                    retorno.mensagem = "Erro ao enviar a conclusão para o Dranenex Processos. Por favor aguarde alguns minutos e tente novamente.";
                insereAviso(retorno.mensagem);
            }
            iGravaLog.gravarLog("finalizando validação de existencia do arquivo", 1, 0);
            return retorno;
        }

        //insere aviso nas acoes onvio
        private void insereAviso(string asMensagemErro)
        {
            // A fresh database helper is built for each warning, bound to the connection and
            // action data held by this instance.
            InteracaoBanco iInteracaoBanco = new InteracaoBanco
            {
                iConexao = iConexao,
                iDadosAcao = iDadosAcaoOnvio
            };
            iInteracaoBanco.insereAviso(DestinationType.AtendimentoOnvio, WarningType.DranenexProcess, false, asMensagemErro);
        }
    }
}
