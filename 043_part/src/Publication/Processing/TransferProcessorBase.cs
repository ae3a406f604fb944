using System.Collections.Generic;
using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Onvio;
using Transfer;

namespace Processing
{
    /// <summary>
    /// Base of the queue processors of an execution group (OnvioPublicationProcessor), written from
    /// it: the service's integration worker 꽷.IntegrationWorker under the names the processor calls. Its sender is
    /// the worker's action processor and its client the worker's service client; Prepare is the
    /// worker's preparation of the client (꽷), and the send pass (꽇) configures the client, runs
    /// ProcessQueues and finishes with its result. The company check (ShouldSend), the end of the
    /// retries (RetryOrFail), the reset of a company's remote ids (ResetRemoteIds) and the payroll
    /// reference (SyncPayrollReference) are the worker's own.
    /// </summary>
    public abstract class TransferProcessorBase : 꽷.IntegrationWorker
    {
        protected MultiConexaoSybase Connection
        {
            get { return this.Conexao; }
        }

        /// <summary>The group's log, which the client reports with (as the worker prepares it).</summary>
        protected global::꽀.LogGrupo ServiceConfig
        {
            get { return this.LogGeral; }
        }

        /// <summary>Cleared when the next sleep must be skipped once.</summary>
        protected bool StopProcess
        {
            get { return this.AguardarSleep; }
            set { this.AguardarSleep = value; }
        }

        protected TransferRules CurrentRules
        {
            get { return this.Sender().Rules; }
        }

        protected ExecutionStatus ExecutionStatus
        {
            get { return new ExecutionStatus(this.ControleStatusGrupo); }
        }

        protected void SetSender(SenderFactory sender)
        {
            this.DefinirProcessarAcao((global::꽀.ProcessarAcaoServico)sender);
        }

        protected SenderFactory Sender()
        {
            return (SenderFactory)this.ProcessarAcao();
        }

        protected void SetClient(OnvioPublicationClient client)
        {
            this.DefinirClienteServico((꽷.RequisicaoOnvioServico)client);
        }

        protected OnvioPublicationClient Client()
        {
            return (OnvioPublicationClient)this.ClienteServico();
        }

        protected void SetIsolationLevel(SybaseIsolationLevel level)
        {
            this.AlteraIsolationLevel(level);
        }

        /// <summary>The group's loaded transfer table of a code, with the job's rules; null when the group has none.</summary>
        protected TransferDefinition GetTransferDefinition(TransferTables table)
        {
            global::꽀.DadosTabelaServico loaded = this.GetDadosTabela(table);
            return loaded == null ? null : new TransferDefinition(loaded, this.Argumento);
        }

        /// <summary>Codes of the group's transfer tables.</summary>
        protected List<int> AllowedTables()
        {
            List<int> codes = new List<int>();
            foreach (global::꽀.DadosTabelaServico table in this.ListaTabelas)
            {
                codes.Add((int)table.Tabela());
            }
            return codes;
        }

        /// <summary>The same codes, comma-separated for an SQL IN list.</summary>
        protected string AllowedTablesList()
        {
            return this.GetListaCodigosTabela();
        }

        protected virtual bool Prepare()
        {
            return base.RealizaLogin();
        }

        protected override bool RealizaLogin()
        {
            return this.Prepare();
        }

        protected abstract GeneralReturns ProcessQueues();

        protected override GeneralReturns ExecutarLinhasAcoes()
        {
            this.ConfigureClient();
            GeneralReturns result = this.ProcessQueues();
            this.Finish(result);
            return result;
        }

        protected virtual void ConfigureClient()
        {
        }

        protected virtual void Finish(GeneralReturns result)
        {
        }

        protected virtual bool ShouldSend(QueueRecord record)
        {
            return base.꽀(record);
        }

        protected bool ShouldSend(QueueRecord record, ExecutionGroup group1, ExecutionGroup group2, ExecutionGroup group3, string settingsValue)
        {
            return this.꽀(record, group1, group2, group3, settingsValue);
        }

        protected virtual GeneralReturns RetryOrFail(DataRow row, QueueRecord record)
        {
            return base.InsereAvisoErroNumeroTentativas(row, record);
        }

        protected GeneralReturns RetryOrFail(DataRow row, QueueRecord record, ExecutionGroup warningGroup1, ExecutionGroup warningGroup2)
        {
            return this.InsereAvisoErroNumeroTentativas(row, record, warningGroup1, warningGroup2);
        }

        public virtual bool ResetRemoteIds(QueueRecord record)
        {
            return base.GeraInclusaoEmpresa(record);
        }

        protected virtual void SyncPayrollReference(QueueRecord record, TransferDefinition definition)
        {
            base.InsereEnvioClausulaAdicional(record, definition.Table());
        }
    }
}
