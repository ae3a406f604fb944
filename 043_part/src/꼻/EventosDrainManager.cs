/*
 * Runs one drain pass over every record with queued events. It first resets stuck queue items,
 * then loads the record list and hands each record to a single ProcessadorFilaEventos built with
 * the same connection, factory and log. Failures are contained per step and per record, so one bad
 * record does not stop the others. Only a failure to load the list ends the pass early.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Threading;

namespace 꼻
{
    public class EventosDrainManager
    {
        private readonly MultiConexaoSybase conexaoBanco;

        private readonly IEventosPipelineFactory repositorio;

        private readonly Action<string> log;

        /// <summary>
        /// The constructor sets both steps to the private methods; they are internal delegates, so
        /// they can be replaced before Executar runs.
        /// </summary>
        internal Func<int> resetarItensPresos;

        internal Func<System.Collections.Generic.List<int>> carregarRegistros;

        public EventosDrainManager(
            MultiConexaoSybase conexao,
            IEventosPipelineFactory processadorFila,
            Action<string> logLinha)
        {
            conexaoBanco = conexao ?? throw new ArgumentNullException(a.gv.꽷꽶());
            repositorio = processadorFila ?? throw new ArgumentNullException(a.gv.꽎꽕());
            log = logLinha ?? throw new ArgumentNullException(a.gv.꽎꼶());
            resetarItensPresos = ResetarItensPresos;
            carregarRegistros = CarregarRegistros;
        }

        public void Executar()
        {
            this.Executar(CancellationToken.None);
        }

        public void Executar(CancellationToken cancellation)
        {
            try
            {
                // A failed reset is logged, and the pass continues with loading records.
                int highWater = resetarItensPresos();
                if (highWater > 0)
                {
                    log(a.gv.꽼꽀() + highWater + a.gv.꽼꽫());
                }
            }
            catch (Exception exErro)
            {
                log(a.gv.꽼꼻() + exErro.Message);
            }

            System.Collections.Generic.List<int> registros;
            try
            {
                registros = carregarRegistros();
            }
            catch (Exception exLoad)
            {
                log(a.gv.꽼꼨() + exLoad.Message);
                return;
            }

            if (registros.Count == 0)
            {
                log(a.gv.꽼꽒());
                return;
            }

            log(a.gv.꽼꽀() + registros.Count + a.gv.꽼꾈());

            // One processor serves every record in the pass, and its generator argument is null.
            ProcessadorFilaEventos processador = new ProcessadorFilaEventos(conexaoBanco, repositorio, log, null);

            foreach (int registro in registros)
            {
                // Cancellation is checked between records and also passed on, so Processar can
                // stop between items of the current record.
                if (cancellation.IsCancellationRequested)
                {
                    log(a.gv.꽼꽷());
                    break;
                }

                try
                {
                    log(a.gv.꽼꽇() + registro);
                    processador.Processar(registro, cancellation);
                    log(a.gv.꽼꽋() + registro + a.gv.꽼꽰());
                }
                catch (Exception exc)
                {
                    // An exception from one record is logged, and the loop moves on to the next
                    // record.
                    log(a.gv.꽼꾅() + registro + a.gv.꽫꼶() + exc.Message);
                }
            }

            log(a.gv.꽼꼲());
        }

        /// <summary>
        /// Passes -10 unchanged as the command argument and returns ExecuteCommand's integer
        /// result. Executar logs that result when it is above zero.
        /// </summary>
        private int ResetarItensPresos()
        {
            ODBCManager query = new ODBCManager
            {
                CommandModel = a.gv.꽼꽿(),
                TableName = a.gv.꽎꽑()
            };
            query.AddArgumentsValue(a.gv.꽼꾉(), -10);
            return conexaoBanco.ExecuteCommand(query, false);
        }

        /// <summary>
        /// Reads one integer column per row. No rows gives an empty list, and Executar then logs
        /// and returns.
        /// </summary>
        private System.Collections.Generic.List<int> CarregarRegistros()
        {
            System.Collections.Generic.List<int> registros = new System.Collections.Generic.List<int>();
            ODBCManager query = new ODBCManager
            {
                CommandModel = a.gv.꽼꽄(),
                TableName = a.gv.꽎꽑()
            };

            using (var dataTable = conexaoBanco.GetDataTable(query, false))
            {
                foreach (DataRow linha in dataTable.Rows)
                {
                    registros.Add(System.Convert.ToInt32(linha[a.gv.꽷()]));
                }
            }

            return registros;
        }
    }
}
