/*
 * Runs one receive cycle of the key synchronisation for a table. First it runs a stored procedure
 * for some tables. It then reads the last synchronised sequence, asks the server for later
 * records, merges them through the receive controller and records the progress. A response that
 * changed local rows queues one action row per change and advances ULTIMA_CHAVE_SINCRONIZADA. A
 * response that changed nothing marks the table's sync as finished. An Error result at any point
 * ends in inserirErro, which writes an error action and an error row and flags the execution
 * group.
 */
using System;
using atendimento.Enums;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using System.Text;
using System.Xml;

namespace atendimento.AtendimentoOnvio.Migracao
{
    public class ProcessarAcaoSincronizacaoOnvio : ProcessarAcao
    {
        /// <summary>
        /// Swaps in the sync-specific receive and select controllers. The typed property below
        /// casts back to the receive controller and depends on this assignment.
        /// </summary>
        public ProcessarAcaoSincronizacaoOnvio() : base()
        {
            this.iControleRecebimentoInformacoes = new ControleRecebimentoInformacoesSincronizacaoOnvio();
            this.iControleMontarSelect = new ControleMontarSelectSincronizacaoOnvio();
        }

        /// <summary>
        /// The cast throws if iControleRecebimentoInformacoes is later replaced by a different
        /// type.
        /// </summary>
        private ControleRecebimentoInformacoesSincronizacaoOnvio iControleRecebimentoInformacoesSincronizacaoOnvio
        {
            get
            {
                return (ControleRecebimentoInformacoesSincronizacaoOnvio)iControleRecebimentoInformacoes;
            }
        }

        /// <summary>
        /// Only AtendimentoOnvio is processed. Other destinations return Error without initialising
        /// anything or recording an error.
        /// </summary>
        public override GeneralReturns processarRecebimento(DestinationType ai_tipo_destino)
        {
            GeneralReturns lmRetorno = GeneralReturns.Error;

            if (ai_tipo_destino == DestinationType.AtendimentoOnvio)
            {
                this.inicializa();
                lmRetorno = this.processaRecebimentoMesmaTabela();
            }

            return lmRetorno;
        }

        /// <summary>
        /// If the specific command fails, no request is sent and the result is Error, with isErro
        /// already set by executarComandoEspecifico.
        /// </summary>
        protected override GeneralReturns processaRecebimentoMesmaTabela()
        {
            GeneralReturns lmRetorno = GeneralReturns.Error;
            long llUltimoSequencial;
            string lsXmlEnviar;
            XmlReturns lmRetornoXml;
            string lsXmlRetorno;
            string lsMensagemRetorno = "";

            ControleRecebimentoInformacoesSincronizacaoOnvio.DadosRetornoSincronia ldrRetornoSincronia = null;

            try
            {
                if (executarComandoEspecifico())
                {
                    llUltimoSequencial = this.buscaMaiorSequencialSincronizado();
                    // The server is asked for records after this sequence, which is 0 when nothing
                    // has been synchronised yet.
                    lsXmlEnviar = this.iControleXml.getXmlRecebimentoCatalogo(llUltimoSequencial);
                    lmRetorno = this.iControleRequisicao.enviarXml(lsXmlEnviar, out lsXmlRetorno);

                    if (lmRetorno == GeneralReturns.Success)
                    {
                        lsMensagemRetorno = "";
                        lmRetornoXml = this.getCodigoRetornoXML(lsXmlRetorno, ref lsMensagemRetorno);
                        ldrRetornoSincronia = new ControleRecebimentoInformacoesSincronizacaoOnvio.DadosRetornoSincronia();

                        // RequestOk merges the payload. RegistryNotFound is a success with zero
                        // rows, which gravarDadosSincronia treats as completion. Error fails. Any
                        // other code also fails and stores the code and message in isErro.
                        switch (lmRetornoXml)
                        {
                            case XmlReturns.RequestOk:
                                ldrRetornoSincronia = this.iControleRecebimentoInformacoesSincronizacaoOnvio.atualizarTabela(lsXmlRetorno);
                                break;
                            case XmlReturns.RegistryNotFound:
                                ldrRetornoSincronia.sucesso = true;
                                break;
                            case XmlReturns.Error:
                                ldrRetornoSincronia.sucesso = false;
                                break;
                            default:
                                ldrRetornoSincronia.sucesso = false;
                                this.iDadosAcao.isErro = "Retorno do XML da sincronia de chaves: " + lsMensagemRetorno;
                                break;
                        }

                        // A merge that threw returns sucesso false, so it ends as Error as well.
                        if (ldrRetornoSincronia != null && ldrRetornoSincronia.sucesso)
                        {
                            lmRetorno = this.gravarDadosSincronia(ldrRetornoSincronia);
                        }
                        else
                        {
                            lmRetorno = GeneralReturns.Error;
                        }
                    }
                }
                else
                {
                    lmRetorno = GeneralReturns.Error;
                }
            }
            catch (Exception lEx)
            {
                this.iDadosAcao.isErro = "Erro ao processar o recebimento do grupo de sincronização de chaves: " + lEx.Message;
                this.iGravaLog.gravarLog(this.iDadosAcao.isErro, (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                lmRetorno = GeneralReturns.Error;
            }

            // Only GeneralReturns.Error triggers inserirErro. Other non-success results from
            // enviarXml, such as AbortRequest, pass through without an error record.
            if (lmRetorno == GeneralReturns.Error)
            {
                this.inserirErro();
            }

            return lmRetorno;
        }

        /// <summary>
        /// Reads the numero attribute of root/retorno and maps it to XmlReturns. For any code other
        /// than RequestOk, or a number that cannot be mapped, asMensagem becomes "code - message"
        /// from the mensagem node. Example: numero 12 with mensagem "X" gives "12 - X". If reading
        /// fails, the method returns whatever lmRetorno holds at that point, which is Error when
        /// the code itself could not be read.
        /// </summary>
        private XmlReturns getCodigoRetornoXML(string asXmlRetorno, ref string asMensagem)
        {
            const string NODE_ROOT = "root";
            const string NODE_RETORNO = "retorno";
            const string NODE_MENSAGEM = "mensagem";
            const string ATRIBUTO_RETORNO = "numero";

            XmlReturns lmRetorno = XmlReturns.Error;

            try
            {
                XmlDocument ldXml = new XmlDocument();
                ldXml.LoadXml(asXmlRetorno);

                short liRetorno = Convert.ToInt16(ldXml.SelectSingleNode(NODE_ROOT).SelectSingleNode(NODE_RETORNO).Attributes[ATRIBUTO_RETORNO].Value);

                if (UtilXmlReturns.TryParse(liRetorno, out lmRetorno))
                {
                    if (lmRetorno != XmlReturns.RequestOk)
                    {
                        asMensagem = ((int)lmRetorno + " - " +
                            ldXml.SelectSingleNode(NODE_ROOT).SelectSingleNode(NODE_RETORNO).SelectSingleNode(NODE_MENSAGEM).InnerText);
                    }
                }
                else
                {
                    asMensagem = (liRetorno + " - " +
                        ldXml.SelectSingleNode(NODE_ROOT).SelectSingleNode(NODE_RETORNO).SelectSingleNode(NODE_MENSAGEM).InnerText);
                }
            }
            catch (Exception lEx)
            {
                this.iDadosAcao.isErro = "Erro ao parsear o código de retorno do XML na sincronização: " + lEx.Message;
                this.iGravaLog.gravarLog(this.iDadosAcao.isErro, (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
            }

            return lmRetorno;
        }

        /// <summary>
        /// With N changed rows, the batch holds N identical action INSERTs (status 1, this action's
        /// clause and table order) plus one UPDATE that stores ultimaChaveSincronizada. With zero
        /// changed rows, it only sets SINCRONIA_ONVIO_CONCLUIDA = 1. Example: 3 changed rows and
        /// last key 120 give 3 inserts and ULTIMA_CHAVE_SINCRONIZADA = 120. All statements are sent
        /// in a single executaSQL call.
        /// </summary>
        private GeneralReturns gravarDadosSincronia(ControleRecebimentoInformacoesSincronizacaoOnvio.DadosRetornoSincronia aDadosRetornoSincronia)
        {
            GeneralReturns lmRetorno;
            StringBuilder lsbSql = new StringBuilder();
            bool lbAvisarRecebimentoFinalizado = aDadosRetornoSincronia.quantidadeRegistrosRecebidos == 0;


            if (!lbAvisarRecebimentoFinalizado)
            {
                for (int i = 0; i < aDadosRetornoSincronia.quantidadeRegistrosRecebidos; i ++)
                {
                    lsbSql.Append("INSERT BETHADBA." + Selects.getNomeTabelaAcoes(DestinationType.AtendimentoOnvio) +
                    " (CODIGO_TABELA, CLAUSULA, ACAO, STATUS, ORDEM) VALUES(" +
                    (int)this.iDadosAcao.iDadosTabela.iTransferTables + ", '" + this.iDadosAcao.isClausula + "', 1, " +
                    1 + ", " + this.iDadosAcao.iDadosTabela.iiOrdemTabela + ");");
                }

                lsbSql.Append("UPDATE BETHADBA.GEATENDIMENTOTABELASTRANSFERIR SET ULTIMA_CHAVE_SINCRONIZADA = " + aDadosRetornoSincronia.ultimaChaveSincronizada);
                lsbSql.Append(" WHERE CODIGO = " + (int)this.iDadosAcao.iDadosTabela.iTransferTables + ";");
            }
            else
            {
                lsbSql.Append("UPDATE BETHADBA.GEATENDIMENTOTABELASTRANSFERIR SET SINCRONIA_ONVIO_CONCLUIDA = 1");
                lsbSql.Append(" WHERE CODIGO = " + (int)this.iDadosAcao.iDadosTabela.iTransferTables + ";");
            }

            try
            {
                this.iConexao.executaSQL(lsbSql.ToString());

                // The in-memory completion flag is set only after the SQL succeeded, so memory and
                // database agree.
                if(lbAvisarRecebimentoFinalizado)
                {
                    this.iDadosAcao.iDadosTabela.ibSincroniaOnvioConcluida = true;
                    this.iGravaLog.gravarLog("Sincronia de chaves concluída", (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                }
                else
                {
                    this.iGravaLog.gravarLog("Sincronia de chaves parcial", (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                }

                lmRetorno = GeneralReturns.Success;
            }
            catch (Exception lEx)
            {
                this.iDadosAcao.isErro = "Erro executando comando específico na sincronização: " + lEx.Message;
                this.iDadosAcao.iDadosTabela.gravaLog(this.iDadosAcao.isErro);
                lmRetorno = GeneralReturns.Error;
            }

            return lmRetorno;
        }

        /// <summary>
        /// MAX over this table's row always returns one row, and COALESCE turns a missing row or a
        /// NULL into 0. Reading Rows[0] therefore always has a value.
        /// </summary>
        private long buscaMaiorSequencialSincronizado()
        {
            long llMaiorSequencial = 0;

            StringBuilder lsbSql = new StringBuilder();
            lsbSql.Length = 0;
            lsbSql.Append(" SELECT COALESCE(MAX(ULTIMA_CHAVE_SINCRONIZADA),0) AS SEQUENCIAL");
            lsbSql.Append("  FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR ");
            lsbSql.Append(" WHERE CODIGO = " + (int)this.iDadosAcao.iDadosTabela.iTransferTables);

            using (DataTable ldtBuscaSequencial = this.iConexao.getDadosSelect(lsbSql.ToString(), "SEQUENCIAL"))
            {
                llMaiorSequencial = Convert.ToInt64(ldtBuscaSequencial.Rows[0]["SEQUENCIAL"]);
            }

            return llMaiorSequencial;
        }

        /// <summary>
        /// Only ServicosSincronizacao and SindicatoEmpresaSincronizacao run a stored procedure
        /// before the request. Every other table returns true at once. A failing call stores and
        /// logs the message and returns false.
        /// </summary>
        private bool executarComandoEspecifico()
        {
            try
            {
                switch (this.iDadosAcao.iDadosTabela.iTransferTables)
                {
                    case TransferTables.ServicosSincronizacao:
                        iConexao.executaSQL("CALL DSDBA.PC_FO_ATUALIZAR_FOATENDIMENTO_SERVICOS_EMPRESA_ONVIO();");
                        break;
                    case TransferTables.SindicatoEmpresaSincronizacao:
                        iConexao.executaSQL("CALL DSDBA.PC_FO_ATUALIZAR_FOATENDIMENTO_SINDICATO_EMPRESA_ONVIO();");
                        break;
                }

                return true;
            }
            catch (Exception lEx)
            {
                this.iDadosAcao.isErro = "Erro executando comando específico na sincronização: " + lEx.Message;
                this.iGravaLog.gravarLog(this.iDadosAcao.isErro, (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
                return false;
            }
        }

        public override void criarAcaoPadrao()
        {
            base.criarAcaoPadrao();

            // This clause text is written into every action row and error row this class inserts.
            iDadosAcao.isClausula = "CLAUSULA SINCRONIZAÇÃO ONVIO";
        }

        /// <summary>
        /// Sends one batch. It inserts an action row with WithError, then an error row linked to
        /// the newest WithError action of this table through MAX(CODIGO), so the order of these two
        /// statements matters. It then sets the group to WithError unless the group is
        /// Untransferrable. Single quotes in the message are doubled to keep the SQL literal
        /// intact. A failure of the batch is only logged.
        /// </summary>
        public override void inserirErro()
        {
            StringBuilder lsbSql = new StringBuilder();
            string lsMensagem;

            if (!string.IsNullOrEmpty(iDadosAcao.isErro))
            {
                lsMensagem = iDadosAcao.isErro.Replace("'", "''");
            }
            else
            {
                lsMensagem = "Erro não informado.";
            }

            lsbSql.Length = 0;

            lsbSql.Append("INSERT BETHADBA." + Selects.getNomeTabelaAcoes(DestinationType.AtendimentoOnvio) +
                        " (CODIGO_TABELA, CLAUSULA, ACAO, STATUS, ORDEM) VALUES(" +
                        (int)this.iDadosAcao.iDadosTabela.iTransferTables + ", '" + this.iDadosAcao.isClausula + "', 1, " +
                        (int)StatusExecution.WithError + ", " + this.iDadosAcao.iDadosTabela.iiOrdemTabela + ");");

            lsbSql.Append("INSERT INTO BETHADBA." + Selects.getNomeTabelaErros(DestinationType.AtendimentoOnvio) +
                " (CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, CLAUSULA_ERRO, MENSAGEM, VERSAO_AGENTE) VALUES(" +
                (int)this.iDadosAcao.iDadosTabela.iExecutionGroup + ", " + (int)this.iDadosAcao.iDadosTabela.iTransferTables +
                ", (SELECT MAX(CODIGO) FROM BETHADBA." + Selects.getNomeTabelaAcoes(DestinationType.AtendimentoOnvio) + " WHERE CODIGO_TABELA = "
                + (int)this.iDadosAcao.iDadosTabela.iTransferTables + " AND STATUS = " + (int)StatusExecution.WithError + "), '"
                + iDadosAcao.isClausula + "', '" + lsMensagem + "', 9.21);");

            lsbSql.Append("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET STATUS = "
                + (int)StatusExecution.WithError + " WHERE STATUS <> " + (int)StatusExecution.Untransferrable + " AND CODIGO = " + (int)this.iDadosAcao.iDadosTabela.iExecutionGroup);

            try
            {
                iConexao.executaSQL(lsbSql.ToString());
            }
            catch (Exception lEx)
            {
                iGravaLog.gravarLog("Erro ao inserir ação de erro na sincronização de chaves: " + lEx.Message, (int)WriteLogConstants.ErroLog, (short)TipoLogOperacao.Gravacao);
            }
        }
    }
}
