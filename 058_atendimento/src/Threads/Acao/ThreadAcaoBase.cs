/*
 * Base for worker threads that each serve one execution group over their own Sybase connection.
 * executaThread runs processoThread once, or in single-user mode repeatedly until ibParar is set.
 * processoThread connects, initialises and loads the group's table definitions into iListTabelas,
 * then calls the subclass's nucleoProcessoThread once or in a loop. The table definitions, the
 * status controller and the loggers all share the connection object created in the constructor.
 * Helper methods cover logging, version checks, waiting and the isolation level.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Text;
using System.Xml.Schema;

using ConexoesDBODBC;

using atendimento.Enums;

namespace  atendimento.Threads.Acao
{
    public abstract class ThreadAcaoBase
    {
        protected const int TIPO_PROCESSAMENTO_LINHAS_ACOES_CARGAS_INICIAIS = 1;
        protected const int TIPO_PROCESSAMENTO_LINHAS_ACOES_ENVIO_NORMAL = 2;
        protected const int TIPO_PROCESSAMENTO_LINHAS_ACOES_LIMITADAS = 3;

        /// <summary>
        /// In single-user mode this value is copied into ibAguardarAcao after each core pass, and
        /// executaThread skips processing while that flag is true.
        /// </summary>
        public bool ibAguardarSleep;
        public ArgumentosThread iArgumento;
        /// <summary>
        /// A single connection shared by the status controller, the general log, the database
        /// helper and every loaded table.
        /// </summary>
        public MultiConexaoSybase iConexao;
        protected List<DadosTabela> iListTabelas;
        protected atendimento.GravaLog iGravaLogGeral;
        protected ControleStatusGrupos iControleStatusGrupo;
        protected ControleVersao iControleVersao;
        protected atendimento.InteracaoBanco iInteracaoBanco;

        #region metodos abstracts
        protected abstract GeneralReturns nucleoProcessoThread();
        protected abstract void aguardar();
        protected abstract void aguardarQuandoMono();
        protected abstract void finaliza(GeneralReturns aRetorno);
        #endregion
        #region Metodos construtores
        public ThreadAcaoBase()
        {
            ibAguardarSleep = true;
            iGravaLogGeral = new atendimento.GravaLog();
            iConexao = new MultiConexaoSybase();
            iControleVersao = new ControleVersao();
            iInteracaoBanco = new atendimento.InteracaoBanco();
            iListTabelas = new List<DadosTabela>();
            iControleStatusGrupo = new ControleStatusGrupos();
            // These assignments come after iConexao is created so that every helper uses the same
            // connection.
            iControleStatusGrupo.iConexao = iConexao;
            iGravaLogGeral.iConexao = iConexao;
            iInteracaoBanco.iConexao = iConexao;
        }
        #endregion
        /// <summary>
        /// Thread entry point; aArgumento must be an ArgumentosThread. Single-user mode loops: it
        /// processes only while ibAguardarAcao is false, stops after a pass once ibParar is set,
        /// and otherwise waits through aguardarQuandoMono. Other modes make a single processoThread
        /// call, which does its own looping.
        /// </summary>
        public void executaThread(object aArgumento)
        {
            iArgumento = (ArgumentosThread)aArgumento;
            if (iArgumento.ibMonoUsuario)
            {
                while (true)
                {
                    if (!iArgumento.ibAguardarAcao)
                    {
                        processoThread();
                    }
                    if (iArgumento.ibParar)
                    {
                        break;
                    }
                    aguardarQuandoMono();
                }
            }
            else
            {
                processoThread();
            }
            // Cleared when the method ends, including after the single-user loop.
            iArgumento.ibThreadIniciada = false;
        }
        /// <summary>
        /// Any exception marks the group WithError; the finally always disconnects and, outside
        /// single-user mode, clears ibThreadIniciada.
        /// </summary>
        protected virtual void processoThread()
        {
            GeneralReturns loRetorno = GeneralReturns.Success;
            try
            {
                // If the connection fails, nothing runs, but the finally block still disconnects
                // and resets the flag.
                if (conectarBanco())
                {
                    inicializa();
                    carregarTabelas();
                    if (iArgumento.ibMonoUsuario)
                    {
                        loRetorno = nucleoProcessoThread();
                    }
                    else
                    {
                        // ibParar is checked only before each pass, so a pass that is already
                        // running completes first.
                        while (true)
                        {
                            if (iArgumento.ibParar)
                            {
                                break;
                            }
                            loRetorno = nucleoProcessoThread();
                        }
                    }
                    iConexao.desconectar();
                }
            }
            catch (Exception e)
            {
                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError); 
                gravarLog(e.Message + " Principal ST:" + e.StackTrace.ToString());
            }
            finally
            {
                iConexao.desconectar();
                if (!iArgumento.ibMonoUsuario)
                {
                    iArgumento.ibThreadIniciada = false;
                }
            }
        }
        /// <summary>
        /// Names the connection after the group number; for example, group 7 gives Grupo-7. Any
        /// exception is swallowed and reported only as false.
        /// </summary>
        protected bool conectarBanco()
        {
            try
            {
                iConexao.conectar(DadosConexao.isConexao,
                                  DadosConexao.isUsuario,
                                  DadosConexao.isSenha,
                                  "Grupo-" + (int)iArgumento.ilCodigoGrupo);
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        protected void carregarTabelas()
        {
            carregarTabelasGrupo(iArgumento.ilCodigoGrupo);
        }
        protected void carregarTabelasGrupo(ExecutionGroup aExecutionGroup)
        {
            string lsSelect = "";
            lsSelect = Selects.getSelectCarregarTabelas(aExecutionGroup);
            popularListaTabelas(lsSelect);
        }
        protected void carregarTabela(TransferTables aTransferTables)
        {
            string lsSelect = "";
            lsSelect = Selects.getSelectCarregarTabela(aTransferTables);
            popularListaTabelas(lsSelect);
        }
        /// <summary>
        /// Clears the list first, so it holds only the tables from the latest select. If the select
        /// or a row fails, the list is left partly filled and the exception propagates after the
        /// DataTable is disposed.
        /// </summary>
        protected void popularListaTabelas(string asSelect)
        {
            DataTable loDataTable = null;
            iListTabelas.Clear();
            try
            {
                loDataTable = iConexao.getDadosSelect(asSelect, "tabela");
                foreach (DataRow loDataRow in loDataTable.Rows)
                {
                    DadosTabela loDado;
                    loDado = popularTabela(loDataRow);
                    iListTabelas.Add(loDado);
                }
            }
            finally
            {
                if (loDataTable != null)
                {
                    loDataTable.Dispose();
                }
            }
        }
        /// <summary>
        /// Maps one configuration row to a DadosTabela. The numeric and boolean columns go through
        /// Convert, which throws on DBNull, so those columns must be filled. The table's log
        /// inherits the shared connection, group, table and thread id, and the columns and any
        /// auxiliary table are loaded last.
        /// </summary>
        protected DadosTabela popularTabela(DataRow aDataRow)
        {
            DadosTabela loDados = new DadosTabela();
            loDados.iExecutionGroup = (ExecutionGroup)Convert.ToInt32(aDataRow["GRUPO"]);
            loDados.iTransferTables = (TransferTables)Convert.ToInt32(aDataRow["CODIGO"]);
            loDados.isNomeTabela = aDataRow["TABELA"].ToString();
            loDados.isNomeXml = aDataRow["NOME_XML"].ToString();
            loDados.isNomeCriador = aDataRow["CRIADOR"].ToString();
            loDados.isNomeTagPaiXmlRecebimento = aDataRow["TAG_PAI_XML_RECEBIMENTO"].ToString();
            loDados.ibPossuiTabelaAuxiliar = Convert.ToBoolean(aDataRow["POSSUI_TABELA_AUXILIAR"]);
            loDados.iiCodigoTabelaBaixar = Convert.ToInt32(aDataRow["CODIGO_TABELA_BAIXAR"]);
            loDados.isComandoCargaInicial = aDataRow["COMANDO_CARGA_INICIAL"].ToString();
            loDados.iiTagIdXML = Convert.ToInt32(aDataRow["TAG_ID_XML"]);
            loDados.iiOrdemTabela = Convert.ToInt32(aDataRow["ORDEM"]);
            loDados.iiVersaoXML = Convert.ToInt32(aDataRow["VERSAO_XML"]);
            loDados.isEndPoint = aDataRow["ENDPOINT"].ToString();
            loDados.ibLoginPorUsuario = Convert.ToBoolean(aDataRow["LOGIN_POR_USUARIO"]);
            loDados.ibBuscaRegistroPorGuid = Convert.ToBoolean(aDataRow["BUSCA_REGISTRO_POR_GUID"]);
            loDados.ibUsaMetodoPost = Convert.ToBoolean(aDataRow["USA_METODO_POST"]);
            loDados.ibExcluirRegistrosNaoRecebidos = Convert.ToBoolean(aDataRow["EXCLUIR_REGISTROS_NAO_RECEBIDOS"]);
            loDados.iReturnBodyType = (ReturnBodyType)Convert.ToInt32(aDataRow["TIPO_RETORNO"]);
            // The Garvelia endpoint is read from the same ENDPOINT column.
            loDados.isEndPointGarvelia = aDataRow["ENDPOINT"].ToString();
            loDados.iiTabelaBlocoInformacoes = Convert.ToInt32(aDataRow["TABELA_BLOCO_INFORMACOES"]);
            loDados.ibSincroniaOnvioConcluida = Convert.ToBoolean(aDataRow["SINCRONIA_ONVIO_CONCLUIDA"]);
            loDados.isFiltroConsulta = aDataRow["FILTRO_CONSULTA"].ToString();
            loDados.isFiltroConsultaPosWhere = aDataRow["FILTRO_CONSULTA_POS_WHERE"].ToString();
            loDados.ibEnvioAssincrono = Convert.ToBoolean(aDataRow["ENVIO_ASSINCRONO"]);
            loDados.isNomeTabelaBlocoInformacao = aDataRow["NOME_TABELA_BLOCO_INFORMACOES"].ToString();
            loDados.iiUploadStaticFiles = Convert.ToInt32(aDataRow["UPLOAD_STATIC_FILES"]);
            loDados.iConexao = iConexao;
            loDados.iGravaLog.iConexao = loDados.iConexao;
            loDados.iGravaLog.iiGrupo = loDados.iExecutionGroup;
            loDados.iGravaLog.iiTabela = loDados.iTransferTables;
            loDados.iGravaLog.iiManagedThreadId = iArgumento.iiManagedThreadId;
            loDados.carregarColunas();
            if (loDados.ibPossuiTabelaAuxiliar)
            {
                loDados.carregarTabelaAuxiliar();
            }
            return loDados;
        }
        /// <summary>
        /// Builds the table codes as a comma-separated list in list order; for example, tables 3
        /// and 12 give "3,12", and an empty list gives an empty string.
        /// </summary>
        protected string getListaCodigosTabela()
        {
            StringBuilder loStringBuilder = new StringBuilder();
            long lsPosicao = 0;
            foreach (DadosTabela loTabela in iListTabelas)
            {
                if (lsPosicao > 0)
                {
                    loStringBuilder.Append(",");
                }
                loStringBuilder.Append((int)loTabela.iTransferTables);
                lsPosicao++;
            }
            return loStringBuilder.ToString();
        }
        /// <summary>
        /// Linear search that returns the first table with the given code, or null if none matches.
        /// </summary>
        protected DadosTabela getDadosTabela(TransferTables alCodigoTabela)
        {
            DadosTabela loRetorno = null;
            foreach (DadosTabela loDados in iListTabelas)
            {
                if (loDados.iTransferTables == alCodigoTabela)
                {
                    loRetorno = loDados;
                    break;
                }
            }
            return loRetorno;
        }
        protected void gravarLog(string asInformacao, ExecutionGroup aiGrupo, TransferTables aiTabela)
        {
            iGravaLogGeral.iiGrupo = aiGrupo;
            iGravaLogGeral.iiTabela = aiTabela;
            iGravaLogGeral.gravarLog(asInformacao, 1, 0);
        }
        /// <summary>
        /// Sets only the group, so iiTabela keeps whatever value an earlier call of the other
        /// overload left in it.
        /// </summary>
        protected void gravarLog(string asInformacao)
        {
            iGravaLogGeral.iiGrupo = iArgumento.ilCodigoGrupo;
            iGravaLogGeral.gravarLog(asInformacao, 1, 0);
        }
        /// <summary>
        /// Checks the agent version unless a version error has already been flagged.
        /// ControleErro.ibOcorreuErroVersao is cleared only inside the check, so once it is true
        /// every later call returns false without checking. A result of 1 means the version is
        /// valid; any other result sets the flag, and only -3 logs the version message.
        /// </summary>
        protected bool verificaVersaoCorreta()
        {
            int liRetorno;
            bool lbRetorno = false;
            if (!ControleErro.ibOcorreuErroVersao)
            {
                iControleVersao.iConexao = iConexao;
                string lsErroVersao, lsVersaoAgente;
                liRetorno = iControleVersao.realizaVerificacoesVersaoAgente(iArgumento.ibMonoUsuario, out lsVersaoAgente);
                if (liRetorno == 1)
                {
                    lbRetorno = true;
                    ControleErro.ibOcorreuErroVersao = false;
                }
                else
                {
                    lbRetorno = false;
                    if (liRetorno == -3)
                    {
                        lsErroVersao = iControleVersao.retornaMensagemVersao(liRetorno);
                        iGravaLogGeral.gravarLog(lsErroVersao, 1, 0);
                    }
                    ControleErro.ibOcorreuErroVersao = true;
                }
            }
            return lbRetorno;
        }
        /// <summary>
        /// Multi-user threads block in aguardar. Single-user threads instead set ibAguardarAcao
        /// from ibAguardarSleep, which executaThread reads on its next loop.
        /// </summary>
        protected void verificacaoAguardarNucleoProcessoThread()
        {
            if (iArgumento.ibMonoUsuario == false)
            {
                aguardar();
            }
            else
            {
                iArgumento.ibAguardarAcao = ibAguardarSleep;
            }
        }
        /// <summary>
        /// Sends the enum's integer value; for example, a member with value 1 gives "set
        /// transaction isolation level 1".
        /// </summary>
        protected void alteraIsolationLevel(SybaseIsolationLevel aiIsolation)
        {
            string lsSql = "set transaction isolation level " +
                            (int)aiIsolation;
            iConexao.executaSQL(lsSql);
        }

        /// <summary>
        /// Copies the thread's group and destination into the status controller, and the group into
        /// the general log; processoThread runs this after connecting and before loading tables.
        /// </summary>
        protected virtual void inicializa()
        {

            iControleStatusGrupo.ilCodigoGrupo = iArgumento.ilCodigoGrupo;
            iControleStatusGrupo.ilTipoDestino = iArgumento.ilTipoDestino;
            iGravaLogGeral.iiGrupo = iArgumento.ilCodigoGrupo;


        }
    }
}
