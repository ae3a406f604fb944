using atendimento.AtendimentoOnvio.Publicacao.Util;
using atendimento.Enums;
using atendimento.Solbenor;
using System;
using System.Data;
using System.IO;

namespace atendimento.AtendimentoOnvio.Publicacao.StaticFiles
{
    /// <summary>
    /// Classe para a configurar uma execução do processo de publicação de um contrato do produto que necessita de Static Files
    /// </summary>
    public abstract class ControleUploadStaticFiles : Util.ControlePublicar
    {
        #region Constantes de endpoints

        /// <summary>
        /// Constante com o endpoint para upload de arquivo sem categorização
        /// Usa: application
        /// </summary>
        private const string ENDPOINT_UPLOAD_STATIC_FILES = "api/storage/v1/files/{accessType}/application/{application}/file/{filename}?temp={temp}";

        /// <summary>
        /// Constante com o endpoint para upload de arquivo com 1 nível de categorização
        /// Usa: application, category
        /// </summary>
        private const string ENDPOINT_UPLOAD_STATIC_FILES_CATEGORY = "api/storage/v1/files/{accessType}/application/{application}/category/{category}/file/{filename}?temp={temp}";

        /// <summary>
        /// Constante com o endpoint para upload de arquivo com 2 níveis de categorização
        /// Usa: application, category, subcategory
        /// </summary>
        private const string ENDPOINT_UPLOAD_STATIC_FILES_SUBCATEGORY = "api/storage/v1/files/{accessType}/application/{application}/category/{category}/subcategory/{subcategory}/file/{filename}?temp={temp}";

        #endregion

        #region Atributos de controle

        /// <summary>
        /// Provê acesso aos métodos de gravação de log
        /// </summary>
        protected GravaLog iGravaLog;

        /// <summary>
        /// Provê métodos de execução de requisição
        /// </summary>
        protected ControleRequisicaoOnvio iControleRequisicaoOnvio;

        /// <summary>
        /// Dados utilizados para a execução de requisições
        /// </summary>
        protected DadosAcaoOnvio iDadosAcaoOnvio;

        #endregion

        #region Construtores

        /// <summary>
        /// Construtor geral
        /// </summary>
        /// <param name="aGravaLog">Provê métodos de gravação de log</param>
        /// <param name="aControleRequisicaoOnvio">Controle de requisição</param>
        /// <param name="aDadosAcaoOnvio">Dados da execução para postar/reportar anomalias do onvio</param>
        /// <param name="aiTipoPublicacao">Código de tipo de publicação iTipoPublicacao da publicação</param>
        public ControleUploadStaticFiles(GravaLog aGravaLog, ControleRequisicaoOnvio aControleRequisicaoOnvio, DadosAcaoOnvio aDadosAcaoOnvio, int aiTipoPublicacao) : base(aiTipoPublicacao)
        {
            iGravaLog = aGravaLog;
            iControleRequisicaoOnvio = aControleRequisicaoOnvio;
            iDadosAcaoOnvio = aDadosAcaoOnvio;
        }

        #endregion

        #region Métodos protegidos

        /// <summary>
        /// Método sobreescrito para o controle padrão de publicação que permite defininir as configurações do static files
        /// </summary>
        /// <param name="aDataRow">Dados da publicação a defininir configurações do static files</param>
        /// <returns>Parâmetros de execução do static files</returns>
        protected abstract Retorno defineConfiguracoesStaticFiles(DataRow aDataRow);

        #endregion

        #region Métodos sobrescritos

        /// <summary>
        /// Método executado antes da publicação de documentos
        /// </summary>
        /// <param name="aDataRowPublicacao">Dados da publicação a ser executada</param>
        /// <returns>Resultado de sucesso ou erro da execução</returns>
        protected override GeneralReturns antesPublicacao(DataRow aDataRowPublicacao)
        {
            return GeneralReturns.Success;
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
            string lsTipoArquivo, lsFileName;
            string lsPath = "";

            leRetorno = GeneralReturns.Error;

            try
            {
                // The PDF column holds base64 text stored as bytes, so it is decoded before being
                // written to disk.
                BinaryData = (Byte[])aDataRow["PDF"];
                BinaryData = UtilPublicacao.FromBase64Stream(System.Text.Encoding.UTF8.GetString(BinaryData));
                // The file name goes into the URL path without escaping.
                lsFileName = aDataRow["NOME_ARQUIVO_ONVIO"].ToString();

                Retorno loRetornoDefineConfiguracoes = defineConfiguracoesStaticFiles(aDataRow);

                // On failure, the code returned by the subclass, for example AbortRequest, becomes
                // the result of the upload.
                if (loRetornoDefineConfiguracoes.sucesso)
                {
                    StaticFilesExecutionParams staticFilesExecutionParams = (StaticFilesExecutionParams)loRetornoDefineConfiguracoes.objetoAdicional;

                    // Formando a Url do endpoint de acordo com a quantidade de informações de publicação
                    switch (staticFilesExecutionParams.categoryType)
                    {
                        case CategoryType.NoCategory:
                            lsTipoArquivo = ENDPOINT_UPLOAD_STATIC_FILES
                                .Replace("{accessType}", staticFilesExecutionParams.accessType.ToString()) // Provoca automatic boxing e não a utilização do toString genérico
                                .Replace("{application}", staticFilesExecutionParams.application)
                                .Replace("{filename}", lsFileName)
                                .Replace("{temp}", staticFilesExecutionParams.temp.ToString());
                            break;
                        case CategoryType.Category:
                            lsTipoArquivo = ENDPOINT_UPLOAD_STATIC_FILES_CATEGORY
                                .Replace("{accessType}", staticFilesExecutionParams.accessType.ToString())
                                .Replace("{application}", staticFilesExecutionParams.application)
                                .Replace("{category}", staticFilesExecutionParams.category)
                                .Replace("{filename}", lsFileName)
                                .Replace("{temp}", staticFilesExecutionParams.temp.ToString());
                            break;
                        case CategoryType.SubCategory:
                            lsTipoArquivo = ENDPOINT_UPLOAD_STATIC_FILES_SUBCATEGORY
                                .Replace("{accessType}", staticFilesExecutionParams.accessType.ToString())
                                .Replace("{application}", staticFilesExecutionParams.application)
                                .Replace("{category}", staticFilesExecutionParams.category)
                                .Replace("{subcategory}", staticFilesExecutionParams.subcategory)
                                .Replace("{filename}", lsFileName)
                                .Replace("{temp}", staticFilesExecutionParams.temp.ToString());
                            break;
                        default:
                            // An unknown category type leaves the endpoint empty, and the upload
                            // is still tried with that value.
                            lsTipoArquivo = "";
                            break;
                    }

                    lsPath = UtilPublicacao.getNomeArquivoTemp();
                    File.WriteAllBytes(lsPath, BinaryData);

                    Retorno loRetornoUploadArquivoOnvio = iControleRequisicaoOnvio.uploadArquivo(lsPath, lsFileName, lsTipoArquivo, iiTipoPublicao, "", "PUT");

                    // Only the code the request returns decides the result; the request's success
                    // flag is not read here.
                    leRetorno = UtilGeneralReturns.TryParse(loRetornoUploadArquivoOnvio.codigoAdicional, GeneralReturns.Error);
                    if (leRetorno == GeneralReturns.Success)
                    {
                        // On success, the placeholders in the contract are filled in on the row
                        // itself, so depoisPublicacao later sends the finished JSON.
                        string lsJsonContrato = aDataRow["JSON_CONTRATO"].ToString();
                        lsJsonContrato = lsJsonContrato
                            .Replace("{actionType}", "CREATE") // Só ocorre criação, nunca update, pois o onvio não permite updates no conteúdo de publicações
                            .Replace("{staticFilesUri}", SolbenorEnvironment.sessionBaseAddress + lsTipoArquivo);

                        aDataRow["JSON_CONTRATO"] = lsJsonContrato;
                    }

                    // The temporary file is deleted after the upload whatever its result; a failed
                    // delete is only logged.
                    try
                    {
                        File.Delete(lsPath);
                    }
                    catch (Exception ex)
                    {
                        iGravaLog.gravarLog("Erro ao excluir o arquivo temporário '" + lsPath + "' da publicação: " + ex.Message, 1, 0);
                    }
                }
                else
                {
                    leRetorno = UtilGeneralReturns.TryParse(loRetornoDefineConfiguracoes.codigoAdicional, GeneralReturns.Error);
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
        /// </summary>
        /// <param name="aDataRowPublicacao">Dados da publicação a ser executada</param>
        /// <returns>Resultado de sucesso ou erro da execução</returns>
        protected override GeneralReturns depoisPublicacao(DataRow aDataRowPublicacao)
        {
            return GeneralReturns.Success;
        }

        #endregion
    }
}
