/*
 * Fills in GerenciadorSessaoBase's hooks: service, client and scope come from constants,
 * descriptions and details from Nucleo.Mensagens, and sessions from the static shared list.
 */
namespace Persistencia
{
    using System.Collections.Generic;
    using atendimento.Enums;
    using ServicoAtendimento;

    public class GerenciadorSessao : GerenciadorSessaoBase
    {
        protected override string ObterServico()
        {
            return Constantes.Sessao.Servico;
        }

        protected override string ObterCliente()
        {
            return Constantes.Sessao.Cliente;
        }

        protected override string ObterEscopo()
        {
            return Constantes.Sessao.Escopo;
        }

        protected override List<Sessao> ObterSessoes()
        {
            return GerenciadorSessaoBase.Sessoes;
        }

        protected override string ObterDescricao(int codigo)
        {
            return Nucleo.Mensagens.ObterDescricao(codigo);
        }

        protected override string ObterDetalhe(int codigo)
        {
            return Nucleo.Mensagens.ObterDetalhe(codigo);
        }

        public override GeneralReturns Autenticar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, int tentativa = 0, bool salvar = true)
        {
            // Ignores the caller's salvar argument and always passes false. Both connectors pass
            // true, so saving happens only through Salvar.
            return base.Autenticar(conexao, tentativa, false);
        }
    }
}
