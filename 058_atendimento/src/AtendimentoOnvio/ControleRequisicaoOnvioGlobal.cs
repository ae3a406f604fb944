/*
 * Extends the Onvio request error check. After the base handling, a BadRequest on the company
 * transfer table becomes a success when the company does not use the client portal and the ignored
 * error is recorded.
 */
using ConexoesDBODBC;
using System.Net;
using atendimento;
using atendimento.Enums;
using atendimento.AtendimentoSolbenor;

namespace atendimento.AtendimentoOnvio
{
	public class ControleRequisicaoOnvioGlobal : ControleRequisicaoOnvio
    {
        protected override void verificaErroRequisicao(Retorno aRetorno, RequisicaoRESTFulResposta aResposta, SolbenorCredentialsUsuario aOnvioCredentialsUsuario)
        {
            InteracaoBanco oBanco = new InteracaoBanco(iConexao);
            base.verificaErroRequisicao(aRetorno, aResposta, aOnvioCredentialsUsuario);

            // && evaluates left to right, so registraEmpresaOnvioErroIgnorado runs only when the
            // first three conditions hold.
            if (iDadosAcaoOnvio.iDadosTabela.iTransferTables == TransferTables.EmpresaOnvio && aResposta.StatusCode == HttpStatusCode.BadRequest && !oBanco.isEmpresaUsaPortalDoCliente(iDadosAcaoOnvio.ilCodigoEmpresa) && oBanco.registraEmpresaOnvioErroIgnorado(iDadosAcaoOnvio))
            {
                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
                aRetorno.sucesso = true;
                aRetorno.codigoAdicional = -5;
            }
        }
    }
}
