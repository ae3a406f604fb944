using System;
using System.ServiceProcess;
using System.Threading;
using AcoesADM;

namespace wfa_gerenciador_atualizacoes
{
    /// <summary>
    /// Controls the update manager service through the Service Control Manager; its start type and
    /// logon account are changed through the administrator helper (017's AcoesADM). Where there is
    /// no Service Control Manager (Mono), the service reads as not started and starting or stopping
    /// it throws.
    /// </summary>
    public class GerenciaServico
    {
        public const string NomeServico = "ServicoGerenciadorAtualizacao";

        /// <summary>Raised from a timer thread when the service status read differs from the last one.</summary>
        public event EventHandler<ServiceStatusChangedEventArgs> StatusServicoMudou;

        private Timer monitoramento;
        private string ultimoStatus;

        public void IniciarMonitoramento()
        {
            ultimoStatus = LeStatus();
            if (monitoramento == null)
                monitoramento = new Timer(VerificaStatus, null, 2000, 2000);
        }

        public void PararMonitoramento()
        {
            monitoramento?.Dispose();
            monitoramento = null;
        }

        private void VerificaStatus(object estado)
        {
            string status = LeStatus();
            if (status == ultimoStatus)
                return;
            ultimoStatus = status;
            StatusServicoMudou?.Invoke(this, new ServiceStatusChangedEventArgs
            {
                NomeServico = NomeServico,
                NovoStatus = status,
                ServicoIniciado = status == ServiceControllerStatus.Running.ToString()
            });
        }

        private static string LeStatus()
        {
            try
            {
                using (var servico = new ServiceController(NomeServico))
                    return servico.Status.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public bool verificaServicoIniciado()
        {
            return LeStatus() == ServiceControllerStatus.Running.ToString();
        }

        public void IniciaServico()
        {
            using (var servico = new ServiceController(NomeServico))
            {
                servico.Start();
                servico.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
            }
        }

        public void PausaServico()
        {
            using (var servico = new ServiceController(NomeServico))
            {
                servico.Stop();
                servico.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
            }
        }

        public void defineTipoInicializacao(bool automatica)
        {
            Acao acao = new Acao(GerenciaExecucaoAcoesADM.DEFINIR_INICIALIZACAO_SERVICO);
            acao.adicionarParametro(GerenciaExecucaoAcoesADM.PARAMETRO_SERVICO, NomeServico);
            acao.adicionarParametro(GerenciaExecucaoAcoesADM.PARAMETRO_INICIALIZACAO_AUTOMATICA, automatica ? "1" : "0");
            ExecutaAcao(acao);
        }

        /// <summary>Sets the logon account of the service; the password goes encrypted, as in ucConfiguracao.</summary>
        public void AlterarServico(string servico, string usuario, string senha, int usarConfiguracaoAcessoRede)
        {
            Acao acao = new Acao(GerenciaExecucaoAcoesADM.DEFINIR_LOGON_SERVICO);
            acao.adicionarParametro(GerenciaExecucaoAcoesADM.PARAMETRO_USUARIO, usuario);
            acao.adicionarParametro(GerenciaExecucaoAcoesADM.PARAMETRO_SENHA, string.IsNullOrEmpty(senha) ? "" : new Criptografia.Senha().Criptografa(senha));
            acao.adicionarParametro(GerenciaExecucaoAcoesADM.PARAMETRO_SERVICO, servico);
            ExecutaAcao(acao);
        }

        private static void ExecutaAcao(Acao acao)
        {
            GerenciaExecucaoAcoesADM execucao = new GerenciaExecucaoAcoesADM();
            execucao.adicionarAcao(acao);
            execucao.isDiretorioAplicacao = AppDomain.CurrentDomain.BaseDirectory;
            int retorno = execucao.executarAcoesADM();
            if (retorno != GerenciaExecucaoAcoesADM.SUCESSO)
                throw new Exception("AcoesADM: " + retorno);
        }
    }
}
