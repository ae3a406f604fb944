namespace svDorleVexRotinasAutomaticas
{
    using System;
    using System.Data;
    using atendimento.Enums;
    using atendimento.Transmissao.Banking.Request;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using Newtonsoft.Json;

    /// <summary>
    /// Base of the MIDIS banking routines (IntegracaoBancoMidis.PE), written from them: the
    /// connections (the reduced-log one the queues and results live on, and DorleVex's, which holds
    /// the partner's settings), the schedule and send settings it is created with, the orchestrator
    /// messages (the group log), the bookkeeping of each record's execution on its transfer table
    /// (opened for the table and request, saved as a row whose sequence the record is logged
    /// under, finished after the send), the request to the partner for a partner id, and the
    /// stored result of each send. Commands, addresses and paths are in TextosMidis (not in the project).
    /// </summary>
    public abstract class MidisExecucaoTarefa
    {
        protected MensagensOrquestrador _mensagensOrquestrador;

        private TransferTables tabelaAtual;

        private long solicitacaoAtual;

        protected MidisExecucaoTarefa(MultiConexaoSybase conexaoLogReduzido, MultiConexaoSybase conexaoDorleVex, Threads.Config.TimerTarefaConfig timer, EnvioBanking config)
        {
            this.ConexaoLogReduzido = conexaoLogReduzido;
            this.ConexaoDorleVex = conexaoDorleVex;
            this.Timer = timer;
            this.Config = config;
            this._mensagensOrquestrador = new MensagensOrquestrador();
            this._mensagensOrquestrador.DefinirConexao(conexaoLogReduzido);
        }

        protected MultiConexaoSybase ConexaoLogReduzido { get; private set; }

        protected MultiConexaoSybase ConexaoDorleVex { get; private set; }

        protected Threads.Config.TimerTarefaConfig Timer { get; private set; }

        protected EnvioBanking Config { get; private set; }

        public abstract void Executar();

        protected void IniciarTransferTable(TransferTables tabela, int solicitacao)
        {
            this.tabelaAtual = tabela;
            this.solicitacaoAtual = solicitacao;
        }

        /// <summary>Writes the execution row of the record opened by IniciarTransferTable and returns its sequence.</summary>
        protected long SalvaTransferTable(TransferTables tabela)
        {
            ODBCManager inclusao = new ODBCManager { CommandModel = TextosMidis.SqlIncluirExecucao(), TableName = TextosMidis.TabelaExecucao() };
            inclusao.AddArgumentsValue(TextosMidis.ParametroTabela(), (int)tabela);
            inclusao.AddArgumentsValue(TextosMidis.ParametroSolicitacao(), tabela == this.tabelaAtual ? this.solicitacaoAtual : 0L);
            this.ConexaoLogReduzido.ExecuteCommand(inclusao, false);

            ODBCManager consulta = new ODBCManager { CommandModel = TextosMidis.SqlUltimaExecucao(), TableName = TextosMidis.TabelaExecucao() };
            consulta.AddArgumentsValue(TextosMidis.ParametroTabela(), (int)tabela);
            using (DataTable linhas = this.ConexaoLogReduzido.GetDataTable(consulta, false))
            {
                return linhas.Rows.Count == 0 || linhas.Rows[0][0] == DBNull.Value ? 0L : Convert.ToInt64(linhas.Rows[0][0]);
            }
        }

        protected void FinalizarTransferTable(long seqExecucao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosMidis.SqlFinalizarExecucao(), TableName = TextosMidis.TabelaExecucao() };
            comando.AddArgumentsValue(TextosMidis.ParametroExecucao(), seqExecucao);
            this.ConexaoLogReduzido.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// Sends the request, as JSON (with the given settings, if any), to the partner's record of
        /// that id, in production or homologation as the partner's settings say (homologation when
        /// they cannot be read).
        /// </summary>
        protected SalvarRetornoBanking CallRequest(object requisicao, Guid bper, Method metodo, JsonSerializerSettings configuracoes)
        {
            string conteudo = configuracoes == null ? JsonConvert.SerializeObject(requisicao) : JsonConvert.SerializeObject(requisicao, configuracoes);
            bool producao;
            try
            {
                producao = !new ParametrosMidis(this.ConexaoDorleVex).EhHomologacao();
            }
            catch
            {
                producao = false;
            }

            return new ClienteMidis(producao, this._mensagensOrquestrador).Enviar(TextosMidis.CaminhoRegistro() + bper.ToString(), conteudo, metodo);
        }

        /// <summary>Stores the result of one send (1 sent, 0 not) for the record's code and partner id.</summary>
        protected void SalvarRetorno(string codigo, int usuario, Guid bper, string mensagem, int configuracao, int situacao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosMidis.SqlIncluirRetorno(), TableName = TextosMidis.TabelaRetorno() };
            comando.AddArgumentsValue(TextosMidis.ParametroCodigo(), codigo ?? string.Empty);
            comando.AddArgumentsValue(TextosMidis.ParametroUsuario(), usuario);
            comando.AddArgumentsValue(TextosMidis.ParametroBper(), bper.ToString());
            comando.AddArgumentsValue(TextosMidis.ParametroMensagem(), mensagem ?? string.Empty);
            comando.AddArgumentsValue(TextosMidis.ParametroConfiguracao(), configuracao);
            comando.AddArgumentsValue(TextosMidis.ParametroSituacao(), situacao);
            this.ConexaoLogReduzido.ExecuteCommand(comando, false);
        }
    }
}
