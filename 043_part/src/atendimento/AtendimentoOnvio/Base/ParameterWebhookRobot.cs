using atendimento.AtendimentoOnvio.Custos.Banco;
using ConexoesDBODBC.Sybase;

namespace atendimento.AtendimentoOnvio.Base
{
    /// <summary>
    /// The robot the URL-short services post with (the window's supervisor credentials): the
    /// service's account with its token (꽷.ContaIntegracao, its web service access) and the office's session
    /// settings (its modules).
    /// </summary>
    public class ParameterWebhookRobot
    {
        private readonly 꽷.ContaIntegracao conta;
        private readonly Sessao parametros;

        public ParameterWebhookRobot(꽷.ContaIntegracao pConta, DadosSessaoCompany pSessao)
        {
            this.conta = pConta;
            this.parametros = new Sessao(pSessao);
        }

        /// <summary>The robot for an account, with the office's session read from the database.</summary>
        public static ParameterWebhookRobot Carregar(MultiConexaoSybase pConexao, 꽷.ContaIntegracao pConta)
        {
            return new ParameterWebhookRobot(pConta, new ConfiguracaoRepository(pConexao).ObterSessao());
        }

        public 꽷.ContaIntegracao Webservice()
        {
            return this.conta;
        }

        public Sessao Parameters()
        {
            return this.parametros;
        }

        /// <summary>Whether the robot may work: it has an account and the office has the cost module.</summary>
        public bool Enabled()
        {
            return this.conta != null && this.parametros.PossuiModuloCustos();
        }

        /// <summary>
        /// Holds the robot back after the platform refused it: its token is dropped, so the next
        /// request gets a new one.
        /// </summary>
        public void Delay()
        {
            if (this.conta != null)
            {
                this.conta.꽿();
            }
        }

        /// <summary>The office's session settings the robot works under.</summary>
        public class Sessao
        {
            private readonly DadosSessaoCompany dados;

            public Sessao(DadosSessaoCompany pDados)
            {
                this.dados = pDados;
            }

            public bool PossuiModuloCustos()
            {
                return this.dados != null && this.dados.PossuiModuloCustos == true;
            }
        }
    }
}
