/*
 * Follows a server state stored in a single-row status table and makes the kernel and the update
 * process manager match it. The first behavior run that has a connection stores Iniciado.
 * ProcessarEstados then polls the stored value about every five seconds, acts on Iniciar, Parar
 * and Aguardar, writes back the resulting state and keeps the last handled value in ESTADO.
 * Changes to ESTADO are broadcast through a static event. Aguardar also disconnects from the
 * database, waits for a period read from the database and reconnects before starting the kernel
 * again.
 */
using Servicos;
using System;
using System.Threading;
using OnvioMessengerCommons.Database.Tables;
using AgenteExecucaoAssistente.Enums;
using System.Data;

namespace AgenteExecucaoAssistenteVirtual
{
    class AgenteServidor : Agente
    {
        private Launcher LauncherExecucao { get; set; }
        /// <summary>
        /// Static, so subscribers receive changes from every instance and stay attached until they
        /// are removed.
        /// </summary>
        public static event EventHandler<Estado> OnEstadoChanged;
        /// <summary>
        /// Ensures the initial Iniciado write happens only on the first run that has a connection.
        /// </summary>
        private bool _iniciadoUmaVez = false;

        public AgenteServidor(string id) : base(id)
        {
        }

        public void DefinirLauncher(Launcher launcher)
        {
            LauncherExecucao = launcher;
        }

        #region Estado

        /// <summary>
        /// Last state handled in memory; it starts at Nulo, so the first stored non-Nulo value
        /// always differs from it.
        /// </summary>
        private Estado _estado = Estado.Nulo;

        private Estado ESTADO
        {
            get { return _estado; }
            set
            {
                // Every assignment raises the event, even when the value is unchanged.
                _estado = value;
                NotificarEstado(value);
            }
        }

        private void NotificarEstado(Estado estado)
        {
            OnEstadoChanged?.Invoke(this, estado);
        }

        private Estado GetEstado()
        {
            Estado estado = Estado.Nulo;

            ConexoesDBODBC.Util.ODBCManager odbcManager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = Resources.ESTADO_SERVIDOR,
                TableName = Resources.STATUS
            };

            try
            {
                using (DataSet dataSet = Conexao.Connection.GetDataSet(odbcManager))
                {
                    if (dataSet.Tables[Resources.STATUS].Rows.Count > 0)
                    {
                        // The first column of the first row is formatted with
                        // Resources.FORMAT_STATUS and then parsed by enum name or number. With no
                        // rows or a query error the result stays Nulo; a failed parse gives the
                        // enum's default value.
                        Enum.TryParse(String.Format(Resources.FORMAT_STATUS, dataSet.Tables[Resources.STATUS].Rows[0][0]), out estado);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the result stays Nulo and the current
                // ProcessarEstados pass ends.
                _logger.Log(Resources.ErrorGetEstado, Resources.FalhaAObterEstado, ex);
            }

            return estado;
        }

        private void SetEstado(Estado estado)
        {
            ConexoesDBODBC.Util.ODBCManager odbcManager = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = Resources.ESTADO_SERVIDOR,
                TableName = Resources.STATUS
            };

            try
            {
                using (DataSet dataSet = Conexao.Connection.GetDataSet(odbcManager))
                {
                    if (dataSet.Tables[Resources.STATUS].Rows.Count > 0)
                    {
                        // Writes the enum into the first column of the existing row, or adds a row
                        // when the table is empty, so the table keeps a single status row.
                        dataSet.Tables[Resources.STATUS].Rows[0][0] = estado;
                        Conexao.Connection.UpdateDataSet(dataSet, odbcManager, false);
                    }
                    else
                    {
                        var newrow = dataSet.Tables[Resources.STATUS].NewRow();
                        newrow[0] = estado;
                        dataSet.Tables[Resources.STATUS].Rows.Add(newrow);
                        Conexao.Connection.UpdateDataSet(dataSet, odbcManager, false);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorSetEstado, Resources.FalhaAoAtualizarStatus, ex);
            }
        }

        protected override void Comportamento()
        {
            try
            {
                // When Conexao is null, neither the initial write nor the polling happens.
                if (!_iniciadoUmaVez && Conexao != null)
                {
                    SetEstado(Estado.Iniciado);
                    _iniciadoUmaVez = true;
                }

                ProcessarEstados();
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorComportamentoSrv, Resources.FalhaAoProcessarEstadoSrv, ex);
            }
        }

        private void ProcessarEstados()
        {
            if (Conexao == null)
                return;

            while (!Finalizado())
            {
                Estado e = GetEstado();
                // Returns when nothing new is stored, meaning a Nulo read or the state already
                // handled. E.g. after the initial Iniciado write ESTADO is still Nulo, so the
                // first pass reads Iniciado, matches no case and records it; the next read of
                // Iniciado then returns.
                if (e == Estado.Nulo || e == ESTADO)
                    return;

                switch (e)
                {
                    // After this case the table holds Iniciado while ESTADO becomes Iniciar, so
                    // the next pass reads Iniciado, runs no case and records it, and the read
                    // after that ends the loop.
                    case Estado.Iniciar:
                        _logger.Log(Resources.IniciarEstadoSrv, Resources.IniciarServidor);
                        // Clears the timestamp table before the kernel starts.
                        DeleteTmpTimestampFile();
                        _logger.Log(Resources.StartKernel, Resources.StartKernelSrv);
                        _logger.Log(Resources.ConvertKernel, Resources.ConvertKernelSrv);
                        Kernel.Start(LauncherExecucao);
                        _logger.Log(Resources.StartKernelFinishedSrv, Resources.KernelIniciadoSrv);
                        SetEstado(Estado.Iniciado);
                        ProcessManagerAtualiza.Start();
                        break;
                    case Estado.Parar:
                        _logger.Log(Resources.StopKernel, Resources.PararServidor);
                        Kernel.Stop();
                        _logger.Log(Resources.StoppedKernel, Resources.ServidorParado);
                        SetEstado(Estado.Parado);
                        ProcessManagerAtualiza.Stop();
                        break;
                    case Estado.Aguardar:
                        _logger.Log(Resources.WaitingStopKernel, Resources.PararServidorPoisSeraColocado);
                        // Set before the kernel stops so that subscribers learn of the stop right
                        // away; the assignment after the switch overwrites it.
                        ESTADO = Estado.Parar;
                        _logger.Log(Resources.SingalToKernel, Resources.DesligarKernelSrv);
                        Kernel.Stop();
                        _logger.Log(Resources.KernelStopped, Resources.ServidorParado);
                        SetEstado(Estado.Aguardando);
                        _logger.Log(Resources.StopListenning, Resources.DesligarListerDoBanco);
                        // The database is disconnected here and reconnected inside
                        // AguardarTempoSegs.
                        Conexao.DisconnectDatabase();
                        ProcessManagerAtualiza.Stop();
                        _logger.Log(Resources.StartListenningNotify, Resources.IniciarListenerNotifcSrv);
                        _logger.Log(Resources.WaitngStartNotify, Resources.AguardarSolicitacaoDoSrvParaIniciarNotific);

                        // Waits for the read timestamp value times 90 seconds and then reconnects.
                        // If reconnection fails it throws, leaving the kernel stopped and the
                        // stored state Aguardando, and Comportamento catches the exception.
                        AguardarTempoSegs(ObterTimeStampMic());

                        _logger.Log(Resources.Starting, Resources.IniciarAteAMicStartar);
                        // The loop then records Iniciar in ESTADO, so the next pass treats the
                        // Iniciado written below as a new value.
                        e = Estado.Iniciar;
                        _logger.Log(Resources.ConvertingTerminal, Resources.IniciandoKernelSrv);
                        Kernel.Start(LauncherExecucao);
                        _logger.Log(Resources.KernelStarted, Resources.KernelSerOperanteSrv);
                        ProcessManagerAtualiza.Start();
                        SetEstado(Estado.Iniciado);
                        _logger.Log(Resources.WaitingToStoppppp, Resources.AguardandoServidorDesligarMic);        
                        break;
                }
                // Records the handled state even when no case matched, as with Iniciado or Parado
                // read back from the table.
                ESTADO = e;
                Aguardar();
            }
        }

        #endregion

        #region Conexão

        private void AguardarTempoSegs(long Tempo_Segs)
        {
            long contagem = 0;

            long TEMPO_SEGUNDOS_ABORTAR = 600; //10 Min
            long TEMPO_SEGUNDOS_FIM_ABORTAR = 24 * 3600; //24 Horas

            long contagemFim = 0;

            bool connected = false;

            // Each unit of the argument stands for 90 one-second steps; e.g. 4 gives 360 seconds,
            // and 0 skips the wait.
            var tempo = Tempo_Segs * 90;

            while (contagem < tempo)
            {
                // Returns early, without reconnecting, as soon as the agent is finishing.
                if (Finalizado()) return;
                contagem++;
                System.Threading.Thread.Sleep(1000);
            }

            if (!Finalizado())
            {
                try
                {
                    Conexao.ConnectDatabase();
                    connected = true;
                }
                catch (Exception ex)
                {
                    _logger.ErrorLog(Resources.ErrorAguardarTempoSegs, Resources.AvisoErrorTryConectBank, ex);
                }

                // After a failed first connection, one attempt is made every 600 seconds. Retrying
                // stops after 24 hours counted in contagemFim, or when the agent is finishing.
                if (!connected)
                {
                    contagem = 0;

                    while (!connected)
                    {
                        if (contagemFim >= TEMPO_SEGUNDOS_FIM_ABORTAR || Finalizado())
                        {
                            break;
                        }

                        if (contagem >= TEMPO_SEGUNDOS_ABORTAR)
                        {
                            contagem = 0;

                            try
                            {
                                Conexao.ConnectDatabase();
                                connected = true;
                            }
                            catch (Exception ex)
                            {
                                _logger.ErrorLog(Resources.ErrotTimeToAbort, string.Format(Resources.FormatTryConectBank, contagemFim, TEMPO_SEGUNDOS_FIM_ABORTAR), ex);
                            }
                        }

                        contagem++;
                        contagemFim++;

                        System.Threading.Thread.Sleep(1000);
                    }
                }

                // Throws when no attempt succeeded, including when the loop was left because the
                // agent is finishing.
                if(!connected)
                    throw new Exception(Resources.UnabletoEstablishConnectionWithDatabase);
                
                // contagemFim holds the seconds spent retrying; it is 0 when the first attempt
                // succeeded.
                _logger.Log(Resources.Connected, string.Format(Resources.TimeToConectBank, contagemFim));
            }
        }

        private long ObterTimeStampMic()
        {
            long timestamp = 0;

            // Without a connection the wait length is 0.
            if (Conexao == null)
                return 0;

            try
            {
                string query = Resources.ObterUltimaTimestamp;
                ConexoesDBODBC.Util.ODBCManager odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = query,
                    TableName = Resources.UltimaTimestamp
                };

                odbcManager.AddArgumentsValue(Resources.PONTUACAO4, Resources.ValorArgumento1);
                odbcManager.AddArgumentsValue(Resources.ArgValue, Resources.ValorArgumento2);

                using (DataSet dataSet = Conexao.Connection.GetDataSet(odbcManager))
                {
                    if (dataSet.Tables[Resources.UltimaTimestamp].Rows.Count > 0)
                    {
                        // The value is converted with ToInt32 before being widened to long, so a
                        // value outside the int range throws; errors are logged and rethrown to
                        // the Aguardar case.
                        timestamp = System.Convert.ToInt32(dataSet.Tables[Resources.UltimaTimestamp].Rows[0][Resources.ColunaTimestamp]);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErrorObterTimeStampMic, Resources.ERRO_OBTER_TIMESTAMP, ex);
                throw;
            }

            return timestamp;
        }

        /// <summary>
        /// Pause between polls: up to five one-second sleeps, ending early when the agent is
        /// finishing.
        /// </summary>
        private void Aguardar()
        {
            long contagem = 0;
            long TEMPO_SEGUNDOS = 5;

            while (contagem < TEMPO_SEGUNDOS)
            {
                if (Finalizado()) return;
                contagem++;
                System.Threading.Thread.Sleep(1000);
            }
        }

        private void DeleteTmpTimestampFile()
        {
            try
            {
                // Runs Resources.SELETE_ALL as a command against the NewChatbotExecutionControl
                // table; failures are only logged, so the start continues.
                var query = Resources.SELETE_ALL;

                ConexoesDBODBC.Util.ODBCManager odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = query.ToString(),
                    TableName = Resources.NewChatbotExecutionControl
                };

                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)Conexao.Connection).ExecuteCommand(odbcManager, false);
            }
            catch (Exception ex)
            {
                _logger.Log(Resources.ErroLimparTabela, Resources.FalhaaoLimparTabelaTimestamp, ex);
            }
        }

        #endregion
    }
}
