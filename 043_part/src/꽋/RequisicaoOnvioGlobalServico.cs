/*
 * Extends the Onvio request's response check. After the base check, a BadRequest for the
 * EmpresaOnvio table becomes a success with code -5 and the group status Started. This happens
 * only if the company does not use the client portal and RegistrarEmpresaOnvioErroIgnorado returns
 * true.
 */
using System.Net;
using atendimento.Enums;
using 꽀;
using 꽫;

namespace 꽋
{
    public class RequisicaoOnvioGlobalServico : 꽇.AtendimentoOnvioMethods
    {
        protected override void CheckServerResponse(꽀.ResultadoOperacao execution, 꽀.RespostaRestServico response, 꽷.ContaIntegracao account)
        {
            꽀.InteracaoBancoServico validator = new 꽀.InteracaoBancoServico(((꽫.ClienteRestIntegracaoBase)this).꽰());
            base.CheckServerResponse(execution, response, account);

            // The callers' unqualified 꽰() here is the job's parameters (the client's 꽿꾆); the
            // base's 꽰() (as ((꽫.ClienteRestIntegracaoBase)this).꽰() above) is the connection.
            if (((꽀.DadosAcaoServico)this.꽿꾆).Tabela().Tabela() == atendimento.Enums.TransferTables.EmpresaOnvio &&
                response.GetStatusCode() == HttpStatusCode.BadRequest &&
                !validator.EmpresaUsaPortalDoCliente(((꽀.DadosAcaoServico)this.꽿꾆).CodigoEmpresa()) &&
                validator.RegistrarEmpresaOnvioErroIgnorado(this.꽿꾆))
            {
                // The && chain stops at the first false test, so RegistrarEmpresaOnvioErroIgnorado
                // runs only after the other three tests pass.
                this.꾅().AtualizarStatusGrupo(ExecutionGroupStatus.Started);
                execution.DefinirSucesso(true);
                execution.DefinirCodigo(-5L);
            }
        }
    }
}
