using atendimento.Enums;
using Newtonsoft.Json;

namespace atendimento.Servicos
{
    /// <summary>
    /// The audit deletion of one asynchronous audit table at Receita Integra: it asks the service
    /// (through the thread's client) to delete that table's audit records and answers Success on a
    /// 2xx answer, RetryRequest otherwise. The address is in the service's hidden texts.
    /// </summary>
    public class ServicoExclusaoAuditoriaReceita : ServicoBase
    {
        public override GeneralReturns Executar(DestinationType destino)
        {
            Inicializar();
            atendimento.Threads.TabelaAuditoria tabela = this.ConfiguracaoServico.Tabela;
            string corpo = JsonConvert.SerializeObject(new { tabela = tabela == null ? null : tabela.Nome });
            ResultadoRequisicao resultado = this.Cliente.Enviar(TextosServicos.UrlExclusaoAuditoriaReceita(), corpo, HttpRequestHelper.EMethod.POST, true);
            if (resultado.IsSucesso())
            {
                return GeneralReturns.Success;
            }
            this.ConfiguracaoServico.DefinirErro(true);
            this.Retorno.AdicionarMensagem(TextosServicos.ErroExclusaoAuditoriaReceita() + ((RespostaServico)resultado.ObterRetorno()).Conteudo, 1L, 0L, SolutionCodes.None);
            return GeneralReturns.RetryRequest;
        }
    }
}
