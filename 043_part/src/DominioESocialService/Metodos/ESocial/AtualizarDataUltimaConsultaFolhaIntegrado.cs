/*
 * Runs the Folha/Integrado last-query-date routine as an IRotinaAutomatica: Execute builds
 * AtualizarDataUltimaConsultaFolhaIntegradoMetodos with the connection and runs it, logging and
 * rethrowing failures, while GerarParametros serialises a filter with the routine name and, when
 * stored, the last query date. Path, endpoint, return endpoint and identifier are empty,
 * TokenValido returns false and the WebSocket overload does nothing.
 */
using DominioESocialService.DTO;
using DominioESocialService.Util;
using ConexoesDBODBC.Sybase;
using System;
using System.Net.WebSockets.Managed;
using System.Threading;
using Newtonsoft.Json;
using System.Net.Http;

namespace DominioESocialService.Metodos.ESocial
{
    public class AtualizarDataUltimaConsultaFolhaIntegrado : IRotinaAutomatica
    {
        public string ObterNome()
        {
            return TextosRotinas.NomeRotinaFolhaIntegrado;
        }

        public string ObterCaminho()
        {
            return string.Empty;
        }

        public string ObterEndpoint()
        {
            return string.Empty;
        }

        public string ObterEndpointRetorno()
        {
            return string.Empty;
        }

        public bool TokenValido()
        {
            return false;
        }

        public void Execute(string hash, MultiConexaoSybase conexao, out bool erroConexao)
        {
            // Stays false: no path in this method sets it to true.
            erroConexao = false;
            try
            {
                // The connection goes to both the constructor and Execute.
                AtualizarDataUltimaConsultaFolhaIntegradoMetodos metodos = new AtualizarDataUltimaConsultaFolhaIntegradoMetodos(conexao);
                metodos.Execute(hash, conexao);
            }
            catch (Exception ex)
            {
                // Logs message and stack trace with the current thread name, then rethrows so the
                // caller still sees the failure.
                global::꽀.EventLogServico.IncluirLog(TextosRotinas.ErroAtualizarFolhaIntegrado + ex.Message + TextosRotinas.SeparadorStackTrace + ex.StackTrace, Thread.CurrentThread.Name, TextosRotinas.OrigemLogFolhaIntegrado, TextosRotinas.TipoLogErro, conexao);
                throw;
            }
        }

        public string ObterIdentificador()
        {
            return string.Empty;
        }

        public string GerarParametros(DadosRotina dados, MultiConexaoSybase conexao)
        {
            DataUltimaConsultaFolhaIntegradoMetodos consulta = new DataUltimaConsultaFolhaIntegradoMetodos();
            ParametrosRotina parametros = new ParametrosRotina();
            parametros.Filtro.Rotina = this.ObterNome();
            DateTime? dataUltimaConsulta = consulta.ObterDataUltimaConsulta(conexao, false);
            // Without a stored date the filter date stays unset in the serialised JSON.
            if (dataUltimaConsulta.HasValue)
            {
                parametros.Filtro.DataUltimaConsulta = dataUltimaConsulta.Value.ToString(TextosRotinas.FormatoData);
            }
            return JsonConvert.SerializeObject(parametros);
        }

        public void Execute(MultiConexaoSybase conexao, ClientWebSocket webSocket, CancellationToken cancellationToken)
        {
        }
    }
}
