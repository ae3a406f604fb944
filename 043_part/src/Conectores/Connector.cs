/*
 * Defines the groupers and the ordinary API connector. Each grouper's constructor registers steps
 * and connectors. A derived constructor runs after its base one, so the base's connector is
 * registered first, followed by the derived grouper's own. Connectors record failure in the static
 * Globais flag, and groupers read that same flag in PossuiFalha. Both families take their
 * environment from Globais.Cliente_AmbienteDados.
 */
namespace Conectores
{
    using atendimento.Enums;
    using Nucleo;
    using Persistencia;
    using ServicoAtendimento;

    /// <summary>
    /// Portal family root. It adds ConexaoApiPortal, and both failure and environment come from
    /// Globais.
    /// </summary>
    public class AgrupadorPortal : AgrupadorPortalBase
    {
        public AgrupadorPortal()
        {
            this.AdicionarConector(new ConexaoApiPortal());
        }

        protected override bool PossuiFalha()
        {
            return Globais.Error_MovimentacaoMensal_FolhaStatusPreenchido;
        }

        protected override string ObterAmbiente()
        {
            return Globais.Cliente_AmbienteDados;
        }
    }

    public class AgrupadorPortalRegistros : AgrupadorPortal
    {
        public AgrupadorPortalRegistros()
        {
            this.AdicionarEtapa(new EtapaRegistros());
            // This grouper ends up with two connectors: ConexaoApiPortal from the parent
            // constructor, then ConectorRegistroUnico.
            this.AdicionarConector(new ConectorRegistroUnico());
        }

        protected override bool PodeProcessar(Transferencia transferencia)
        {
            // A new rule is built on the grouper's connection for each transfer checked. Transfers
            // it rejects are not processed by this grouper.
            RegraRegistroUnico models = new RegraRegistroUnico(Conexao);

            return models.Validar(transferencia);
        }

        protected override bool UtilizaApi()
        {
            // Whether the API is used depends only on the configuration switch, checked at each
            // call.
            return ConfiguracaoApi.Habilitada();
        }
    }

    public class AgrupadorExclusao : Agrupador
    {
        public AgrupadorExclusao()
        {
            this.AdicionarEtapa(new Integracao.EtapaExclusao());
            // Holds ConexaoApi from Agrupador plus ConectorExclusao.
            this.AdicionarConector(new ConectorExclusao());
        }

        protected override bool PodeProcessar(Transferencia transferencia)
        {
            RegraExclusao models = new RegraExclusao(Conexao);

            return models.Validar(transferencia);
        }

        protected override bool UtilizaApi()
        {
            return ConfiguracaoApi.Habilitada();
        }
    }

    public class AgrupadorEmpresa : Agrupador
    {
        /// <summary>
        /// Adds no step and no PodeProcessar override, only the company connector after the
        /// inherited ConexaoApi.
        /// </summary>
        public AgrupadorEmpresa()
        {
            this.AdicionarConector(new ConectorEmpresa());
        }

        protected override bool UtilizaApi()
        {
            return ConfiguracaoApi.Habilitada();
        }
    }

    /// <summary>
    /// Root of the non-portal groupers. It registers ConexaoApi, and its initial session is the
    /// current one from GerenciadorSessao.
    /// </summary>
    public class Agrupador : Integracao.AgrupadorBase
    {
        public Agrupador()
        {
            this.AdicionarConector(new ConexaoApi());
        }

        protected override bool PossuiFalha()
        {
            return Globais.Error_MovimentacaoMensal_FolhaStatusPreenchido;
        }

        protected override string ObterAmbiente()
        {
            return Globais.Cliente_AmbienteDados;
        }

        protected override Sessao ObterSessaoInicial()
        {
            return new GerenciadorSessao().ObterSessaoAtual();
        }
    }

    public class AgrupadorPadrao : Agrupador
    {
        public AgrupadorPadrao()
        {
            // Registers only the default step; the connector comes from Agrupador.
            this.AdicionarEtapa(new Integracao.EtapaPadrao());
        }
    }

    /// <summary>
    /// Matches ConexaoApiPortal override for override, including the limit of ten attempts, but
    /// derives from Integracao.ConexaoApiBase.
    /// </summary>
    public class ConexaoApi : Integracao.ConexaoApiBase
    {
        public override Sessao ObterSessaoAtual()
        {
            return new GerenciadorSessao().ObterSessaoAtual();
        }

        protected override Sessao ObterSessaoTransferencia()
        {
            return new GerenciadorSessao().ObterSessao(ObterRegistro().ObterCodigoSessao());
        }

        protected override GeneralReturns Autenticar(int tentativa = 0)
        {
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
            return 10;
        }
    }
}
