using atendimento.AtendimentoOnvio.Dranenex;
using atendimento.AtendimentoSolbenor.Dranenex.Api.Body;
using atendimento.AtendimentoOnvio.Publicacao.Util;
using atendimento.Enums;
using ConexoesDBODBC;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;

namespace atendimento.AtendimentoOnvio.Publicacao.DranenexProcessos
{
    /// <summary>
    /// Classe que faz controle de publicação para dranenex processos
    /// </summary>
    public class ControlePublicarDranenexProcessos : ControlePublicar
    {
        #region Atributos de controle

        /// <summary>
        /// Provê acesso aos métodos de gravação de log
        /// </summary>
        private GravaLog iGravaLog;

        /// <summary>
        /// Provê métodos de execução de requisição
        /// </summary>
        private ControleRequisicaoDranenex iControleRequisicaoDranenex;

        /// <summary>
        /// Dados utilizados para a execução de requisições
        /// </summary>
        private DadosAcaoOnvio iDadosAcaoOnvio;

        /// <summary>
        /// Dados do contrato a enviar a conclusão no dranenex
        /// </summary>
        private ContratoPublicacao<DranenexConclusionRequest> iConclusaoDranenex;

        /// <summary>
        /// Conexão com o banco de dados do Onvio
        /// </summary>
        private MultiConexaoSybase iConexao;

        #endregion

        #region Construtores

        /// <summary>
        /// Construtor geral
        /// </summary>
        /// <param name="aGravaLog">Provê métodos de gravação de log</param>
        /// <param name="aDadosAcaoOnvio">Dados da execução para postar/reportar anomalias do onvio</param>
        /// <param name="aConexao">Conexão do banco do onvio</param>
        /// <param name="aiTipoPublicacao">Código de tipo de publicação iTipoPublicacao da publicação</param>
        public ControlePublicarDranenexProcessos(GravaLog aGravaLog, DadosAcaoOnvio aDadosAcaoOnvio, MultiConexaoSybase aConexao, int aiTipoPublicacao) : base(aiTipoPublicacao)
        {
            iGravaLog = aGravaLog;
            iDadosAcaoOnvio = aDadosAcaoOnvio;
            iConexao = aConexao;
            iControleRequisicaoDranenex = new ControleRequisicaoDranenex(aGravaLog, aDadosAcaoOnvio, aConexao);
        }

        #endregion

        #region Métodos públicos

        /// <summary>
        /// Método executado antes da publicação de documentos
        /// Realiza tratativas de validar se a consulta do documento está correta (precisa ter JSON_CONTRATO, iConclusaoDranenex)
        /// </summary>
        /// <param name="aDataRowPublicacao">Dados da publicação a ser executada</param>
        /// <returns>Resultado da validação do contrato</returns>
        protected override GeneralReturns antesPublicacao(DataRow aDataRowPublicacao)
        {
            // Starts empty so a failure while reading the row still leaves a defined value; only
            // the parsed contract matters afterwards.
            string lsContrato = "";
            GeneralReturns leGeneralReturns = GeneralReturns.Success;

            try
            {
                lsContrato = aDataRowPublicacao["JSON_CONTRATO"].ToString();
                // The parsed contract is kept on the instance because uploadArquivo and
                // concluiAtividade read and change it later in the same publication.
                iConclusaoDranenex = JsonConvert.DeserializeObject<ContratoPublicacao<DranenexConclusionRequest>>(lsContrato);

                // A value of "{}" is turned into an empty string, so later steps see "no
                // identifier" instead of a literal pair of braces.
                if (!string.IsNullOrEmpty(iConclusaoDranenex.contrato.isDocumentIdentifier) && iConclusaoDranenex.contrato.isDocumentIdentifier.Equals("{}"))
                {
                    iConclusaoDranenex.contrato.isDocumentIdentifier = "";
                }

                // The link gets the same "{}" to empty rule as the identifier.
                if (!string.IsNullOrEmpty(iConclusaoDranenex.contrato.isDocumentLink) && iConclusaoDranenex.contrato.isDocumentLink.Equals("{}"))
                {
                    iConclusaoDranenex.contrato.isDocumentLink = "";
                }

                leGeneralReturns = GeneralReturns.Success;
            } 
            catch
            {
                // Any failure here, such as a missing column, bad JSON or a null contract, gives
                // Warning rather than Error and is not logged.
                leGeneralReturns = GeneralReturns.Warning;
            }

            return leGeneralReturns;
        }

        /// <summary>
        /// Realiza as requisições pertinentes ao processo de upload dos arquivos
        /// </summary>
        /// <param name="aDataRow">Dados da publicação a ser executada</param>
        /// <returns>Retorna o resultado do processamento</returns>
        protected override GeneralReturns uploadArquivo(DataRow aDataRow)
        {
            GeneralReturns leRetorno;
            Byte[] BinaryData;
            Retorno loRetorno;
            string lsPath = "";

            leRetorno = GeneralReturns.Error;

            try
            {
                // Verifica se o documento já existe
                bool lbDocumentExists = false;
                try
                {
                    // Only asks whether the document exists when the contract already carries an
                    // identifier. A null identifier makes Trim throw, which the inner catch treats
                    // as "does not exist".
                    if (!string.IsNullOrEmpty(iConclusaoDranenex.contrato.isDocumentIdentifier.Trim()))
                    {
                        DranenexExistsRequest loExistsRequest = new DranenexExistsRequest();
                        loExistsRequest.isDocumentIdentifier = iConclusaoDranenex.contrato.isDocumentIdentifier;
                        loRetorno = iControleRequisicaoDranenex.validarArquivoExiste(iConclusaoDranenex.contrato.isCompanyId, iConclusaoDranenex.contrato.isUserId, loExistsRequest);
                        // If the check fails or throws, the file is uploaded again rather than the
                        // publication stopping.
                        if (loRetorno.sucesso)
                        {
                            DranenexExistsResponse loExistsResponse = (DranenexExistsResponse)loRetorno.objetoAdicional;
                            lbDocumentExists = loExistsResponse.ibDocumentExists;
                        }
                    }
                }
                catch
                {
                    lbDocumentExists = false;
                }

                if (!lbDocumentExists)
                {
                    // The PDF column holds base64 text stored as bytes: the bytes are read as
                    // UTF-8 text, then base64-decoded into the real file.
                    BinaryData = (Byte[])aDataRow["PDF"];
                    BinaryData = UtilPublicacao.FromBase64Stream(System.Text.Encoding.UTF8.GetString(BinaryData));
                    lsPath = UtilPublicacao.getNomeArquivoTemp("pdf");
                    File.WriteAllBytes(lsPath, BinaryData);

                    loRetorno = iControleRequisicaoDranenex.uploadArquivo(iConclusaoDranenex.contrato.isCompanyId, iConclusaoDranenex.contrato.isUserId, lsPath);
                    if (loRetorno.sucesso)
                    {
                        DranenexUploadResponse loDranenexUploadResponse = (DranenexUploadResponse)loRetorno.objetoAdicional;

                        // The identifier from the upload replaces the one in the contract, so
                        // concluiAtividade sends and saves the new document.
                        iConclusaoDranenex.contrato.isDocumentIdentifier = loDranenexUploadResponse.isDocumentIdentifier;

                        leRetorno = GeneralReturns.Success;
                    }
                    else
                    {
                        leRetorno = GeneralReturns.Warning;
                    }

                    // The temporary file is removed whatever the upload result; a failed delete is
                    // only logged and does not change the return.
                    try
                    {
                        File.Delete(lsPath);
                    }
                    catch (Exception ex)
                    {
                        iGravaLog.gravarLog("Erro ao excluir o arquivo temporario '" + lsPath + "' da publicação: " + ex.Message, 1, 0);
                    }
                }
                else
                {
                    // The document already exists, so nothing is uploaded and the publication
                    // moves on to the conclusion step.
                    leRetorno = GeneralReturns.Success;
                }
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro ao processar a publicação: " + ex.Message, 1, 0);
                leRetorno = GeneralReturns.Error;
            }

            return leRetorno;
        }

        /// <summary>
        /// Método executado depois da publicação de documentos
        /// Realiza o processo de enviar dados de conclusão de atividade após a publicação e atualiza GEGESTTA_ATIVIDADE para não processar duplicado
        /// </summary>
        /// <param name="aDataRowPublicacao">Dados da publicação a ser executada</param>
        /// <returns>Resultado da conclusão da atividade</returns>
        protected override GeneralReturns depoisPublicacao(DataRow aDataRowPublicacao)
        {
            GeneralReturns leRetorno = concluiAtividade(aDataRowPublicacao);
            return leRetorno;
        }

        #endregion

        #region Conclusão Dranenex

        /// <summary>
        /// Método para concluir uma atividade com os dados gerados pelo processo de publicação
        /// </summary>
        /// <param name="aDataRowPublicacao">Dados da publicação para executar conclusão de atividade</param>
        /// <returns>Retorna status final do processo de conclusão da atividade</returns>
        private GeneralReturns concluiAtividade(DataRow aDataRowPublicacao)
        {
            Retorno loRetorno;
            GeneralReturns leRetorno;

            System.Text.StringBuilder cmdText = new System.Text.StringBuilder();
            // The contract, which may hold a new identifier from the upload, is saved before the
            // remote call, so a later retry reuses it. Single quotes are doubled so the JSON fits
            // inside the SQL literal.
            cmdText.Append("UPDATE MELTADEX.GEATENDIMENTO_PUBLICAR_DOCUMENTOS SET JSON_CONTRATO = '" + JsonConvert.SerializeObject(iConclusaoDranenex).Replace("'", "''") + "' WHERE I_DOCUMENTO = " + aDataRowPublicacao["I_DOCUMENTO"].ToString() + ";");
            iConexao.executaSQL(cmdText.ToString());

            // The conclusion is sent even if the save above changed nothing; a failed save throws
            // before this line.
            loRetorno = iControleRequisicaoDranenex.concluirAtividade(iConclusaoDranenex.contrato);
            if (loRetorno.sucesso)
            {
                leRetorno = GeneralReturns.Success;

                cmdText = new System.Text.StringBuilder();
                // PROCESSADO = 1 marks the activity as done so it is not concluded twice.
                cmdText.Append("UPDATE MELTADEX.GEGESTTA_ATIVIDADE SET PROCESSADO = 1 WHERE GUID_DOCUMENTO_DRANENEX = '" + aDataRowPublicacao["GUID_CONTABIL"].ToString().Replace("'", "''") + "';");
                iConexao.executaSQL(cmdText.ToString());
            }
            else
            {
                leRetorno = GeneralReturns.Warning;

                cmdText = new System.Text.StringBuilder();
                // PROCESSADO = -1 marks a failed conclusion, and the method returns Warning rather
                // than Error.
                cmdText.Append("UPDATE MELTADEX.GEGESTTA_ATIVIDADE SET PROCESSADO = -1 WHERE GUID_DOCUMENTO_DRANENEX = '" + aDataRowPublicacao["GUID_CONTABIL"].ToString().Replace("'", "''") + "';");
                iConexao.executaSQL(cmdText.ToString());
            }

            return leRetorno;
        }

        #endregion
    }
}
