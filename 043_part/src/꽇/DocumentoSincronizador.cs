using Newtonsoft.Json;
using System.Collections.Generic;
using 꼨;
using ConexoesDBODBC.Sybase;
using System.Threading;
using System;

namespace 꽇
{
    /// <summary>
    /// Representa um documento de sincronizador
    /// </summary>
    public class DocumentoSincronizador : IManipuladorMensagensWebSocket
    {
        /// <summary>
        /// Mascara da página de transmissão.
        /// </summary>
        private const string MascaraV1 = "com.tr.bluemoon.event.renrator.synchronizer.client.v1";

        /// <summary>
        /// Mascara da página de transmissão.
        /// </summary>
        private const string MascaraV2 = "com.tr.bluemoon.event.renrator.synchronizer.client.v2";

        /// <summary>
        /// Limite enviado na consulta.
        /// </summary>
        private const int LimiteConsulta = 1000;

        /// <summary>
        /// Contador de páginas consultadas na mascara atual.
        /// </summary>
        private int contadorPaginas = 0;

        /// <summary>
        /// Mensagem de pagina
        /// </summary>
        private string paginaAtual = a.gv.꽘꽞();

        /// <summary>
        /// Obtém o corpo da mensagem de pagina com base no identificador de página da transmissão.
        /// </summary>
        /// <param name="documento">Objeto de mensagem base</param>
        /// <param name="conexao">Conexão com o banco de dados</param>
        /// <returns>Conteúdo em Json.</returns>
        public string 꽀(꽒.IConfiguracaoWebSocket documento, MultiConexaoSybase conexao)
        {
            // Read before building the body so that the same last-execution value goes into the
            // parameters.
            DateTime ultimaExecucao = this.ObterUltimaExecucao(conexao);
            // The parameters carry the fixed limit of 1000, the page counter for the current mask
            // and the last execution. Guid.Parse throws FormatException if documento.꽀() or 꽫() is
            // not a GUID.
            string corpo = JsonConvert.SerializeObject(new CloudEvent
            {
                꾗꾖 = Guid.Parse(documento.꽀()),
                꾗꾎 = a.gv.꽽꼰(),
                꾗꾌 = this.ObterMascaraExecucao(),
                꾗꼤 = new Dictionary<string, object>
                {
                    {
                        a.gv.꽘꽕(),
                        LimiteConsulta
                    },
                    {
                        a.gv.꽘꼶(),
                        contadorPaginas
                    },
                    {
                        a.gv.꼥꼳(),
                        ultimaExecucao
                    }
                },
                꾗꽙 = a.gv.꼴꼨(),
                꾗꾀 = Guid.Parse(documento.꽀()),
                꾗꽺 = Guid.Parse(documento.꽫())
            });
            // The header from 꼻() is put in front of the JSON, so the returned text starts with
            // that header rather than with the JSON object.
            return this.꼻() + corpo;
        }

        /// <summary>
        /// Retorna a última execução dos cliente.
        /// </summary>
        /// <param name="conexao">Multi comando</param>
        /// <returns>Última execução dos cliente.</returns>
        private DateTime ObterUltimaExecucao(MultiConexaoSybase conexao)
        {
            DateTime ultimaExecucao;
            // Starts at DateTime.MinValue and keeps that value if LoadLastSyncDate does not assign through the
            // ref.
            ultimaExecucao = new DateTime();
            new SyncDateRepository().LoadLastSyncDate(conexao, ref ultimaExecucao);
            return ultimaExecucao;
        }

        /// <summary>
        /// Gera uma mascara de execução a partir da database de página.
        /// </summary>
        /// <returns>Mascara de execução.</returns>
        public string ObterMascaraExecucao()
        {
            // Built from paginaAtual, so the mask changes after the page switch in 꽀(string, ...).
            return paginaAtual + a.gv.꽽꾋();
        }

        /// <summary>
        /// Mensagens da fila.
        /// </summary>
        /// <returns></returns>
        public string 꽒() => 꽫();

        /// <summary>
        /// Mensagem da mascara atual.
        /// </summary>
        /// <returns></returns>
        public string 꽀()
        {
            // Also depends on paginaAtual, so it follows the page switch.
            return paginaAtual + a.gv.꽘꼟();
        }

        /// <summary>
        /// Prefixo da Fila
        /// </summary>
        /// <returns></returns>
        public string 꽫()
        {
            return a.gv.꽽꽖() + ComplementarFila(paginaAtual);
        }

        public (string filaSeguinte, string filaInicial) ObterFilasSecundarias()
        {
            // Drops the current queue and keeps the other two by position, so it relies on the
            // tuple order of ObterFilas.
            var (_, filaSeguinte, filaInicial) = ObterFilas();

            return (filaSeguinte, filaInicial);
        }

        /// <summary>
        /// Complementar a fila de acordo com o tipo para transmitir.
        /// </summary>
        /// <param name="fila">Fila</param>
        public string ComplementarFila(string fila)
        {
            return fila + a.gv.꽘꼟();
        }

        /// <summary>
        /// Endereço da fila.
        /// </summary>
        /// <returns></returns>
        public (string filaAtual, string filaSeguinte, string filaInicial) ObterFilas()
        {
            // The order is current, next, initial. The next and initial queues use fixed pages,
            // and only the current one follows paginaAtual.
            return (a.gv.꽽꽖() + ComplementarFila(paginaAtual), a.gv.꽽꽖() + ComplementarFila(a.gv.꽘꾒()), a.gv.꽽꽖() + ComplementarFila(a.gv.꽘꽞()));
        }

        /// <summary>
        /// Troca de fila da tabela.
        /// </summary>
        /// <returns></returns>
        public string 꼻()
        {
            return a.gv.꽽꾔() + ObterMascaraExecucao() + a.gv.꽇꼠();
        }

        /// <summary>
        /// Rascunho da mensagem da tradução.
        /// </summary>
        /// <returns></returns>
        public string 꼨()
        {
            return ComplementarFila(paginaAtual) + a.gv.꽽꽢();
        }

        /// <summary>
        /// Próxima página.
        /// </summary>
        /// <param name="conteudo"></param>
        /// <param name="conexao"></param>
        public void 꽀(string conteudo, MultiConexaoSybase conexao, out bool continuar)
        {
            // While ImportEvents reports more data, the counter advances and the page stays the same. For
            // example, three pages are sent with counters 0, 1 and 2 before the reset.
            continuar = new EventImportService().ImportEvents(conteudo, conexao);
            if (continuar)
            {
                this.contadorPaginas++;
                return;
            }
            // The counter is reset so that the page sent next starts again at 0.
            this.contadorPaginas = 0;
            // Only the initial page switches. The code moves once to the 꽘꾒 page and forces
            // continuar to true. Running out of data on any other page ends the paging.
            if (this.paginaAtual == a.gv.꽘꽞())
            {
                this.paginaAtual = a.gv.꽘꾒();
                continuar = true;
            }
        }

        /// <summary>
        /// Representa se o serviço deve mudar de página.
        /// </summary>
        /// <returns>True se o serviço deve mudar de página.</returns>
        public bool 꾈()
        {
            // This document never asks for a page change. Page movement happens inside 꽀(string,
            // ...).
            return false;
        }

        public void 꽀(MultiConexaoSybase conexao, System.Net.WebSockets.Managed.ClientWebSocket socket, CancellationToken cancelamento)
        {
        }
    }
}
