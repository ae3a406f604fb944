/*
 * Runs a worker thread that opens a second Sybase connection for integration, then repeatedly
 * checks whether it may run, logs in and hands both connections plus the execution parameters to
 * ProcessadorIntegracaoBancaria. ProcessoThread drives the lifecycle: base connection, Inicializa,
 * the integration connection, then either one pass of NucleoProcessoThread or a loop of passes.
 * ConexaoIntegracao is shared state: Conectar assigns it, while RealizaLogin, PodeExecutar and
 * each processor read it.
 */
using System;
using System.Threading;
using ConexoesDBODBC.Sybase;
using atendimento.Enums;
using a;
using 꽷;

namespace 꽋
{
    public class ServicoIntegracaoBancaria : IntegrationWorker
    {
        #region Propriedades

        public MultiConexaoSybase ConexaoIntegracao { get; set; }

        #endregion

        #region Construtor e Destrutor

        public ServicoIntegracaoBancaria() : base()
        {
            // The client must be set here, before Inicializa and RealizaLogin cast
            // ClienteServico() to ClienteIntegracaoBancaria and ClienteRestIntegracaoBase.
            base.DefinirClienteServico(new ClienteIntegracaoBancaria());
            base.ClienteServico().꽀(new global::꽀.LogGrupo());
        }

        #endregion

        #region Métodos Virtuais

        protected override void Inicializa()
        {
            base.Inicializa();
            ((ClienteIntegracaoBancaria)base.ClienteServico()).꽀(Argumento);
        }

        protected override GeneralReturns NucleoProcessoThread()
        {
            // Short-circuit: RealizaLogin, and its session call, happens only when PodeExecutar is
            // true; if either is false the pass just waits.
            if (PodeExecutar() && this.RealizaLogin())
            {
                ProcessadorIntegracaoBancaria servico = new ProcessadorIntegracaoBancaria((ClienteIntegracaoBancaria)base.ClienteServico(), this);
                servico.ConexaoIntegracao = this.ConexaoIntegracao;
                servico.ConexaoServico = Conexao;
                servico.Parametros = new ParametrosIntegracao() { GrupoExecucao = Argumento.GrupoExecucao(), TabelaTransferencia = TransferTables.IntegrationBankingPeople };
                servico.Executar();
            }
            // Runs whether or not the processor ran, so each loop iteration in ProcessoThread is
            // paced; the return value is always Success.
            this.Aguardar();
            return GeneralReturns.Success;
        }

        protected override void ProcessoThread()
        {
            try
            {
                if (((global::꽫.ThreadAcaoBase)this).ConectarBanco())
                {
                    this.Inicializa();
                    if (Conectar())
                    {
                        // When ControleFalha is true exactly one pass runs; otherwise passes
                        // repeat until Parado reports true.
                        if (Argumento.ControleFalha())
                        {
                            this.NucleoProcessoThread();
                        }
                        else
                        {
                            while (!Argumento.Parado())
                            {
                                this.NucleoProcessoThread();
                            }
                        }
                    }
                    // Reached even when Conectar returned false, so the group is marked Stopped in
                    // that case too.
                    ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
                    this.Desconectar(Conexao);
                    this.Desconectar(ConexaoIntegracao);
                }
            }
            catch (Exception ex)
            {
                // Any exception from connecting, initialising or a pass ends the thread; it is
                // only logged here, and the finally block still runs.
                LogGeral.GravarLog(ex.Message + gv.꾕꽀(), 1, 0, SolutionCodes.None);
            }
            finally
            {
                this.Desconectar(Conexao);
                if (ConexaoIntegracao != null)
                {
                    this.Desconectar(ConexaoIntegracao);
                }
                Argumento.DefinirIntegracaoEnviada(false);
            }
        }

        protected override Boolean RealizaLogin()
        {
            ((global::꽫.ClienteRestIntegracaoBase)base.ClienteServico()).꽀(ConexaoIntegracao);
            base.ClienteServico().DefinirDestino(DestinationType.BankingPayroll, false);
            // When blocked, the reason is written to the physical error log with the thread name,
            // but the session call below still runs.
            if (ServicoBloqueado())
                global::꽀.EventLogServico.IncluirLogFisicoErro(gv.꼚꽛() + DescricaoBloqueio(), Thread.CurrentThread.Name, gv.꾕꽫(), 3, gv.꽵());
            base.ClienteServico().GarantirSessao();
            // The block state is read again after GarantirSessao, so the result reflects state
            // after the session call.
            return !ServicoBloqueado();
        }

        #endregion

        #region Metodos Locais e Privados

        private Boolean Conectar()
        {
            this.ConexaoIntegracao = new MultiConexaoSybase();
            try
            {
                ConexaoIntegracao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), gv.꾕꼻());
                ConexaoIntegracao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                // Any exception during connect is swallowed and reported as false, which makes
                // ProcessoThread skip all passes.
                return ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)ConexaoIntegracao).IsConexaoAberta();
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Desconectar(MultiConexaoSybase conexao)
        {
            ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)conexao).Desconectar();
        }

        protected virtual Boolean ServicoBloqueado()
        {
            return global::꽀.EstadoProcesso.SessaoRenovar();
        }

        protected virtual String DescricaoBloqueio()
        {
            return global::꽀.EstadoProcesso.MotivoEnvioRetido();
        }

        protected virtual Boolean PodeExecutar()
        {
            Boolean ret = false;
            // False unless the company flag query on the integration connection succeeds and finds
            // the flag set; only then is the thread-login check asked.
            if (UtilitariosSybase.IsDataCenter(ConexaoIntegracao))
            {
                ret = global::꽀.LoginServico.VerificarThreadPodeLogar(Argumento.TipoDestino(), ConexaoIntegracao);
            }
            return ret;
        }
        #endregion

    }
}
