/*
 * Publishes a document for one employee of one company in the employee portal. It overrides two
 * hooks of the static-files upload base class. defineConfiguracoesStaticFiles returns the storage
 * parameters for a publication row. depoisPublicacao posts the row's JSON_CONTRATO to the portal's
 * document-link endpoint. Both hooks need the company and employee GUID columns to be filled, and
 * both report -3 when either is missing.
 */
using atendimento.AtendimentoSolbenor.Publicacao.StaticFiles;
using System;
using System.Data;

namespace atendimento.AtendimentoSolbenor.Publicacao.PortalEmpregado
{
    public class ControlePublicacaoPortalEmpregado : ControleUploadStaticFiles
    {
        /// <summary>
        /// depoisPublicacao fills clientId with GUID_SOLBENOR_EMPRESA and contactId with
        /// GUID_SOLBENOR_EMPREGADO.
        /// </summary>
        public const string ENDPOINT_PUBLICAR = "api/dominio/integration/v1/employee-portal/client/{clientId}/employee/{contactId}/document-link";

        public ControlePublicacaoPortalEmpregado(GravaLog aGravaLog, ControleRequisicaoSolbenor aControleRequisicaoSolbenor, DadosAcaoSolbenor aDadosAcaoSolbenor) :
        base(aGravaLog, aControleRequisicaoSolbenor, aDadosAcaoSolbenor)
        {
        }

        protected override Retorno defineConfiguracoesStaticFiles(System.Data.DataRow aDataRow)
        {
            atendimento.AtendimentoSolbenor.Publicacao.StaticFiles.StaticFilesExecutionParams staticFilesExecutionParams = new atendimento.AtendimentoSolbenor.Publicacao.StaticFiles.StaticFilesExecutionParams();
            Retorno retorno = new Retorno();
            // These flags are true when the value is absent, meaning null or DBNull, so the
            // publishing branch needs both of them to be false.
            bool bEmpresa = (aDataRow["GUID_SOLBENOR_EMPRESA"] == null || aDataRow["GUID_SOLBENOR_EMPRESA"] is System.DBNull);
            bool bEmpregado = (aDataRow["GUID_SOLBENOR_EMPREGADO"] == null || aDataRow["GUID_SOLBENOR_EMPREGADO"] is System.DBNull);

            // The file is stored with open access, with the company GUID as its category and the
            // employee GUID as its subcategory, and it is not marked temporary. The parameters
            // travel back to the caller in objetoAdicional.
            if ( !bEmpresa && !bEmpregado ) {
                staticFilesExecutionParams.accessType = atendimento.AtendimentoSolbenor.Publicacao.StaticFiles.AccessType.Open;
                staticFilesExecutionParams.categoryType = atendimento.AtendimentoSolbenor.Publicacao.StaticFiles.CategoryType.SubCategory;
                staticFilesExecutionParams.application = "EmployeePortal";
                staticFilesExecutionParams.category = aDataRow["GUID_SOLBENOR_EMPRESA"].ToString();
                staticFilesExecutionParams.subcategory = aDataRow["GUID_SOLBENOR_EMPREGADO"].ToString();
                staticFilesExecutionParams.temp = false;
                retorno.objetoAdicional = staticFilesExecutionParams;
                retorno.sucesso = true;
            }
            else
            {
                // -3 marks a row that lacks either GUID, and sucesso is not set on this path.
                retorno.codigoAdicional = -3;
            }
            return retorno;
        }

        protected override long depoisPublicacao(DataRow aDataRowPublicacao)
        {
            long lRetorno = -1;
            string sEndpointLink;
            Retorno retorno = new Retorno();

            bool bEmpresa = (aDataRowPublicacao["GUID_SOLBENOR_EMPRESA"] == null || aDataRowPublicacao["GUID_SOLBENOR_EMPRESA"] is System.DBNull);
            bool bEmpregado = (aDataRowPublicacao["GUID_SOLBENOR_EMPREGADO"] == null || aDataRowPublicacao["GUID_SOLBENOR_EMPREGADO"] is System.DBNull);

            if (!bEmpresa && !bEmpregado) {
                // Example: company GUID A and employee GUID B give
                // api/.../client/A/employee/B/document-link.
                sEndpointLink = ENDPOINT_PUBLICAR.Replace("{contactId}", aDataRowPublicacao["GUID_SOLBENOR_EMPREGADO"].ToString()).Replace("{clientId}", aDataRowPublicacao["GUID_SOLBENOR_EMPRESA"].ToString());
                retorno = iControleRequisicaoSolbenor.enviarRequisicaoJson(sEndpointLink, aDataRowPublicacao["JSON_CONTRATO"].ToString(), RequisicaoRESTFul.EMethod.POST);
            }
            else {
                retorno.codigoAdicional = -3;
            }
            // Gives 1 on success; otherwise it gives the request's codigoAdicional, or -3 when a
            // GUID is missing.
            if (retorno.sucesso)
            {
                lRetorno = 1;
            }
            else
            {
                lRetorno = retorno.codigoAdicional;
            }

            return lRetorno;
        }
    }
}
