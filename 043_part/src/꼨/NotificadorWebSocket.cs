/*
 * Polls a Sybase database over ODBC for pending records and sends each one over an open WebSocket.
 * NotificadorWebSocket wraps each pending row's content in a JSON cloud-event envelope, sends it,
 * then runs a command keyed by the row's id for that row. MonitorarAsync drives the loop: after a
 * start delay it sends pending rows every cycle, and sends a verification message when a
 * verification query returns rows and an hour has passed. RegistroUltimaExecucao keeps one stored
 * timestamp and writes a new one only when it is later than what is stored.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ClientWebSocket = System.Net.WebSockets.Managed.ClientWebSocket;
namespace 꼨
{
    public class NotificadorWebSocket
    {
        public const string HostPadrao = "portal.example";
        public const int LimiteRegistros = 1000;
        private const int AtrasoInicialMs = 10000;
        private const int IntervaloVerificacaoMs = 60000;
        private const int IntervaloReenvioMinutos = 60;
        private const string ChaveRotaApuracaoAssistida = "GEATENDIMENTOWEBSOCKET_ONVIO_ROTA_APURACAO_ASSISTIDA";
        public static string ObterHost(string url)
        {
            if (!string.IsNullOrWhiteSpace(url) && Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && !string.IsNullOrEmpty(uri.Host))
            {
                return uri.Host;
            }
            return a.gv.꼦꽫();
        }
        public static string MontarMensagem(string conteudo, string origem, string destino, string host)
        {
            // Each call creates a new GUID, so resending the same content produces a distinct
            // message id.
            var mensagem = new MessageCloudEvent { 꾗꼢 = a.gv.꼴꼨(), 꾗꾏 = Guid.NewGuid().ToString(),꾗꽈 = host, 꾗꾓 = a.gv.꼦꼻(), 꽯꽀 = origem, 꽯꽫 = destino, 꽯꼻 = new MessageIdData { 꽯꼨 = conteudo } };
            // The JSON is appended after a fixed prefix rather than sent on its own.
            return a.gv.꼦꼨() + JsonConvert.SerializeObject(mensagem);
        }
        public static string ComandoConsultaPendentes()
        {
            // LimiteRegistros is inserted as text between two fixed fragments, so changing the
            // constant changes the command text itself.
            return a.gv.꽋꽁() + LimiteRegistros.ToString() + a.gv.꼦꽒();
        }
        public async Task MonitorarAsync(MultiConexaoSybase conexao, ClientWebSocket webSocket, Func<string> obterOrigem, Func<string> obterDestino, Func<string> obterMensagemVerificacao, CancellationToken cancelamento)
        {
            try
            {
                // Cancellation during this or any later delay throws OperationCanceledException,
                // which the outer handler swallows to end the method quietly.
                await Task.Delay(AtrasoInicialMs, cancelamento);
                // Starting at now means the first verification waits at least an hour instead of
                // running at startup.
                DateTime ultimaVerificacao = DateTime.Now;
                // The loop exits once the socket leaves Open; nothing here reconnects it.
                while (!cancelamento.IsCancellationRequested && webSocket.State == WebSocketState.Open)
                {
                    try
                    {
                        string origem = obterOrigem();
                        string destino = obterDestino();
                        // If either callback returns null or empty, the whole cycle is skipped but
                        // the delay below still runs.
                        if (!string.IsNullOrEmpty(origem) && !string.IsNullOrEmpty(destino))
                        {
                            await EnviarPendentesAsync(webSocket, conexao, origem, destino, cancelamento);
                            if (DeveReenviar(ultimaVerificacao, DateTime.Now))
                            {
                                // Updated before sending, so a failed verification is not retried
                                // next minute but waits another full hour.
                                ultimaVerificacao = DateTime.Now;
                                await EnviarVerificacaoAsync(webSocket, conexao, obterMensagemVerificacao, cancelamento);
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrown so cancellation ends the loop instead of being logged as an
                        // error.
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Any other failure is logged and the loop carries on after the normal
                        // delay.
                        global::꽀.EventLogServico.IncluirLog(a.gv.꽽꽡() + e.Message, Thread.CurrentThread.Name, a.gv.꽽꽽(), a.gv.꼣(), null);
                    }
                    // The pause follows the work, so one cycle takes processing time plus 60
                    // seconds.
                    await Task.Delay(IntervaloVerificacaoMs, cancelamento);
                }
            }
            catch (OperationCanceledException)
            {

            }
        }
        public static bool DeveReenviar(DateTime ultimoEnvio, DateTime agora)
        {
            // Inclusive check: last 10:00 and now 11:00 gives exactly 60 minutes and true; now
            // 10:59 gives false.
            return agora - ultimoEnvio >= TimeSpan.FromMinutes(IntervaloReenvioMinutos);
        }
        private async Task EnviarVerificacaoAsync(ClientWebSocket webSocket, MultiConexaoSybase conexao, Func<string> obterMensagem, CancellationToken cancelamento)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = NotificadorWebSocket.ComandoConsultaVerificacao(),
                TableName = a.gv.꼦꽟()
            };
            using (DataTable registros = conexao.GetDataTable(consulta,false))
            {
                // The verification text is sent only when the query returns at least one row and
                // the socket is still usable.
                if (registros.Rows.Count > 0 && !cancelamento.IsCancellationRequested && webSocket.State == WebSocketState.Open)
                {
                    await webSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(obterMensagem())), WebSocketMessageType.Text, true, cancelamento);
                }
            }
        }
        public static string ComandoConsultaVerificacao()
        {
            // The literal 2 is spliced into the command text between two fixed fragments.
            return a.gv.꼦꾈() + 2.ToString() + a.gv.꼦꽷();
        }
        private async Task EnviarPendentesAsync(ClientWebSocket webSocket, MultiConexaoSybase conexao, string origem, string destino, CancellationToken cancelamento)
        {
            ODBCManager consulta = new ODBCManager() { CommandModel = NotificadorWebSocket.ComandoConsultaPendentes(), TableName = a.gv.꼦꽋() };
            // The host is resolved once per batch and reused for every row.
            string host = ObterHost(global::꽫.GarveLiaApi.UrlGarveLia);
            using (DataTable pendentes = conexao.GetDataTable(consulta, false))
            {
                foreach (DataRow registro in pendentes.Rows)
                {
                    // Checked before each row; once cancelled or closed, the loop breaks and the
                    // remaining rows are left unmarked.
                    if (!cancelamento.IsCancellationRequested && webSocket.State == WebSocketState.Open)
                    {
                        string conteudo = Convert.ToString(registro[a.gv.꼦꼠()]);
                        string mensagem = NotificadorWebSocket.MontarMensagem(conteudo, origem, destino, host);
                        try
                        {
                            await webSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(mensagem)), WebSocketMessageType.Text, true, cancelamento);
                        }
                        catch (OperationCanceledException)
                        {
                            throw;
                        }
                        catch (Exception e)
                        {
                            global::꽀.EventLogServico.IncluirLog(a.gv.꽽꼳() + conteudo + a.gv.꼲꽃() + e.Message, Thread.CurrentThread.Name, a.gv.꽽꼙(), a.gv.꼣(), null);
                            // A failed send stops the batch and this row is not marked.
                            break;

                        }
                        // Runs only after a successful send; if it throws, the exception reaches
                        // MonitorarAsync's handler, leaving a sent row unmarked.
                        MarcarComoEnviado(conexao, Convert.ToInt64(registro[a.gv.꽵꽧()]));
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        private void MarcarComoEnviado(MultiConexaoSybase conexao, long id)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = a.gv.꼦꽇(),
                TableName = a.gv.꼦꽋()
            };
            // The same column name read from the row is used as the parameter name.
            comando.AddArgumentsValue(a.gv.꽵꽧(), id);
            ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
        }
    }
    public class RegistroUltimaExecucao
    {
        public void AtualizarData(DateTime data, MultiConexaoSybase conexao)
        {
            ODBCManager comando;
            StringBuilder sql = new StringBuilder();
            DateTime dataAtual = new DateTime();
            // If no row or an empty value comes back, dataAtual stays DateTime.MinValue, so any
            // real date passes the comparison.
            this.ObterData(conexao, ref dataAtual);
            // Rebuilding from components drops ticks below one millisecond and sets Kind to
            // Unspecified, so the comparison works at millisecond precision.
            DateTime novaData = new DateTime(data.Year, data.Month, data.Day, data.Hour, data.Minute, data.Second, data.Millisecond);
            DateTime dataGravada = new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, dataAtual.Hour, dataAtual.Minute, dataAtual.Second,dataAtual.Millisecond);
            // Only a strictly later date is written; an equal or earlier one is ignored.
            if (DateTime.Compare(novaData, dataGravada) > 0)
            {
                // One of two commands is chosen depending on whether a stored row already exists.
                if (!this.ExisteRegistro(conexao))
                {
                    sql.Append(a.gv.꼦꽰());
                }
                else
                {
                    sql.Append(a.gv.꼦꾅());
                }
                comando = new ODBCManager
                {
                    CommandModel = sql.ToString(),
                    TableName = a.gv.꼦꼲()
                };
                // The untruncated original value is passed, not the rebuilt one used for
                // comparison.
                comando.AddArgumentsValue(a.gv.꼥꽜(), data);
                ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
            }
        }
        public bool ExisteRegistro(MultiConexaoSybase conexao)
        {
            StringBuilder sql = new StringBuilder(a.gv.꼦꽿());
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꼦꼲()
            };

            using (DataTable registros = conexao.GetDataTable(consulta,false))
            {
                if (registros.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        public void ObterData(MultiConexaoSybase conexao, ref DateTime data)
        {
            StringBuilder sql = new StringBuilder(a.gv.꼦꾉());

            ODBCManager consulta = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꼦꼲()
            };
			using (DataTable registros = conexao.GetDataTable(consulta, false))
			{
				// A DBNull value converts to an empty string and is skipped; DateTime.Parse uses
				// the current culture and throws on text it cannot read.
				if (registros.Rows.Count > 0 && !string.IsNullOrEmpty(registros.Rows[0][a.gv.꼥꽜()].ToString()))
				{
					data = DateTime.Parse(registros.Rows[0][a.gv.꼥꽜()].ToString());
				}
			}
		}
        public Dictionary<string, object> MontarParametros(DateTime? data)
        {
            // The value may be null, since the parameter is nullable.
            return new Dictionary<string, object>() { { a.gv.꼥꼳(), data } };
        }
    }
}
