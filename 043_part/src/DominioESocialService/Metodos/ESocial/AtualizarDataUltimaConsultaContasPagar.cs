/*
 * Runs the accounts-payable last-query-date routine as an IRotinaAutomatica: Execute hands the
 * hash and connection to AtualizarDataUltimaConsultaContasPagarMetodos, logging and rethrowing any
 * failure, and GerarParametros builds a JSON filter from the stored last query date. Path,
 * endpoint, return endpoint and identifier are empty strings, TokenValido returns false and the
 * WebSocket overload does nothing.
 */
using DominioESocialService.DTO;
using DominioESocialService.Util;
using ConexoesDBODBC.Sybase;
using System;
using System.Net.WebSockets.Managed;
using System.Threading;
using Newtonsoft.Json;

namespace DominioESocialService.Metodos.ESocial
{
    public class AtualizarDataUltimaConsultaContasPagar : IRotinaAutomatica
    {
        public string ObterNome()
        {
            return TextosRotinas.NomeRotinaContasPagar;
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

        public void Execute(string hash, MultiConexaoSybase conexao, out bool erroConexao)
        {
            // Stays false: no path in this method sets it to true.
            erroConexao = false;
            try
            {
                AtualizarDataUltimaConsultaContasPagarMetodos metodos = new AtualizarDataUltimaConsultaContasPagarMetodos();
                metodos.Execute(hash, conexao);
            }
            catch (Exception ex)
            {
                // Logs message and stack trace with the current thread name; the bare throw keeps
                // the original stack for the caller.
                global::꽀.EventLogServico.IncluirLog(TextosRotinas.ErroAtualizarContasPagar + ex.Message + TextosRotinas.SeparadorStackTrace + ex.StackTrace, Thread.CurrentThread.Name, TextosRotinas.OrigemLogContasPagar, TextosRotinas.TipoLogErro, conexao);
                throw;
            }
        }

        public string ObterIdentificador()
        {
            return string.Empty;
        }

        public string GerarParametros(DadosRotina dados, MultiConexaoSybase conexao)
        {
            DataUltimaConsultaContasPagarMetodos consulta = new DataUltimaConsultaContasPagarMetodos();
            ParametrosRotina parametros = new ParametrosRotina();
            parametros.Filtro.Rotina = this.ObterNome();
            DateTime? dataUltimaConsulta = consulta.ObterDataUltimaConsulta(conexao, false);
            // With no stored date the filter date is left unset, so the JSON carries the routine
            // name and whatever defaults ParametrosRotina gives.
            if (dataUltimaConsulta.HasValue)
            {
                parametros.Filtro.DataUltimaConsulta = dataUltimaConsulta.Value.ToString(TextosRotinas.FormatoData);
            }
            return JsonConvert.SerializeObject(parametros);
        }

        public bool TokenValido()
        {
            return false;
        }

        public void Execute(MultiConexaoSybase conexao, ClientWebSocket webSocket, CancellationToken cancellationToken)
        {
        }
    }
}
