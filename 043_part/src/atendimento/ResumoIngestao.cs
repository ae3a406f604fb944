/*
 * Counts what happened during an ingestion pass and stores the totals as a single JSON row.
 * Callers increment counters as events are received, published, duplicated, failed, cancelled or
 * enqueued, and add one latency sample per completed send. RegistrarResumo then serializes every
 * counter with its metric name from Recursos.Textos and inserts the result through the shared SQL
 * executor. The counters are never reset, so a second RegistrarResumo on the same instance writes
 * the cumulative totals again.
 */
namespace Atendimento
{
    using System;
    using Newtonsoft.Json;
    using ExecutorSql = Dominio.AgenteDorleVex.Domain.ESocial.Api.ComandoBanco;

    internal class ResumoIngestao
    {
        public const string Contador_Evento_Recebido_Total = "cdm.ingestao.evento.recebido.total";
        public const string Contador_Evento_Publicado_Total = "cdm.ingestao.evento.publicado.total";
        public const string Contador_Evento_Duplicado_Total = "cdm.ingestao.evento.duplicado.total";
        public const string Contador_Evento_Erro_Total = "cdm.ingestao.evento.erro.total";
        public const string Contador_Evento_NoturnoCancelado_Total = "cdm.ingestao.evento.noturno_cancelado.total";
        public const string Contador_Evento_Arrependimento_Total = "cdm.ingestao.evento.arrependimento.total";
        public const string Contador_Evento_MonitorEnfileirado_Total = "cdm.ingestao.evento.monitor_enfileirado.total";
        public const string Contador_Carga_EmpresaConcluida_Total = "cdm.ingestao.carga.empresa_concluida.total";
        public const string Contador_Carga_EmpresaEsgotada_Total = "cdm.ingestao.carga.empresa_esgotada.total";
        public const string Histograma_Evento_Latencia_Ms = "cdm.ingestao.evento.latencia.ms";

        private const string serviceName = "dominio-contabil-tm";
        private const string tags = "ingestao_esocial";

        private int recebidos;
        private int duplicados;
        private int publicados;
        private int erros;
        private int noturnoCancelados;
        private int arrependimentos;
        private int monitorEnfileirados;
        private int cargasConcluidas;
        private int cargasEsgotadas;
        private long somaLatenciaMs;
        private long maximoLatenciaMs;
        private int amostrasLatencia;

        public void RegistrarRecebido()
        {
            recebidos++;
        }

        public void RegistrarDuplicado()
        {
            duplicados++;
        }

        public void RegistrarPublicado()
        {
            publicados++;
        }

        public void RegistrarErro()
        {
            erros++;
        }

        /// <summary>
        /// The bulk counters ignore zero and negative quantities: 3 adds 3, while 0 or -2 leaves
        /// the total unchanged.
        /// </summary>
        public void RegistrarNoturnoCancelado(int quantidade)
        {
            if (quantidade > 0) {
                noturnoCancelados += quantidade;
            }
        }

        public void RegistrarArrependimento(int quantidade)
        {
            if (quantidade > 0) {
                arrependimentos += quantidade;
            }
        }

        public void RegistrarMonitorEnfileirado(int quantidade)
        {
            if (quantidade > 0) {
                monitorEnfileirados += quantidade;
            }
        }

        public void RegistrarCargaConcluida()
        {
            cargasConcluidas++;
        }

        public void RegistrarCargaEsgotada()
        {
            cargasEsgotadas++;
        }

        /// <summary>
        /// Keeps the sum, count and maximum rather than every sample. The maximum starts at 0, so
        /// only a positive latency can become the maximum.
        /// </summary>
        public void RegistrarLatenciaMs(long latenciaMs)
        {
            somaLatenciaMs += latenciaMs;
            amostrasLatencia++;
            if (latenciaMs > maximoLatenciaMs) {
                maximoLatenciaMs = latenciaMs;
            }
        }

        private bool PossuiDados()
        {
            // True once any counter or the latency sample count is above zero; a pass in which
            // nothing was counted writes no row.
            return recebidos > 0 || publicados > 0 || duplicados > 0 || erros > 0 || noturnoCancelados > 0 || arrependimentos > 0 || monitorEnfileirados > 0 || cargasConcluidas > 0 || cargasEsgotadas > 0 || amostrasLatencia > 0;
        }

        private long CalcularMediaLatenciaMs()
        {
            if (amostrasLatencia <= 0) {
                return 0;
            }

            // Integer division truncates: samples of 120, 80 and 95 give 295 / 3 = 98, not 98.33.
            // With no samples the method returns 0 instead of dividing by zero.
            return somaLatenciaMs / amostrasLatencia;
        }

        public void RegistrarResumo(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            try {
                // A null connection or an all-zero summary returns without writing anything.
                if (conexao == null || !PossuiDados()) {
                    return;
                }

                // Timestamp is the local clock time at the moment of writing, and each metric is
                // paired with its display name. Latencia carries the average, maximum and sample
                // count instead of a single total.
                string dados = JsonConvert.SerializeObject(new {
                    Servico = Recursos.Textos.NomeServico(),
                    Timestamp = DateTime.Now,
                    Metricas = new
                    {
                        Recebidos = new { Nome = Recursos.Textos.MetricaRecebidos(), Total = recebidos },
                        Publicados = new { Nome = Recursos.Textos.MetricaPublicados(), Total = publicados },
                        Duplicados = new { Nome = Recursos.Textos.MetricaDuplicados(), Total = duplicados },
                        Erros = new { Nome = Recursos.Textos.MetricaErros(), Total = erros },
                        NoturnoCancelados = new { Nome = Recursos.Textos.MetricaNoturnoCancelado(), Total = noturnoCancelados },
                        Arrependimentos = new { Nome = Recursos.Textos.MetricaArrependimento(), Total = arrependimentos },
                        MonitorEnfileirados = new { Nome = Recursos.Textos.MetricaMonitorEnfileirado(), Total = monitorEnfileirados },
                        CargasConcluidas = new { Nome = Recursos.Textos.MetricaCargaConcluida(), Total = cargasConcluidas },
                        CargasEsgotadas = new { Nome = Recursos.Textos.MetricaCargaEsgotada(), Total = cargasEsgotadas },
                        Latencia = new { Nome = Recursos.Textos.MetricaLatencia(), MediaMs = CalcularMediaLatenciaMs(), MaximoMs = maximoLatenciaMs, Amostras = amostrasLatencia }
                    }
                });

                var comando = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = Recursos.Textos.SqlInserirResumo(),
                    TableName = Recursos.Textos.TabelaResumoMetrica()
                };
                // The connection code and the JSON text are bound as arguments of the insert.
                comando.AddArgumentsValue(Recursos.Textos.ParametroConexao(), Recursos.Textos.CodigoConexao());
                comando.AddArgumentsValue(Recursos.Textos.ParametroDados(), dados);
                ExecutorSql.Executar(conexao, comando);
            }
            catch (Exception ex) {
                global::꽀.EventLogServico.IncluirLog(Recursos.Textos.ErroRegistrarResumo() + ex.Message, Recursos.Textos.OrigemResumoIngestao(), Guid.NewGuid().ToString(), Recursos.Textos.OrigemLog(), null);
            }
        }
    }
}
