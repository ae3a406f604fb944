/*
 * Runs a long-lived loop that connects to a Sybase multi-connection and then, on each cycle,
 * finalizes pending sends, handles a backup-status report and a monthly collection, and waits.
 * Each job is gated by schedule windows, registry override flags and a tracking controller, and
 * all of them share one connection. State kept across cycles (pararSolicitado, backupEnviado,
 * mesPendente) lets a send that succeeded but was not confirmed be confirmed later without sending
 * again. Executar blocks until Parar or the cancellation token ends the loop.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using System;
using System.Data;
using System.Globalization;
using System.Threading;

namespace 꽒
{
    public class ColetaAtendimento
    {
        /// <summary>
        /// Builds the concrete collaborators. envio and controle receive the same conexao, so they
        /// use the connection that Conectar opens later in Executar.
        /// </summary>
        public ColetaAtendimento(CancellationTokenSource cancelamento)
        {
            this.cancelamento = cancelamento;
            conexao = new MultiConexaoSybase();
            coletor = new DorleVexCore.Atendimento.ConsultasExportacao();
            agenda = new TorreTro.Acoes.JanelaManutencaoMensal();
            envio = new 꽇.EnvioColetaAtendimento(conexao);
            controle = new 꽇.ControleColetaAtendimento(conexao);
            agendaBackup = CriarAgendaBackup();
        }

        /// <summary>
        /// Injectable constructor. When controle or agendaBackup is null it falls back to the
        /// defaults, but conexao is always created here and is never passed in.
        /// </summary>
        public ColetaAtendimento(
            CancellationTokenSource cancelamento,
            atendimento.Compartilhados.Interfaces.IExecutorAutomatico coletor,
            TorreTro.Acoes.IJanelaExecucao agenda,
            atendimento.Compartilhados.Interfaces.IEnvioProtocoloWSS envio,
            atendimento.Compartilhados.Interfaces.IAcompanhadorAtendimento controle = null,
            TorreTro.Acoes.IJanelaLiberacao agendaBackup = null)
        {
            this.cancelamento = cancelamento;
            conexao = new MultiConexaoSybase();
            this.coletor = coletor;
            this.agenda = agenda;
            this.envio = envio;
            this.controle = controle ?? new 꽇.ControleColetaAtendimento(conexao);
            this.agendaBackup = agendaBackup ?? CriarAgendaBackup();
        }
        
        public void Executar()
        {
            try
            {
                Executando = true;
                // Clears any earlier stop request, so a Parar made before Executar starts has no
                // effect.
                pararSolicitado = false;

                // If the connection fails the method returns, but the finally block still runs and
                // calls Desconectar.
                if (!this.Conectar())
                {
                    Executando = false;
                    return;
                }

                while (!pararSolicitado)
                {
                    try
                    {
                        this.PrepararEnvio();

                        // When the session serial number matches the configured value, both jobs
                        // are skipped but the loop still waits and repeats.
                        if (!ExecucaoIgnorada())
                        {
                            // The backup uses a reference date that the registry can override,
                            // while the monthly collection always uses the current time.
                            DateTime dataReferencia = ObterDataReferencia();
                            this.ProcessarBackup(dataReferencia);
                            this.ProcessarColetaMensal(DateTime.Now);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from either job is logged with its stack trace and does not
                        // end the loop.
                        this.RegistrarLog(a.gv.꾔꽹() + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, a.gv.꼢());
                    }

                    // The wait sits outside the try, so a cycle that fails still waits instead of
                    // retrying immediately.
                    this.Aguardar();
                }
            }
            finally
            {
                Executando = false;
                ((ConexoesDBODBC.ConexoesDBBase.ConexaoDBODBC)conexao).Desconectar();
            }
        }

        /// <summary>
        /// Unless forcing is on, this returns when the date is outside the agenda window or when
        /// controle.Verificar returns true for the date.
        /// </summary>
        internal void ProcessarColetaMensal(DateTime data)
        {
            if (!ForcarColetaMensal())
            {
                if (!agenda.EstaNaJanela(data))
                {
                    return;
                }

                if (controle.Verificar(data))
                {
                    return;
                }
            }

            // mesPendente marks a month whose objects were sent but not yet confirmed. If it
            // matches the current month, only the confirmation is retried. For example, a send on
            // the 31st whose confirmation fails is dropped on the next day's run in a new month,
            // and a full send for that month starts.
            if (mesPendente.HasValue)
            {
                if (MesmoMes(mesPendente.Value, data))
                {
                    this.ConcluirColetaMensal();
                    return;
                }

                mesPendente = default;
            }

            string codigoCliente = ObterCodigoCliente();

            // On failure or cancellation mesPendente stays unset, so the next cycle tries again,
            // and objects that controle already recorded as sent are skipped.
            if (!this.EnviarObjetos(codigoCliente, data))
            {
                return;
            }

            // Set before confirming, so that if ConcluirColetaMensal fails, later cycles retry
            // only the confirmation.
            mesPendente = data;
            this.ConcluirColetaMensal();
        }

        private bool EnviarObjetos(string codigoCliente, DateTime data)
        {
            bool todosEnviados = true;
            bool semCabecalho = false;
            bool falhaRegistro = false;
            bool cancelado = false;

            foreach (ObjetoColeta objeto in ObjetoColeta.Todos)
            {
                // Cancellation is checked before each object; the results recorded for earlier
                // objects remain.
                if (this.CancelamentoSolicitado())
                {
                    cancelado = true;
                    break;
                }

                bool jaEnviado = controle.Registrar(objeto, data);
                ResultadoArquivo resultado = jaEnviado ? ResultadoArquivo.Enviado : this.EnviarObjeto(objeto, codigoCliente, data);
                bool enviado = resultado == ResultadoArquivo.Enviado;

                if(resultado == ResultadoArquivo.SemCabecalho)
                {
                    semCabecalho = true;
                }

                // Only new attempts are recorded, with the outcome either true or false.
                if(!jaEnviado && !controle.Registrar(objeto, data, enviado))
                {
                    falhaRegistro = true;
                }

                if (!enviado)
                {
                    todosEnviados = false;
                }
            }

            if(semCabecalho)
            {
                this.RegistrarLog(a.gv.꾔꽜(), a.gv.꼢());
            }

            if(falhaRegistro)
            {
                this.RegistrarLog(a.gv.꾔꽾(), a.gv.꼢());
            }

            // A cancelled run returns without logging the incomplete-send message.
            if (cancelado)
            {
                return false;
            }

            if (!todosEnviados)
            {
                this.RegistrarLog(a.gv.꾔꾍(), a.gv.꼢());
                return false;
            }

            return true;
        }

        /// <summary>
        /// SemCabecalho means the query returned a null table. It is logged apart from Falhou, but
        /// both count as not sent.
        /// </summary>
        private enum ResultadoArquivo
        {
            Enviado,
            Falhou,
            SemCabecalho
        }

        /// <summary>
        /// Any exception from the query or the send becomes Falhou. A non-null table with no rows
        /// is still sent.
        /// </summary>
        private ResultadoArquivo EnviarObjeto(ObjetoColeta objeto, string codigoCliente, DateTime data)
        {
            try
            {
                DataTable dados = objeto.ObterDados(coletor, conexao, codigoCliente);

                if (dados == null)
                {
                    return ResultadoArquivo.SemCabecalho;
                }

                return envio.Enviar(objeto, dados, codigoCliente, data) ? ResultadoArquivo.Enviado : ResultadoArquivo.Falhou;
            }
            catch
            {
                return ResultadoArquivo.Falhou;
            }
        }

        /// <summary>
        /// Either Parar or the token source counts as a stop, and a null token source is tolerated
        /// here.
        /// </summary>
        private bool CancelamentoSolicitado()
        {
            return pararSolicitado ||
                   cancelamento != null && cancelamento.IsCancellationRequested;
        }

        /// <summary>
        /// Callers set mesPendente before calling this. It is cleared only when controle confirms
        /// the month; otherwise it stays set for a retry.
        /// </summary>
        private void ConcluirColetaMensal()
        {
            if (!controle.VerificarPendencia(mesPendente.Value))
            {
                this.RegistrarLog(a.gv.꾔꼳(), a.gv.꼢());
                return;
            }

            mesPendente = default;
            this.RegistrarLog(a.gv.꾔꼙(), a.gv.꼨꽪());
        }

        /// <summary>
        /// Ignores the day: the 1st and the 31st of the same month and year match, but the same
        /// month in different years does not.
        /// </summary>
        private static bool MesmoMes(DateTime primeira, DateTime segunda)
        {
            return primeira.Year == segunda.Year && primeira.Month == segunda.Month;
        }

        /// <summary>
        /// Unless forcing is on, this runs only inside the agendaBackup period. The status from
        /// controle decides the path: clear it if needed, stop unless SituacaoBackup.꽀 accepts it,
        /// then either confirm an earlier send or query and send the executions.
        /// </summary>
        private void ProcessarBackup(DateTime data)
        {
            bool forcar = ForcarBackup();

            if (!forcar && !agendaBackup.EstaNoPeriodo(data))
            {
                return;
            }

            string situacao = controle.ObterNome();

            // When SituacaoBackup.꽫 accepts the status, controle.VerificarPendencia() must succeed, or the cycle stops. On
            // success the status is reset before the next check.
            if (SituacaoBackup.꽫(situacao))
            {
                if (!controle.VerificarPendencia())
                {
                    this.RegistrarLog(a.gv.꾔꽡(), a.gv.꼢());
                    return;
                }

                this.RegistrarLog(a.gv.꾔꽽(), a.gv.꼨꽪());
                situacao = string.Empty;
            }

            if (!SituacaoBackup.꽀(situacao))
            {
                return;
            }

            // Nothing in this class clears backupEnviado, so once a send succeeds, later cycles
            // that reach this point only run the confirmation.
            if (backupEnviado)
            {
                this.ConcluirBackup();
                return;
            }
            if (!forcar)
            {
                // Outside forcing, the phase gate depends on both the date and the session serial
                // number.
                if (!agendaBackup.PodeExecutar(data, global::꽀.DadosSessaoServico.NumeroSerie))
                {
                    return;
                }
            }

            // The backup query date comes from SituacaoBackup.꽀(); the data parameter only drives
            // the window checks and the phase shown in the log.
            DateTime dataBackup = SituacaoBackup.꽀();
            string codigoCliente = ObterCodigoCliente();
            this.RegistrarLog(
                string.Format(a.gv.꾔꽘(), dataBackup) + string.Format(a.gv.꾔꼝(), agendaBackup.ObterFase(data)),
                a.gv.꼨꽪());

            DataTable dados = coletor.ConsultarExecucoes(conexao, codigoCliente, dataBackup);

            // With no rows, nothing is marked as sent, so the next cycle in the period queries
            // again.
            if (dados == null || dados.Rows.Count == 0)
            {
                this.RegistrarLog(a.gv.꾔꽶(), a.gv.꼢());
                return;
            }

            this.RegistrarLog(string.Format(a.gv.꾔꽊(), dados.Rows.Count), a.gv.꼨꽪());

            if (!envio.Enviar(dados, codigoCliente, dataBackup))
            {
                this.RegistrarLog(a.gv.꾔꽲(), a.gv.꼢());
                return;
            }

            // Set before confirming, so that a failed confirmation does not cause the data to be
            // sent again.
            backupEnviado = true;
            this.ConcluirBackup();
        }

        /// <summary>
        /// Marks the status with SituacaoBackup.꽣꼰 and logs the outcome either way. A failure here
        /// is retried through backupEnviado on later cycles.
        /// </summary>
        private void ConcluirBackup()
        {
            if (controle.VerificarPendencia(SituacaoBackup.꽣꼰))
            {
                this.RegistrarLog(a.gv.꾔꾇(), a.gv.꼨꽪());
                return;
            }

            this.RegistrarLog(a.gv.꾔꽴(), a.gv.꼢());
        }

        /// <summary>
        /// All four registry dates must parse, or the parameterless default window is used. It is
        /// read only in the constructors, so registry edits take effect only after a new instance
        /// is built.
        /// </summary>
        private static TorreTro.Acoes.IJanelaLiberacao CriarAgendaBackup()
        {
            DateTime? inicio = LerDataRegistro(a.gv.꾔꾕());
            DateTime? fim = LerDataRegistro(a.gv.꾔꽬());
            DateTime? inicioJanela = LerDataRegistro(a.gv.꾔꽕());
            DateTime? fimJanela = LerDataRegistro(a.gv.꾔꼶());
            if(inicio == null || fim == null || inicioJanela == null || fimJanela == null)
            {
                return new TorreTro.Acoes.JanelaLiberacaoFases();
            }
            return new TorreTro.Acoes.JanelaLiberacaoFases(inicio.Value, fim.Value, inicioJanela.Value, fimJanela.Value);
        }

        /// <summary>
        /// Read on every cycle, so a registry override takes effect without a restart.
        /// </summary>
        private static DateTime ObterDataReferencia()
        {
            DateTime? data = LerDataRegistro(a.gv.꾔꼟());
            return data == null ? DateTime.Now : data.GetValueOrDefault();
        }

        /// <summary>
        /// Runs at the start of every cycle. Its errors are discarded so that they cannot skip the
        /// jobs.
        /// </summary>
        private void PrepararEnvio()
        {
            try
            {
                envio.Finalizar();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Parar does not wake this wait; only cancelling the token source ends it early. A
        /// signalled WaitOne returns true, which ends the loop; a Parar made during the wait is
        /// kept.
        /// </summary>
        private void Aguardar()
        {
            // A stop requested during the cycle skips the wait entirely.
            if (pararSolicitado)
            {
                return;
            }

            // The agenda derives the wait from the current time, given the 60-minute default.
            TimeSpan espera = agenda.ObterEspera(DateTime.Now, TimeSpan.FromMinutes(IntervaloMinutos));
            pararSolicitado = cancelamento.Token.WaitHandle.WaitOne(espera) || pararSolicitado;
        }

        /// <summary>
        /// Sets IsDataCenter only after Conectar succeeds. Any exception returns false without
        /// being logged.
        /// </summary>
        private bool Conectar()
        {
            try
            {
                conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꾔꾒());
                conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only sets the flag. It is seen before the next object in EnviarObjetos or when the
        /// current wait ends.
        /// </summary>
        public void Parar()
        {
            pararSolicitado = true;
        }

        /// <summary>
        /// Errors while logging are discarded, so logging cannot break a cycle. It is virtual so
        /// the log sink can be replaced.
        /// </summary>
        protected virtual void RegistrarLog(string mensagem, string tipo = "Informação")
        {
            try
            {
                global::꽀.EventLogServico.IncluirLog(mensagem, Thread.CurrentThread.Name, a.gv.꾔꽞(), tipo, conexao);
            }
            catch
            {
            }
        }

        /// <summary>
        /// An ordinal comparison, so the serial number must match exactly, including case.
        /// </summary>
        private static bool ExecucaoIgnorada()
        {
            return string.Equals(global::꽀.DadosSessaoServico.NumeroSerie, a.gv.꽰꾑(), StringComparison.Ordinal);
        }

        protected virtual bool ForcarColetaMensal()
        {
            return ChaveRegistroAtiva(a.gv.꾔꼧());
        }

        private static bool ForcarBackup()
        {
            return ChaveRegistroAtiva(a.gv.꾔꽝());
        }

        /// <summary>
        /// A missing key or value reads as null and so counts as off; the comparison ignores case.
        /// </summary>
        private static bool ChaveRegistroAtiva(string nome)
        {
            return string.Equals(LerValorRegistro(nome), a.gv.꽰꾉(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// First tries three exact formats in the invariant culture, then a free parse in the
        /// current culture. Missing, empty or unparseable values give null.
        /// </summary>
        private static DateTime? LerDataRegistro(string nome)
        {
            string valor = LerValorRegistro(nome);
            if (string.IsNullOrEmpty(valor))
            {
                return default;
            }

            string[] formatos = { a.gv.꼻꽕(), a.gv.꼲꼰(), a.gv.꾔꼜() };
            if (DateTime.TryParseExact(valor, formatos, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime data))
            {
                return data;
            }

            if (DateTime.TryParse(valor, CultureInfo.CurrentCulture, DateTimeStyles.None, out data))
            {
                return data;
            }

            return default;
        }

        /// <summary>
        /// Opens three nested subkeys under HKLM. A missing level yields null through the ?. chain,
        /// and exceptions such as access errors also give null. Non-string values come back through
        /// ToString.
        /// </summary>
        private static string LerValorRegistro(string nome)
        {
            try
            {
                using RegistryKey chave = Registry.LocalMachine?.OpenSubKey(a.gv.꽨())?
                        .OpenSubKey(a.gv.꽅())?
                        .OpenSubKey(a.gv.꽒꾑());

                return chave?.GetValue(nome)?.ToString();
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// Takes the named column of the first row. No rows or any exception returns the fallback
        /// a.gv.꽵(). It is queried again on every call, not cached.
        /// </summary>
        protected virtual string ObterCodigoCliente()
        {
            try
            {
                ODBCManager consulta = new ODBCManager
                {
                    TableName = a.gv.꽃꾈(),
                    CommandModel = a.gv.꾔꼺()
                };

                using DataTable tabela = conexao.GetDataTable(consulta, false);
                if(tabela.Rows.Count == 0)
                {
                    return a.gv.꽵();
                }

                return tabela.Rows[0][a.gv.꾃꾊()].ToString();
            }
            catch
            {
                return a.gv.꽵();
            }
        }

        /// <summary>
        /// Set by Parar and by a signalled wait, and cleared when Executar starts.
        /// </summary>
        private bool pararSolicitado;
        public bool Executando;
        private bool backupEnviado;
        /// <summary>
        /// Holds the date of a sent but unconfirmed monthly collection; only its year and month are
        /// compared.
        /// </summary>
        private DateTime? mesPendente;
        /// <summary>
        /// Default wait handed to the agenda, which may return a different span.
        /// </summary>
        private const int IntervaloMinutos = 60;
        private const string CodigoReferencia = "1011023120215";

        internal const string ProcessoPendente01 = "Processo 7F3A-01 pendente.";
        internal const string ProcessoPendente02 = "Processo 7F3A-02 pendente.";
        internal const string ProcessoConcluido03 = "Processo 7F3A-03 concluído.";
        internal const string ProcessoPendente04 = "Processo 7F3A-04 pendente.";
        internal const string ProcessoPendente05 = "Processo 7F3A-05 pendente.";

        /// <summary>
        /// Shared by the queries, the logging and, through the default constructor, by envio and
        /// controle.
        /// </summary>
        private readonly MultiConexaoSybase conexao;
        private readonly atendimento.Compartilhados.Interfaces.IExecutorAutomatico coletor;
        private readonly TorreTro.Acoes.IJanelaExecucao agenda;
        private readonly atendimento.Compartilhados.Interfaces.IEnvioProtocoloWSS envio;
        private readonly atendimento.Compartilhados.Interfaces.IAcompanhadorAtendimento controle;
        private readonly TorreTro.Acoes.IJanelaLiberacao agendaBackup;
        private readonly CancellationTokenSource cancelamento;
    }
}
