/*
 * Global legacy controller that adds one rule after the inherited error handling. For a company
 * table, a Bad Request response for a company that uses neither the client portal nor the employee
 * portal is recorded as an ignored error. That response is then reported as success with
 * additional code -5, and the group status is set to Started.
 */
using System.Net;
using ConexoesDBODBC;
using atendimento.Enums;

namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    public class ControleRequisicaoSolbenorGlobalDALegado : ControleRequisicaoSolbenorDALegado
    {
        protected override void verificaErroRequisicao(Retorno aRetorno, RequisicaoRESTFulResposta aResposta, SolbenorCredentialsUsuario aSolbenorCredentialsUsuario)
        {
            InteracaoBanco lInteracaoBanco = new InteracaoBanco(iConexao);
            base.verificaErroRequisicao(aRetorno, aResposta, aSolbenorCredentialsUsuario);

            // The conditions are checked in order and stop at the first false one.
            // registraEmpresaOnvioErroIgnorado therefore runs only when all earlier checks pass,
            // and its result still decides whether the override applies.
            if (iDadosAcaoOnvio.iDadosTabela.iTransferTables == TransferTables.EmpresaSolbenor &&
                aResposta.StatusCode == HttpStatusCode.BadRequest &&
                !lInteracaoBanco.isEmpresaUsaPortalDoCliente(iDadosAcaoOnvio.ilCodigoEmpresa) &&
                !lInteracaoBanco.isEmpresaUsaPortalDoEmpregado(iDadosAcaoOnvio.ilCodigoEmpresa) &&
                lInteracaoBanco.registraEmpresaOnvioErroIgnorado(iDadosAcaoOnvio))
            {
                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
                aRetorno.sucesso = true;
                aRetorno.codigoAdicional = -5;
            }
        }

    }
}
