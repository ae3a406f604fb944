using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Base of the workers IntegrationWorkerManager starts, one per execution group: the service's
    /// counterpart of the window's ThreadAcaoBase (058). The thread starts in ExecutaThread(object) with its
    /// job (global::꽀.ControleDestino); each worker connects on its own connection, loads its group's transfer tables
    /// and runs its core (꼻) once per turn in mono-user mode, or until the job is stopped.
    /// </summary>
    public abstract class ThreadAcaoBase
    {
        /// <summary>The job the manager created for this worker.</summary>
        protected global::꽀.ControleDestino Argumento;

        /// <summary>The worker's own connection.</summary>
        protected MultiConexaoSybase Conexao;

        /// <summary>The group's status row.</summary>
        protected global::꽀.StatusGruposServico ControleStatusGrupo;

        /// <summary>The group's log.</summary>
        protected global::꽀.LogGrupo LogGeral;

        /// <summary>Warnings and database queries of the group.</summary>
        protected global::꽀.InteracaoBancoServico InteracaoBanco;

        /// <summary>The group's transfer tables, in execution order.</summary>
        protected List<global::꽀.DadosTabelaServico> ListaTabelas;

        /// <summary>
        /// Cleared when the next sleep must be skipped once (ThreadAcaoBase.ibAguardarSleep).
        /// </summary>
        protected bool AguardarSleep;

        protected ThreadAcaoBase()
        {
            this.AguardarSleep = true;
            this.Conexao = new MultiConexaoSybase();
            this.ControleStatusGrupo = new global::꽀.StatusGruposServico();
            this.LogGeral = new global::꽀.LogGrupo();
            this.InteracaoBanco = new global::꽀.InteracaoBancoServico();
            this.ListaTabelas = new List<global::꽀.DadosTabelaServico>();
            this.ControleStatusGrupo.Conexao = this.Conexao;
            this.LogGeral.DefinirConexao(this.Conexao);
            this.InteracaoBanco.DefinirConexao(this.Conexao);
        }

        /// <summary>The group's work for one pass.</summary>
        protected abstract GeneralReturns NucleoProcessoThread();

        /// <summary>Sleep between passes.</summary>
        protected abstract void Aguardar();

        /// <summary>Wait for the next turn in mono-user mode.</summary>
        protected abstract void AguardarQuandoMono();

        /// <summary>
        /// Thread entry: in mono-user mode the worker runs one pass whenever it has its turn, until
        /// it is stopped; otherwise it runs its loop once. The job's started flag is cleared when
        /// the thread ends.
        /// </summary>
        public void ExecutaThread(object argumento)
        {
            this.Argumento = (global::꽀.ControleDestino)argumento;
            if (this.Argumento.ControleFalha())
            {
                while (true)
                {
                    if (!this.Argumento.IntegracaoNotificada())
                    {
                        this.ProcessoThread();
                        // The turn is handed back (ThreadAcaoBase.verificacaoAguardarNucleoProcessoThread):
                        // the worker waits for the next one unless its sleep was skipped.
                        this.Argumento.DefinirIntegracaoNotificada(this.AguardarSleep);
                    }
                    if (this.Argumento.Parado())
                    {
                        break;
                    }
                    this.AguardarQuandoMono();
                }
            }
            else
            {
                this.ProcessoThread();
            }
            this.Argumento.DefinirIntegracaoEnviada(false);
        }

        /// <summary>
        /// One run: connects, initialises and runs the core once (mono-user) or until stopped. Any
        /// exception marks the group with error and is logged; the connection is always closed.
        /// </summary>
        protected virtual void ProcessoThread()
        {
            try
            {
                if (this.ConectarBanco())
                {
                    this.Inicializa();
                    if (this.Argumento.ControleFalha())
                    {
                        this.NucleoProcessoThread();
                    }
                    else
                    {
                        while (!this.Argumento.Parado())
                        {
                            this.NucleoProcessoThread();
                        }
                    }
                    this.ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
                }
            }
            catch (Exception e)
            {
                try
                {
                    this.ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
                    this.GravarLog(e.Message + " Principal ST:" + e.StackTrace);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                try
                {
                    this.Conexao.Desconectar();
                }
                catch (Exception)
                {
                }
                this.Argumento.DefinirIntegracaoEnviada(false);
            }
        }

        /// <summary>Connects the worker's connection; false when it cannot.</summary>
        public bool ConectarBanco()
        {
            try
            {
                this.Conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                this.Conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), this.NomeConexaoGrupo((int)this.Argumento.GrupoExecucao()));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The name the connection of a group is identified by.</summary>
        public string NomeConexaoGrupo(int grupo)
        {
            return "Grupo-" + grupo;
        }

        /// <summary>
        /// Ties the status, the log and the queries to the job's group and connection, and loads
        /// the group's transfer tables.
        /// </summary>
        protected virtual void Inicializa()
        {
            this.ControleStatusGrupo.Conexao = this.Conexao;
            this.ControleStatusGrupo.DefinirGrupo(this.Argumento.GrupoExecucao());
            this.ControleStatusGrupo.DefinirDestino(this.Argumento.TipoDestino());
            this.LogGeral.DefinirConexao(this.Conexao);
            this.LogGeral.DefinirGrupo(this.Argumento.GrupoExecucao());
            this.LogGeral.DefinirIdThread(this.Argumento.OrdemPreferencia());
            this.InteracaoBanco.DefinirConexao(this.Conexao);
            this.CarregarTabelas(Selects.getSelectCarregarTabelas(this.Argumento.GrupoExecucao()));
        }

        /// <summary>Records the result of a pass: an error marks the group with error.</summary>
        protected virtual void Finaliza(GeneralReturns retorno)
        {
            if (retorno == GeneralReturns.Error)
            {
                this.ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WithError);
            }
        }

        /// <summary>Writes a message to the group's log.</summary>
        public void GravarLog(string mensagem)
        {
            this.LogGeral.DefinirGrupo(this.Argumento.GrupoExecucao());
            this.LogGeral.GravarLog(mensagem, GravaLog.TIPO_MENSAGEM, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// Writes a message to the log under the given group and table
        /// (ThreadAcaoBase.gravarLog(asInformacao, aiGrupo, aiTabela)).
        /// </summary>
        protected void GravarLog(string mensagem, ExecutionGroup grupo, TransferTables tabela)
        {
            this.LogGeral.DefinirGrupo(grupo);
            this.LogGeral.DefinirTabela(tabela);
            this.LogGeral.GravarLog(mensagem, GravaLog.TIPO_MENSAGEM, 0L, SolutionCodes.None);
        }

        /// <summary>Sets the isolation level of the worker's connection (ThreadAcaoBase.alteraIsolationLevel).</summary>
        protected void AlteraIsolationLevel(SybaseIsolationLevel nivel)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "set transaction isolation level " + (int)nivel };
            this.Conexao.ExecuteCommand(comando);
        }

        /// <summary>The loaded transfer table of a code; null when the group has no such table.</summary>
        protected global::꽀.DadosTabelaServico GetDadosTabela(TransferTables tabela)
        {
            foreach (global::꽀.DadosTabelaServico item in this.ListaTabelas)
            {
                if (item.Tabela() == tabela)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>Comma-separated codes of the loaded tables, for an SQL IN list ("1,5,9").</summary>
        protected string GetListaCodigosTabela()
        {
            StringBuilder codigos = new StringBuilder();
            foreach (global::꽀.DadosTabelaServico item in this.ListaTabelas)
            {
                if (codigos.Length > 0)
                {
                    codigos.Append(",");
                }
                codigos.Append((int)item.Tabela());
            }
            return codigos.ToString();
        }

        /// <summary>
        /// Whether the database and the service are in the same version. Once a mismatch is found
        /// (global::꽀.EstadoProcesso.VersaoIncompativel) every later call answers false without checking again; only a mismatch where
        /// the database is older is logged.
        /// </summary>
        protected bool VerificaVersaoCorreta()
        {
            if (global::꽀.EstadoProcesso.VersaoIncompativel())
            {
                return false;
            }

            global::꽀.VerificacaoVersao verificador = new global::꽀.VerificacaoVersao(this.Conexao);
            string versaoBanco;
            int resultado = verificador.Comparar(this.Argumento.ControleFalha(), out versaoBanco);
            if (resultado == global::꽀.VerificacaoVersao.VERSAO_COMPATIVEL)
            {
                return true;
            }

            if (resultado == global::꽀.VerificacaoVersao.VERSAO_BANCO_INFERIOR)
            {
                this.GravarLog(verificador.MensagemVersao(resultado));
            }
            global::꽀.EstadoProcesso.DefinirVersaoIncompativel(true);
            return false;
        }

        /// <summary>
        /// When a pass cannot run: a multi-user worker sleeps; a mono-user one gives its turn back
        /// (it waits for the action only if the sleep flag asks it to).
        /// </summary>
        protected void VerificacaoAguardarNucleoProcessoThread()
        {
            if (!this.Argumento.ControleFalha())
            {
                this.Aguardar();
            }
            else
            {
                this.Argumento.DefinirIntegracaoNotificada(this.AguardarSleep);
            }
        }

        private void CarregarTabelas(string consulta)
        {
            this.ListaTabelas.Clear();
            ODBCManager comando = new ODBCManager { CommandModel = consulta, TableName = "TABELA" };
            using (DataTable tabela = this.Conexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    this.ListaTabelas.Add(this.CriarTabela(linha));
                }
            }
        }

        /// <summary>
        /// One transfer table from its row (the columns of Selects.getSelectCarregarTabelas), with
        /// its log tied to the worker's connection, group, table and thread, and its columns.
        /// </summary>
        private global::꽀.DadosTabelaServico CriarTabela(DataRow linha)
        {
            global::꽀.DadosTabelaServico item = new global::꽀.DadosTabelaServico();
            item.DefinirGrupo((ExecutionGroup)Convert.ToInt32(linha["GRUPO"]));
            item.DefinirTabela((TransferTables)Convert.ToInt32(linha["CODIGO"]));
            item.DefinirNomeTabela(linha["TABELA"].ToString());
            item.DefinirCriador(linha["CRIADOR"].ToString());
            item.DefinirNomeXml(linha["NOME_XML"].ToString());
            item.DefinirTagPaiXmlRecebimento(linha["TAG_PAI_XML_RECEBIMENTO"].ToString());
            item.DefinirPossuiTabelaAuxiliar(Convert.ToBoolean(linha["POSSUI_TABELA_AUXILIAR"]));
            item.DefinirCodigoTabelaBaixar(Convert.ToInt32(linha["CODIGO_TABELA_BAIXAR"]));
            item.DefinirComandoCargaInicial(linha["COMANDO_CARGA_INICIAL"].ToString());
            item.DefinirOrdem(Convert.ToInt32(linha["ORDEM"]));
            item.DefinirTagIdXml(Convert.ToInt32(linha["TAG_ID_XML"]));
            item.DefinirVersaoXml(Convert.ToInt32(linha["VERSAO_XML"]));
            item.DefinirEndPoint(linha["ENDPOINT"].ToString());
            item.DefinirLoginPorUsuario(Convert.ToBoolean(linha["LOGIN_POR_USUARIO"]));
            item.DefinirBuscaRegistroPorGuid(Convert.ToBoolean(linha["BUSCA_REGISTRO_POR_GUID"]));
            item.DefinirUsaMetodoPost(Convert.ToBoolean(linha["USA_METODO_POST"]));
            item.DefinirExcluirRegistrosNaoRecebidos(Convert.ToBoolean(linha["EXCLUIR_REGISTROS_NAO_RECEBIDOS"]));
            item.DefinirTipoRetorno((ReturnBodyType)Convert.ToInt32(linha["TIPO_RETORNO"]));
            item.DefinirEndPointGarvelia(linha["ENDPOINT"].ToString());
            item.DefinirTabelaBlocoInformacoes(Convert.ToInt32(linha["TABELA_BLOCO_INFORMACOES"]));
            item.DefinirSincroniaOnvioConcluida(Convert.ToBoolean(linha["SINCRONIA_ONVIO_CONCLUIDA"]));
            item.DefinirFiltroConsulta(linha["FILTRO_CONSULTA"].ToString());
            item.DefinirFiltroConsultaPosWhere(linha["FILTRO_CONSULTA_POS_WHERE"].ToString());
            item.DefinirEnvioAssincrono(Convert.ToBoolean(linha["ENVIO_ASSINCRONO"]));
            item.DefinirNomeTabelaBlocoInformacoes(linha["NOME_TABELA_BLOCO_INFORMACOES"].ToString());
            item.DefinirUploadStaticFiles(Convert.ToInt32(linha["UPLOAD_STATIC_FILES"]));
            item.DefinirConexao(this.Conexao);
            item.Log.DefinirGrupo(item.Grupo());
            item.Log.DefinirTabela(item.Tabela());
            item.Log.DefinirIdThread(this.Argumento.OrdemPreferencia());
            item.CarregarColunas();
            if (item.PossuiTabelaAuxiliar())
            {
                item.CarregarTabelaAuxiliar();
            }
            return item;
        }
    }
}
