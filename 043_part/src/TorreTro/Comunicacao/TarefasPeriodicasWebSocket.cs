/*
 * Runs timed background loops over a managed websocket and a database connection. Some loops
 * serialize an object to JSON with Newtonsoft and send it as one UTF-8 text frame. Others call a
 * repository routine on the database. Each loop waits first and then acts, so the first action
 * comes one full interval after the loop starts. Loops tied to the socket stop once its state
 * leaves Open, and every send goes through ParaSegmento.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Net.WebSockets.Managed;
using ClientWebSocket = System.Net.WebSockets.Managed.ClientWebSocket;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;

namespace TorreTro.Comunicacao
{
	public class TarefasPeriodicasWebSocket
	{
		/// <summary>
		/// Every five minutes, fetches a list from the repository and sends one text frame per
		/// item, in list order; an empty list sends nothing.
		/// </summary>
		public async Task EnviarMensagensPendentesAsync(MultiConexaoSybase conexao, ClientWebSocket webSocket, CancellationToken cancelamento)
		{
			while (webSocket.State == WebSocketState.Open)
			{
				// If the token is cancelled, the continuation is cancelled too and the await
				// throws, ending the loop. The socket state is only checked between waits.
				await Task.Delay(TimeSpan.FromMinutes(5.0), cancelamento).ContinueWith(async (Task _) =>
				{
					List<global::꼨.StatusLeituraNotificacao> mensagens = new global::꼨.RepositorioNotificacoesContabeis(conexao).꼨();
					foreach (global::꼨.StatusLeituraNotificacao mensagem in mensagens)
					{
						string json = JsonConvert.SerializeObject(new global::꽇.RequisicaoStatusNotificacao(mensagem));
						await webSocket.SendAsync(ParaSegmento(json), WebSocketMessageType.Text, true, cancelamento);
					}
				}, cancelamento);
			}
		}

		/// <summary>
		/// Runs the repository routine once a minute without checking any socket. Only
		/// cancellation, through the exception from the awaited continuation, ends this loop.
		/// </summary>
		public async Task ExecutarRotinaMinutoAsync(MultiConexaoSybase conexao, CancellationToken cancelamento)
		{
			while (true)
			{
				await Task.Delay(TimeSpan.FromMinutes(1.0), cancelamento).ContinueWith((Task _) =>
				{
					new global::꼨.RepositorioNotificacoesContabeis(conexao).꽫();
					return Task.CompletedTask;
				}, cancelamento);
			}
		}

		public async Task EnviarEstadoAsync(MultiConexaoSybase conexao, ClientWebSocket webSocket, CancellationToken cancelamento)
		{
			while (webSocket.State == WebSocketState.Open)
			{
				await Task.Delay(TimeSpan.FromMinutes(1.0), cancelamento).ContinueWith(async (Task _) =>
				{
					// Once a minute, wraps a value from a.gv in a message object and sends it.
					string json = JsonConvert.SerializeObject(new global::꽇.꽇꽮(global::a.gv.꽽꽰()));
					await webSocket.SendAsync(ParaSegmento(json), WebSocketMessageType.Text, true, cancelamento);
				}, cancelamento);
			}
		}

		public async Task EnviarPingAsync(ClientWebSocket webSocket, CancellationToken cancelamento)
		{
			while (webSocket.State == WebSocketState.Open)
			{
				await Task.Delay(TimeSpan.FromMinutes(5.0), cancelamento).ContinueWith(async (Task _) =>
				{
					string json = JsonConvert.SerializeObject(new global::꽇.MensagemPing());
					await webSocket.SendAsync(ParaSegmento(json), WebSocketMessageType.Text, true, cancelamento);
				}, cancelamento);
			}
		}

		/// <summary>
		/// Same pattern as the one-minute routine, on a five-minute interval with a different
		/// repository call.
		/// </summary>
		public async Task ExecutarRotinaCincoMinutosAsync(MultiConexaoSybase conexao, CancellationToken cancelamento)
		{
			while (true)
			{
				await Task.Delay(TimeSpan.FromMinutes(5.0), cancelamento).ContinueWith((Task _) =>
				{
					new global::꼨.RepositorioNotificacoesContabeis(conexao).꾈();
					return Task.CompletedTask;
				}, cancelamento);
			}
		}

		public async Task EnviarInformacaoPeriodicaAsync(ClientWebSocket webSocket, CancellationToken cancelamento)
		{
			while (webSocket.State == WebSocketState.Open)
			{
				await Task.Delay(TimeSpan.FromMinutes(5.0), cancelamento).ContinueWith(async (Task _) =>
				{
					// Fills the format string from a.gv with the database version from the session
					// data.
					string json = JsonConvert.SerializeObject(new global::꽇.꽇꽮(string.Format(global::a.gv.꾇꾈(), global::꽀.DadosSessaoServico.VersaoBanco)));
					await webSocket.SendAsync(ParaSegmento(json), WebSocketMessageType.Text, true, cancelamento);
				}, cancelamento);
			}
		}

		/// <summary>
		/// Sends a single registration message right away, with no delay or loop.
		/// </summary>
		public void EnviarRegistro(ClientWebSocket webSocket, CancellationToken cancelamento)
		{
			new global::꽷.RequisicaoOnvioServico();
			string value = JsonConvert.SerializeObject(new global::꽇.RequisicaoRegistro());
			webSocket.SendAsync(ParaSegmento(value), WebSocketMessageType.Text, true, cancelamento);
		}

		private ArraySegment<byte> ParaSegmento(string s)
		{
			// The whole JSON string goes into one segment, and every caller passes endOfMessage
			// true, so each object travels as a single complete frame.
			return new ArraySegment<byte>(Encoding.UTF8.GetBytes(s));
		}
	}
}
