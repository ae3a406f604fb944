/*
 * Portal API connector. Each session call creates a new GerenciadorSessao, whose ObterSessoes
 * returns the static GerenciadorSessaoBase.Sessoes list. The failure, running and interval state
 * are written to the static Globais and ControleConexao, which ConexaoApi shares. As a result, a
 * portal connector and an ordinary one read and overwrite the same values.
 */
namespace Conectores
{
    using atendimento.Enums;
    using Persistencia;
    using ServicoAtendimento;

    public class ConexaoApiPortal : ConexaoBase
    {
        public override Sessao ObterSessaoAtual()
        {
            return new GerenciadorSessao().ObterSessaoAtual();
        }

        protected override Sessao ObterSessaoTransferencia()
        {
            Sessao retorno;
            // Looks up the session by the code stored on the transfer record, not the current
            // session.
            retorno = new GerenciadorSessao().ObterSessao(ObterRegistro().ObterCodigoSessao());
            return retorno;
        }

        protected override GeneralReturns Autenticar(int tentativa = 0)
        {
            // GerenciadorSessao's override replaces this true with false before calling its base,
            // so authenticating here does not save the session; SalvarSessao does that explicitly.
            return new GerenciadorSessao().Autenticar(ObterConexao(), tentativa, true);
        }

        protected override Sessao ObterSessao(int codigo)
        {
            return new GerenciadorSessao().ObterSessao(codigo);
        }

        protected override void DefinirFalha(bool valor)
        {
            Globais.Error_MovimentacaoMensal_FolhaStatusPreenchido = valor;
        }

        protected override bool EmExecucao()
        {
            return ControleConexao.EmExecucao;
        }

        protected override void DefinirEmExecucao(bool valor)
        {
            ControleConexao.EmExecucao = valor;
        }

        protected override void DefinirIntervalo(long valor)
        {
            ControleConexao.Intervalo = valor;
        }

        protected override void SalvarSessao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, Sessao sessao)
        {
            new GerenciadorSessao().Salvar(conexao, sessao, true);
        }

        protected override int ObterLimiteTentativas()
        {
            // Allows ten attempts.
            return 10;
        }
    }
}
