/*
 * Polls a query every two minutes and handles each returned row in turn. For each row it sends the
 * row's message through a batch log client and offers the same message to MetricasCertificado for
 * counting. It then writes back an outcome code, a result identifier and a response text. Each
 * pass connects, processes the rows, runs a fixed follow-up command, disconnects and waits. Most
 * steps discard their exceptions without logging, so failures here leave no trace. ObterAmbiente
 * is public and static because MetricasCertificado uses it for its environment tag.
 */
using System;
using System.Text;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Datadog.Client.Core;
using Datadog.Client.Model;
using Microsoft.Win32;
using 꽀;
using 꽷;
using gv = a.gv;

namespace TorreTro.Rotinas
{
    public class MonitorCertificadoDigital
    {
        private bool _pararThread = false;
        public bool EmExecucao = false;
        private System.Threading.CancellationTokenSource _cancelaThread;

        private MultiConexaoSybase _conexao = new MultiConexaoSybase();

        public MonitorCertificadoDigital(CancellationTokenSource CancelaThread)
        {
            _cancelaThread = CancelaThread;
        }

        /// <summary>
        /// Runs once per pass after all rows are handled and before disconnecting. Any error is
        /// discarded.
        /// </summary>
        private void ExecutarComandoPosProcessamento()
        {
            try
            {
                var SQL = new StringBuilder();
                SQL.Append(gv.꼰꽅());

                var _odbcManager = new ODBCManager
                {
                    CommandModel = SQL.ToString(),
                    TableName = gv.꽰꽸(),
                };

                _conexao.ExecuteCommand(_odbcManager);
            }
            catch
            {
            }
        }

        private void ExecutarLoop()
        {
            try
            {
                // There is no catch here because the steps swallow their own errors. The finally
                // still resets EmExecucao if anything escapes.
                EmExecucao = true;
                while (!_pararThread)
                {
                    this.Conectar();
                    this.ProcessarCertificados();
                    this.ExecutarComandoPosProcessamento();
                    this.Desconectar();
                    this.AguardarProximaExecucao();
                }
            }
            finally
            {
                EmExecucao = false;
            }
        }

        public static string ObterAmbiente()
        {
            string ambiente;
            try
            {
                // Each level of the HKLM key path is null-safe, so a missing key or value leaves
                // ambiente null. The value is lowercased before it is compared.
                using (var chave = Registry.LocalMachine?.OpenSubKey(gv.꽨())?.OpenSubKey(gv.꽅())?.OpenSubKey(gv.꽧()))
                {
                    ambiente = chave?.GetValue(gv.꼰꽧())?.ToString()?.ToLower();
                }
            }
            catch
            {
                // On a registry exception, a fixed value is used instead, and it goes through the
                // same mapping below.
                ambiente = gv.꽵();
            }

            if (ambiente == gv.꼰꾁())
                return gv.꼨꽤();

            if (ambiente == gv.꼨꾔())
                return gv.꼨꽖();

            // Any value that matches neither known value, including null, maps to this third
            // label.
            return gv.꼨꾋();
        }

        /// <summary>
        /// The API key and site come from environment variables, each with a built-in fallback. An
        /// empty origin falls back to the service name. On success it returns a fixed pair; on
        /// exception it returns a different fixed pair whose response ends with the exception
        /// message. The caller stores either pair on the row.
        /// </summary>
        public static (string Guid, string Response) EnviarLogDatadog(string servico, string origem, string mensagem)
        {
            try
            {
                var apiKey = Environment.GetEnvironmentVariable(gv.꼰꼭());
                if (apiKey == null)
                    apiKey = gv.꼰꼛();

                var site = Environment.GetEnvironmentVariable(gv.꼰꼸()) ?? gv.꼰꾆();
                origem = string.IsNullOrEmpty(origem) ? servico : origem;

                using (var batchClient = new DatadogBatchClient(new DatadogClient(apiKey, site, ObterAmbiente(), true)))
                {
                    var log = new DatadogLog
                    {
                        Message = mensagem,
                        DdSource = origem,
                        Service = servico,
                    };

                    batchClient.TrackLog(log);
                }

                return (gv.꽳(), gv.꼰꽁());
            }
            catch (Exception ex)
            {
                return (gv.꼛(), gv.꼰꽳() + ex.Message);
            }
        }

        private void ProcessarCertificados()
        {
            try
            {
                var SQL = new StringBuilder();
                var _odbcManager = new ODBCManager();

                SQL.Append(gv.꼰꽛());

                _odbcManager.CommandModel = SQL.ToString();
                _odbcManager.TableName = gv.꽰꽸();

                var conectado = false;

                using (var Carregar = _conexao.GetDataTable(_odbcManager))
                {
                    // Checked per row, so a stop request leaves the remaining rows for a later
                    // run.
                    foreach (System.Data.DataRow Certificados in Carregar.Rows)
                    {
                        if (_pararThread)
                            break;

                        // A new update command is built for each row. Its arguments are added in
                        // the try, with status 'E' and the send result, or in the catch, with
                        // status 'R', a fixed '1' and the exception text.
                        var _SQL = new StringBuilder();
                        _SQL.Append(gv.꼰꽑());
                        var _odbcManager2 = new ODBCManager();
                        _odbcManager2.CommandModel = _SQL.ToString();

                        try
                        {
                            var client = EnviarLogDatadog(Certificados[gv.꾈꽈()].ToString(), Certificados[gv.꼰꽂()].ToString(), Certificados[gv.꽰꽹()].ToString());
                            string GUID = client.Guid;
                            string response = client.Response;

                            // True only if the counter was actually incremented. That implies the
                            // metric provider was initialized, so the flush at the end is only
                            // attempted after that.
                            if (MetricasCertificado.RegistrarImportacao(Certificados[gv.꽰꽹()].ToString()))
                                conectado = true;

                            _odbcManager2.AddArgumentsValue(gv.꽫꽍(), 'E');
                            _odbcManager2.AddArgumentsValue(gv.꼰꾄(), GUID);
                            _odbcManager2.AddArgumentsValue(gv.꽫꽸(), response);
                            _odbcManager2.AddArgumentsValue(gv.꾔(), Certificados[gv.꾔()].ToString());

                            _conexao.ExecuteCommand(_odbcManager2);
                        }
                        catch (Exception ex)
                        {
                            _odbcManager2.AddArgumentsValue(gv.꽫꽍(), 'R');
                            _odbcManager2.AddArgumentsValue(gv.꼰꾄(), '1');
                            _odbcManager2.AddArgumentsValue(gv.꽫꽸(), ex.Message);
                            _odbcManager2.AddArgumentsValue(gv.꾔(), Certificados[gv.꾔()].ToString());

                            _conexao.ExecuteCommand(_odbcManager2);
                        }
                    }
                }

                // Flushes once per pass rather than once per row, and only when at least one
                // import was counted.
                if (conectado)
                    MetricasCertificado.EnviarMetricas();
            }
            catch
            {
            }
        }

        private bool Conectar()
        {
            try
            {
                // Connection failures return false, and ExecutarLoop ignores that result. The row
                // query then fails inside ProcessarCertificados and is silently dropped.
                _conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), gv.꼰꼬());
                _conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private bool Desconectar()
        {
            try
            {
                _conexao.Desconectar();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private void AguardarProximaExecucao()
        {
            if (_pararThread)
                return;

            TimeSpan TimeSleepingThread = TimeSpan.FromMinutes(2);
            // WaitOne returns true only on cancellation. The OR keeps an earlier stop request in
            // place after a normal two-minute timeout.
            _pararThread = _cancelaThread.Token.WaitHandle.WaitOne(TimeSleepingThread) || _pararThread;
        }

        /// <summary>
        /// Disconnects immediately but does not wake a thread blocked in the wait; cancelling the
        /// token does. Errors are discarded.
        /// </summary>
        public void Parar()
        {
            try
            {
                _pararThread = true;
                _conexao.Desconectar();
            }
            catch
            {
            }
        }

        public void Iniciar()
        {
            _pararThread = false;
            this.ExecutarLoop();
        }

        /// <summary>
        /// No catch here, unlike the benefits monitor. A parameter of the wrong type throws
        /// straight out to the thread's caller before the loop starts.
        /// </summary>
        public void Iniciar(object parametro)
        {
            var id = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
            ((global::꽷.ThreadNameRegistry)parametro).TryRegister(id, Thread.CurrentThread.Name);

            _pararThread = false;
            this.ExecutarLoop();
        }
    }
}
