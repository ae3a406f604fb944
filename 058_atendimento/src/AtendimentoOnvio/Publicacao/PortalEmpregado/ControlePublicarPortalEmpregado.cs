using atendimento.AtendimentoOnvio.Publicacao.StaticFiles;
using atendimento.Enums;
using System;
using System.Data;

namespace atendimento.AtendimentoOnvio.Publicacao.PortalEmpregado
{
    /// <summary>
    /// Classe que faz controle de publicação para portal do empregado
    /// </summary>
    public class ControlePublicarPortalEmpregado : ControleUploadStaticFiles
    {
        /// <summary>
        /// Constante endpoint para publicação de documentos no portal do empregado
        /// </summary>
        public const string ENDPOINT_PUBLICAR = "api/dominio/integration/v1/employee-portal/client/{clientId}/employee/{contactId}/document-link";

        #region Construtores

        /// <summary>
        /// Construtor geral
        /// </summary>
        /// <param name="aGravaLog">Provê métodos de gravação de log</param>
        /// <param name="aControleRequisicaoOnvio">Provê métodos de controle de rede</param>
        /// <param name="aDadosAcaoOnvio">Dados da execução para postar/reportar anomalias do onvio</param>
        /// <param name="aiTipoPublicacao">Código de tipo de publicação</param>
        public ControlePublicarPortalEmpregado(GravaLog aGravaLog, ControleRequisicaoOnvio aControleRequisicaoOnvio, DadosAcaoOnvio aDadosAcaoOnvio, int aiTipoPublicacao) : base(aGravaLog, aControleRequisicaoOnvio, aDadosAcaoOnvio, aiTipoPublicacao)
        {
        }

        #endregion

        #region Métodos sobrescritos

        /// <summary>
        /// Método sobreescrito para o controle padrão de publicação que permite defininir as configurações do static files
        /// </summary>
        /// <param name="aDataRow">Dados da publicação a defininir configurações do static files</param>
        /// <returns>Parâmetros de execução do static files</returns>
        protected override Retorno defineConfiguracoesStaticFiles(DataRow aDataRow)
        {
            // Both GUIDs are needed. They become the category and the subcategory of the path,
            // under the EmployeePortal application.
            StaticFilesExecutionParams lsStaticFilesExecutionParams = new StaticFilesExecutionParams();

            Retorno leRetorno = new Retorno();

            // Only null and DBNull count as empty here; an empty string still passes.
            bool lbEmpresaVazia = aDataRow["GUID_ONVIO_EMPRESA"] == null || aDataRow["GUID_ONVIO_EMPRESA"] is System.DBNull;
            bool lbEmpregadoVazio = aDataRow["GUID_ONVIO_EMPREGADO"] == null || aDataRow["GUID_ONVIO_EMPREGADO"] is System.DBNull;

            if (!lbEmpresaVazia && !lbEmpregadoVazio)
            {
                lsStaticFilesExecutionParams.accessType = AccessType.Open;
                lsStaticFilesExecutionParams.categoryType = CategoryType.SubCategory;
                lsStaticFilesExecutionParams.application = "EmployeePortal";
                lsStaticFilesExecutionParams.category = aDataRow["GUID_ONVIO_EMPRESA"].ToString();
                lsStaticFilesExecutionParams.subcategory = aDataRow["GUID_ONVIO_EMPREGADO"].ToString();
                lsStaticFilesExecutionParams.temp = false;

                leRetorno.objetoAdicional = lsStaticFilesExecutionParams;
                leRetorno.sucesso = true;
            }
            else
            {
                // With a GUID missing, the result has no success flag and carries AbortRequest,
                // and the base upload returns that code.
                leRetorno.codigoAdicional = Convert.ToInt64(GeneralReturns.AbortRequest);
            }

            return leRetorno;
        }

        /// <summary>
        /// Método executado depois da publicação de documentos
        /// Realiza o processo de publicação de um documento no portal do empregado do onvio
        /// </summary>
        /// <param name="aDataRowPublicacao">Dados da publicação a ser executada</param>
        /// <returns>Resultado da publicação no portal do empregado</returns>
        protected override GeneralReturns depoisPublicacao(DataRow aDataRowPublicacao)
        {
            GeneralReturns leRetorno = GeneralReturns.Error;
            string lsEnpoint;

            Retorno loRetorno = new Retorno();

            // The same GUID check as in defineConfiguracoesStaticFiles, repeated because this step
            // receives the row again.
            bool lbEmpresaVazia = aDataRowPublicacao["GUID_ONVIO_EMPRESA"] == null || aDataRowPublicacao["GUID_ONVIO_EMPRESA"] is System.DBNull;
            bool lbEmpregadoVazio = aDataRowPublicacao["GUID_ONVIO_EMPREGADO"] == null || aDataRowPublicacao["GUID_ONVIO_EMPREGADO"] is System.DBNull;

            if (!lbEmpresaVazia && !lbEmpregadoVazio)
            {
                lsEnpoint = ENDPOINT_PUBLICAR
                    .Replace("{contactId}", aDataRowPublicacao["GUID_ONVIO_EMPREGADO"].ToString())
                    .Replace("{clientId}", aDataRowPublicacao["GUID_ONVIO_EMPRESA"].ToString());
                    
                loRetorno = iControleRequisicaoOnvio.enviarRequisicaoJson(lsEnpoint, aDataRowPublicacao["JSON_CONTRATO"].ToString(), RequisicaoRESTFul.EMethod.POST);
            }
            else
            {
                // Here the success flag is not set, so the code falls to the TryParse branch and
                // returns the AbortRequest it holds.
                loRetorno.codigoAdicional = Convert.ToInt64(GeneralReturns.AbortRequest);
            }

            if (loRetorno.sucesso)
            {
                // This branch only applies when a successful response itself carries AbortRequest
                // in its code.
                if (loRetorno.codigoAdicional == Convert.ToInt64(GeneralReturns.AbortRequest)) // Cria exceção para não processar onvio, mas considera sucesso
                {
                    leRetorno = GeneralReturns.AbortRequest;
                }
                else
                {
                    leRetorno = GeneralReturns.Success;
                }
            }
            else
            {
                leRetorno = UtilGeneralReturns.TryParse(loRetorno.codigoAdicional, GeneralReturns.Error);
            }

            return leRetorno;
        }

        #endregion
    }
}
