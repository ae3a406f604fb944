/*
 * Drains the pending event queue of one record. It loads the record's certificate context, reads
 * the queued items, fetches or builds each item's XML, and sends it through a pipeline that the
 * factory creates for that context. Each step runs through an internal delegate field that
 * defaults to a private method, so the database reads, attempt counting, error marking and release
 * can be swapped before Processar is called. A send that throws records an attempt in the
 * database: once the count reaches three the item is marked as errored, otherwise it is released.
 * Whenever the context was loaded, the file at its path is deleted when the run ends.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using RENRATOR.InvoiceEvents.Application.UseCases.GetOrAssembleEventXml;
using RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Threading;

namespace 꼻
{
    public class ProcessadorFilaEventos
    {
        private readonly MultiConexaoSybase conexaoBanco;
        private readonly IEventosPipelineFactory repositorio;
        private readonly Action<string> log;
        /// <summary>
        /// Optional. Only ObterXml reads it, when the configured mode selects that branch;
        /// EventosDrainManager passes null here.
        /// </summary>
        private readonly Func<string> geradorXml;

        /// <summary>
        /// The constructor points each of these fields at the matching private method. Replacing
        /// one changes that step for every later Processar call on this instance.
        /// </summary>
        internal Func<int, CertificadoEventosContexto> obterEstado;
        internal Func<int, List<ItemFilaEvento>> carregarItens;
        internal Func<int, ItemFilaEvento, int> registrarTentativa;
        internal Action<int, ItemFilaEvento, string> marcarErro;
        internal Action<int, ItemFilaEvento> liberarItem;
        /// <summary>
        /// Pause between items in milliseconds, 200 by default; Processar treats negative values as
        /// 0.
        /// </summary>
        internal int intervaloEntreItensMs;
        internal Func<int, ItemFilaEvento, string> obterXml;

        public ProcessadorFilaEventos(
            MultiConexaoSybase conexao,
            IEventosPipelineFactory repositorioFila,
            Action<string> logLinha,
            Func<string> gerarXmlEvento = null)
        {
            conexaoBanco = conexao ?? throw new ArgumentNullException(a.gv.꽷꽶());
            repositorio = repositorioFila ?? throw new ArgumentNullException(a.gv.꽎꽕());
            log = logLinha ?? throw new ArgumentNullException(a.gv.꽎꼶());
            geradorXml = gerarXmlEvento;
            obterEstado = ObterEstado;
            carregarItens = CarregarItens;
            registrarTentativa = RegistrarTentativa;
            marcarErro = MarcarErro;
            liberarItem = LiberarItem;
            intervaloEntreItensMs = 200;
            obterXml = ObterXml;
        }

        /// <summary>
        /// Runs without cancellation, so the pause between items always lasts the full interval.
        /// </summary>
        public void Processar(int registro)
        {
            this.Processar(registro, CancellationToken.None);
        }

        public void Processar(int registro, CancellationToken cancellation)
        {
            // Checked before anything touches the database. A false result logs and returns
            // without loading state or deleting any file.
            if (!SaudeServicoEventos.꽫())
            {
                log(a.gv.꽎꼟() + registro + a.gv.꽎꾒());
                return;
            }

            CertificadoEventosContexto estado = obterEstado(registro);
            // A missing context ends the call here, before the try block, so the finally cleanup
            // does not run.
            if (estado == null)
            {
                log(a.gv.꽎꽞() + registro + a.gv.꽎꼧());
                return;
            }

            // From here on every exit reaches the finally that deletes the context's file,
            // including early returns, cancellation and exceptions.
            try
            {
                List<ItemFilaEvento> itens = carregarItens(registro);
                if (itens.Count == 0)
                {
                    log(a.gv.꽎꽝() + registro);
                    return;
                }

                log(a.gv.꽎꼜() + itens.Count + a.gv.꽎꽠() + registro);

                // One pipeline is created per call for the loaded context and disposed when the
                // loop ends or returns.
                using (IEventosPipeline eventoScope = repositorio.꽀(estado))
                {
                    for (int i = 0; i < itens.Count; i++)
                    {
                        ItemFilaEvento item = itens[i];

                        // Cancellation and the service check are tested before each item, so an
                        // item already being sent is never interrupted. A stop returns at once and
                        // leaves the remaining items untouched.
                        if (cancellation.IsCancellationRequested)
                        {
                            log(a.gv.꽎꼽() + registro + a.gv.꽎꼡());
                            return;
                        }

                        if (!SaudeServicoEventos.꽫())
                        {
                            log(a.gv.꽎꼯() + registro + a.gv.꽎꼡());
                            return;
                        }

                        string xml = obterXml(registro, item);
                        // Null or empty XML skips the item without recording an attempt.
                        if (string.IsNullOrEmpty(xml))
                        {
                            log(a.gv.꽎꼿() + item.Codigo + a.gv.꽎꽔());
                            continue;
                        }

                        // Only Accepted and Duplicated set this flag. It makes the method return
                        // right after that item, so one call completes at most one item and leaves
                        // the rest for a later call.
                        bool concluido = false;

                        try
                        {
                            SendEventCommand command = new SendEventCommand(
                                registro,
                                item.Codigo,
                                item.Tipo,
                                item.Sequencia,
                                xml,
                                estado.CaminhoArquivo,
                                estado.Senha);

                            // Outcomes that come back as a result, whatever they are, never touch
                            // the attempt counter. Only an exception thrown from here reaches the
                            // catch that counts attempts.
                            SendEventResult result = eventoScope.꽀(command);

                            switch (result.Outcome)
                            {
                                case EventOutcome.Accepted:
                                {
                                    log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꼷() + result.StatusDescription + a.gv.꽎꼼() + 10 + a.gv.꽎꽚());
                                    // SaudeServicoEventos.꽀 gets 10 for an accepted event and 5
                                    // for a duplicate. It is called with no argument for the
                                    // retry, timeout and unavailable outcomes.
                                    SaudeServicoEventos.꽀(10);
                                    concluido = true;
                                    break;
                                }
                                case EventOutcome.Duplicated:
                                {
                                    log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꼪() + result.StatusCode + a.gv.꽎꽓() + result.StatusDescription + a.gv.꽎꼼() + 5 + a.gv.꽎꽚());
                                    SaudeServicoEventos.꽀(5);
                                    concluido = true;
                                    break;
                                }
                                // These outcomes only log and fall through to the pause and the
                                // next item; the item is neither released nor marked.
                                case EventOutcome.WaitingRetry:
                                case EventOutcome.TransientError:
                                case EventOutcome.UnexpectedResponse:
                                {
                                    SaudeServicoEventos.꽀();
                                    log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꽨() + result.StatusCode + a.gv.꽫꼶() + result.StatusDescription);
                                    break;
                                }
                                case EventOutcome.TimedOut:
                                {
                                    SaudeServicoEventos.꽀();
                                    log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꽨() + result.StatusCode + a.gv.꽫꼶() + result.StatusDescription);
                                    break;
                                }
                                case EventOutcome.ServiceUnavailable:
                                {
                                    SaudeServicoEventos.꽀();
                                    log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꽅());
                                    break;
                                }
                                default:
                                {
                                    // Unlisted outcomes only log. A status code of 0 picks a
                                    // message without the code.
                                    if (result.StatusCode == 0)
                                    {
                                        log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꽧() + result.StatusDescription + a.gv.꽎꾁());
                                    }
                                    else
                                    {
                                        log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꽨() + result.StatusCode + a.gv.꽫꼶() + result.StatusDescription);
                                    }
                                    break;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            log(a.gv.꽎꼭() + item.Codigo + a.gv.꾅꼬() + registro + a.gv.꽫꼶() + exc.Message);

                            try
                            {
                                // Worked example: a returned count of 2 releases the item for
                                // another try, while 3 or more marks it as errored, with the
                                // exception text in the reason.
                                int tentativa = registrarTentativa(registro, item);
                                if (tentativa >= 3)
                                {
                                    string motivo = a.gv.꽎꼛() + exc.Message;
                                    log(a.gv.꽎꽉() + item.Codigo + a.gv.꽎꼸() + tentativa + a.gv.꽎꾆() + motivo);
                                    marcarErro(registro, item, motivo);
                                }
                                else
                                {
                                    liberarItem(registro, item);
                                }
                            }
                            catch (Exception exHandling)
                            {
                                // Failures while counting, marking or releasing are logged and
                                // swallowed, so the loop goes on to the next item.
                                log(a.gv.꽎꽁() + item.Codigo + a.gv.꾅꼬() + registro + a.gv.꽎꽳() + exHandling.Message);
                            }
                        }

                        if (concluido)
                        {
                            return;
                        }

                        // There is no pause after the last item. Waiting on the token's handle
                        // lets a cancellation end the pause early, and the next iteration's check
                        // then returns.
                        bool ultimo = i == itens.Count - 1;
                        int esperaMs = Math.Max(0, intervaloEntreItensMs);
                        if (!ultimo && esperaMs > 0)
                        {
                            cancellation.WaitHandle.WaitOne(esperaMs);
                        }
                    }
                }
            }
            finally
            {
                // Also runs when an exception escapes, for example from carregarItens or obterXml.
                this.RemoverArquivo(estado.CaminhoArquivo);
            }
        }

        /// <summary>
        /// Records one more attempt and returns the stored count. The write runs and commits in its
        /// own transaction before the count is read, so the read sees it. If the read finds no row,
        /// 3 is returned, which makes Processar mark the item as errored.
        /// </summary>
        private int RegistrarTentativa(int registro, ItemFilaEvento item)
        {
            ODBCManager activeQuery = new ODBCManager
            {
                CommandModel = a.gv.꽎꽛(),
                TableName = a.gv.꽎꽑()
            };
            activeQuery.AddArgumentsValue(a.gv.꽷(), registro);
            activeQuery.AddArgumentsValue(a.gv.꽎꽂(), item.Codigo);
            activeQuery.AddArgumentsValue(a.gv.꽎꾄(), item.Tipo);
            activeQuery.AddArgumentsValue(a.gv.꽎꼬(), item.Sequencia);

            ODBCManager selectQuery = new ODBCManager
            {
                CommandModel = a.gv.꽎꽭(),
                TableName = a.gv.꽎꽑()
            };
            selectQuery.AddArgumentsValue(a.gv.꽷(), registro);
            selectQuery.AddArgumentsValue(a.gv.꽎꽂(), item.Codigo);
            selectQuery.AddArgumentsValue(a.gv.꽎꾄(), item.Tipo);
            selectQuery.AddArgumentsValue(a.gv.꽎꼬(), item.Sequencia);

            this.conexaoBanco.BeginTransaction();
            try
            {
                this.conexaoBanco.ExecuteCommand(activeQuery, true);
                this.conexaoBanco.CommitTransaction();
            }
            catch
            {
                this.conexaoBanco.RollbackTransaction();
                throw;
            }

            using (var dataTable = conexaoBanco.GetDataTable(selectQuery, false))
            {
                if (dataTable.Rows.Count > 0)
                {
                    return System.Convert.ToInt32(dataTable.Rows[0][a.gv.꽫꽦()]);
                }
                return 3;
            }
        }

        /// <summary>
        /// Both commands run in one transaction. If either fails, the transaction is rolled back
        /// and the exception rethrown, so both writes apply or neither does. The second command
        /// targets a different table from the first.
        /// </summary>
        private void MarcarErro(int registro, ItemFilaEvento item, string motivo)
        {
            ODBCManager activeQuery = new ODBCManager
            {
                CommandModel = a.gv.꽎꽱(),
                TableName = a.gv.꽎꽑()
            };
            activeQuery.AddArgumentsValue(a.gv.꽷(), registro);
            activeQuery.AddArgumentsValue(a.gv.꽎꽂(), item.Codigo);
            activeQuery.AddArgumentsValue(a.gv.꽎꾄(), item.Tipo);
            activeQuery.AddArgumentsValue(a.gv.꽎꼬(), item.Sequencia);

            ODBCManager updateQuery = new ODBCManager
            {
                CommandModel = a.gv.꽎꾖(),
                TableName = a.gv.꽎꾎()
            };
            updateQuery.AddArgumentsValue(a.gv.꽷(), registro);
            updateQuery.AddArgumentsValue(a.gv.꽎꽂(), item.Codigo);
            updateQuery.AddArgumentsValue(a.gv.꽎꾄(), item.Tipo);
            updateQuery.AddArgumentsValue(a.gv.꽎꼬(), item.Sequencia);
            updateQuery.AddArgumentsValue(a.gv.꽎꾌(), 0);
            updateQuery.AddArgumentsValue(a.gv.꽎꼤(), a.gv.꽎꽙());
            updateQuery.AddArgumentsValue(a.gv.꽎꾀(), a.gv.꽎꽺());

            this.conexaoBanco.BeginTransaction();
            try
            {
                this.conexaoBanco.ExecuteCommand(activeQuery, true);
                this.conexaoBanco.ExecuteCommand(updateQuery, true);
                this.conexaoBanco.CommitTransaction();
            }
            catch
            {
                this.conexaoBanco.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// A single command with no explicit transaction, unlike the attempt and error writes.
        /// </summary>
        private void LiberarItem(int registro, ItemFilaEvento item)
        {
            ODBCManager query = new ODBCManager
            {
                CommandModel = a.gv.꽎꼞(),
                TableName = a.gv.꽎꽑()
            };
            query.AddArgumentsValue(a.gv.꽷(), registro);
            query.AddArgumentsValue(a.gv.꽎꽂(), item.Codigo);
            query.AddArgumentsValue(a.gv.꽎꾄(), item.Tipo);
            query.AddArgumentsValue(a.gv.꽎꼬(), item.Sequencia);

            this.conexaoBanco.ExecuteCommand(query, false);
        }

        /// <summary>
        /// Returns null instead of throwing when assembly fails, and Processar treats null as a
        /// skip. The mode setting is read again from configuration for every item.
        /// </summary>
        private string ObterXml(int registro, ItemFilaEvento item)
        {
            bool testMode = false;
            string mode = ConfigurationManager.AppSettings[a.gv.꽎꼢()];
            // The setting is trimmed and compared case-insensitively; a missing or empty value
            // keeps the normal path.
            if (!string.IsNullOrEmpty(mode) && string.Compare(mode.Trim(), a.gv.꽰꽿(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                testMode = true;
            }

            if (testMode)
            {
                // Needs a generator passed to the constructor. This call sits outside the try
                // below, so its exceptions propagate to Processar.
                return geradorXml();
            }

            try
            {
                // Each call opens a new DI scope bound to this instance's connection, so the use
                // case runs on the same connection as the queue queries. The scope is disposed
                // before returning.
                using (IServiceScope scope = EventosServiceProvider.CriarEscopo(conexaoBanco))
                {
                    return scope.ServiceProvider
                        .GetRequiredService<GetOrAssembleEventXmlUseCase>()
                        .Execute(new EventKey(registro, item.Codigo, item.Tipo, item.Sequencia));
                }
            }
            catch (Exception exc)
            {
                log(a.gv.꽎꾏() + item.Codigo + a.gv.꽗꽻() + registro + a.gv.꽎꽓() + exc.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the record's queued items in the order the query returns them. No rows gives an
        /// empty list, which Processar logs as nothing to do.
        /// </summary>
        private List<ItemFilaEvento> CarregarItens(int registro)
        {
            List<ItemFilaEvento> itens = new List<ItemFilaEvento>();
            ODBCManager query = new ODBCManager
            {
                CommandModel = a.gv.꽎꽈(),
                TableName = a.gv.꽎꽑()
            };
            query.AddArgumentsValue(a.gv.꽷(), registro);

            using (var registros = conexaoBanco.GetDataTable(query, false))
            {
                foreach (DataRow linha in registros.Rows)
                {
                    itens.Add(new ItemFilaEvento
                    {
                        Codigo = System.Convert.ToInt32(linha[a.gv.꽎꽂()]),
                        Tipo = System.Convert.ToInt32(linha[a.gv.꽎꾄()]),
                        Sequencia = System.Convert.ToInt32(linha[a.gv.꽎꼬()])
                    });
                }
            }

            return itens;
        }

        /// <summary>
        /// Deletion errors are logged, not thrown, so this cleanup in Processar's finally cannot
        /// replace an exception already in flight.
        /// </summary>
        private void RemoverArquivo(string caminho)
        {
            if (string.IsNullOrEmpty(caminho))
            {
                return;
            }

            try
            {
                if (File.Exists(caminho))
                {
                    File.Delete(caminho);
                }
            }
            catch (Exception exc)
            {
                log(a.gv.꽎꾓() + caminho + a.gv.꽫꼶() + exc.Message);
            }
        }

        /// <summary>
        /// Default context loader. A null return stops Processar before any item is read.
        /// </summary>
        private CertificadoEventosContexto ObterEstado(int registro)
        {
            return CertificadoEventosLoader.Carregar(conexaoBanco, registro, log);
        }
    }

    /// <summary>
    /// Three integers identify one queued event. Every database step passes this same triple as
    /// query arguments, and ObterXml passes it as the EventKey.
    /// </summary>
    public class ItemFilaEvento
    {
        private int codigo;
        private int tipo;
        private int sequencia;

        public int Codigo
        {
            get
            {
                return codigo;
            }
            set
            {
                codigo = value;
            }
        }

        public int Tipo
        {
            get
            {
                return tipo;
            }
            set
            {
                tipo = value;
            }
        }

        public int Sequencia
        {
            get
            {
                return sequencia;
            }
            set
            {
                sequencia = value;
            }
        }
    }
}
