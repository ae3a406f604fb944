using ConexoesDBODBC.Sybase;
using System;
using System.Threading;
using 꾈;


namespace 꽒
{
    /// <summary>
    /// Watchdog that runs on its own thread. Each minute, while no deletion is running, it rechecks
    /// the rules and sets Cancelado when they fail. The orchestrator reads that flag between its
    /// steps.
    /// </summary>
    public class ControleExecucaoExclusaoAuditoria
    {
        /// <summary>
        /// Tempo de execução do loop infinito (60 seg.)
        /// </summary>
        private const int TempoEsperaLoop = 1000 * 60;

        /// <summary>
        /// Token para cancelar a Task
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Conexão de Banco de Dados
        /// </summary>
        private readonly MultiConexaoSybase _conexao;

        /// <summary>
        /// Classe responsável pela verificação das regras da exclusão.
        /// </summary>
        private readonly RegrasExclusaoHistoricoAuditoria _regrasExclusao;

        /// <summary>
        /// Nome da Thread
        /// </summary>
        private const string NomeThread = "Thread Controle de Execução da Exclusão da Auditoria";

        /// <summary>
        /// Indica se o processo da exclusão deve ser cancelado
        /// </summary>
        private bool _cancelado;

        /// <summary>
        /// Indica se o processo da exclusão está em execução
        /// </summary>
        private bool _emExecucao;

        /// <summary>
        /// Indica se a regra TESTE foi finalizada
        /// </summary>
        private bool _regraTesteFinalizada;

        /// <summary>
        /// Thread de Controle responsável pela execução da exclusão
        /// </summary>
        /// <param name="cancellationTokenSource">Token para cancelar a Task</param>
        /// <param name="conexao">Conexão do Banco de Dados</param>
        /// <param name="regrasExclusao">Verificação das regras da exclusão</param>
        public ControleExecucaoExclusaoAuditoria(CancellationTokenSource cancellationTokenSource, MultiConexaoSybase conexao, RegrasExclusaoHistoricoAuditoria regrasExclusao)
        {
            _cancellationTokenSource = cancellationTokenSource;
            _conexao = conexao;
            _regrasExclusao = regrasExclusao;
        }

        /// <summary>
        /// Cria a thread de controle
        /// </summary>
        /// <returns>Thread de Controle da exclusão</returns>
        public Thread CriarThread() => new Thread(Executar) { Name = a.gv.꼾꽩() };

        /// <summary>
        /// Indica se o processo da exclusão deve ser cancelado
        /// </summary>
        public bool Cancelado { get => _cancelado; set => _cancelado = value; }

        /// <summary>
        /// Indica se o processo da exclusão está em execução
        /// </summary>
        public bool EmExecucao { get => _emExecucao; set => _emExecucao = value; }

        /// <summary>
        /// Indica se a regra TESTE foi finalizada
        /// </summary>
        public bool RegraTesteFinalizada { get => _regraTesteFinalizada; private set => _regraTesteFinalizada = value; }

        /// <summary>
        /// Loop responsável pelo controle da exclusão
        /// </summary>
        public void Executar()
        {
            try
            {
                while (!_cancellationTokenSource.IsCancellationRequested)
                {
                    // The sleep comes first, so the first rules check happens one minute after the
                    // thread starts.
                    Thread.Sleep(TempoEsperaLoop);

                    if (EmExecucao) //Se a exclusão estiver sendo executada, aguarda mais 1 min.
                    {
                        RegraTesteFinalizada = true;
                    }
                    else //Se a exclusão estiver parada, verifica as regras para indicar o cancelamento
                    {
                        // Cleared before the database query, so an orchestrator waiting on this
                        // flag stays blocked until the query returns.
                        RegraTesteFinalizada = false;

                        // Rules that fail while nothing is running mark the next run as cancelled.
                        // Passing rules clear the mark.
                        bool regrasValidas;
                        try { regrasValidas = _regrasExclusao.VerificarRegras(); }
                        catch (Exception) { regrasValidas = false; }
                        if (!regrasValidas)
                        {
                            RegraTesteFinalizada = true;
                            Cancelado = true;
                        }
                        else
                        {
                            RegraTesteFinalizada = true;
                            Cancelado = false;
                        } 
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
