/*
 * Loads and records the state of one outbound file for a company through ODBC. It reads stage data
 * and stored XML content, and it writes the send status, the file row, its XML bytes, its
 * occurrences and new stage rows. Every SQL text comes from BaixaEfetuadaSQL, every parameter or
 * column name comes from TextosBaixaEfetuada, and each query is scoped by the company code from
 * AssistenteConversaoDRE. Callers first fix the stage code, either through the constructor that
 * takes it or through CarregarEstagioPorArquivo, because most methods key on CdEstagioAtual. Only
 * then should they call Carregar or the write methods, which send field values set earlier through
 * the public setters.
 */
namespace atendimento.DefesaPrevia.DeRE.BaixaEfetuada
{
    using System.Collections.Generic;
    using System.Text;
    using System.Data;

    using ConexoesDBODBC.Util;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.ConexoesDBBase;

    using Enums = atendimento.Enums;
    using Transmissao = atendimento.Transmissao;

    using Exception = System.Exception;
    using Convert = System.Convert;
    using DBConcurrencyException = System.Data.DBConcurrencyException;

    /// <summary>
    /// One instance holds the data of one stage. ListarArquivos builds further instances that reuse
    /// this one's connection, log and assistant, so all of them act on the same database
    /// connection.
    /// </summary>
    public class BaixaEfetuadaArquivoEnvio
    {
        /// <summary>
        /// The connection is set once in the constructor. GetDataTable is called on it directly,
        /// while commands go through a ConexaoDBODBC cast of it.
        /// </summary>
        private readonly MultiConexaoSybase multiDBConexao;
        /// <summary>
        /// The log target is not readonly because SetLogDRE can replace it after construction. All
        /// later error messages go to whatever instance is held at the time of the failure.
        /// </summary>
        private Logs.LogServico logDRE;
        /// <summary>
        /// Supplies getCdEmpresa, which is bound as the company parameter of every query and
        /// command in the instance methods. Every error message also includes it.
        /// </summary>
        private readonly AssistenteConversaoDRE assistenteDRE;

        #region Informações da Tabela RTD01700
        /// <summary>
        /// The stage key used by most queries and commands. It stays 0 on the first constructor
        /// until CarregarEstagioPorArquivo or ListarArquivos fills it. CarregarEstagioPorArquivo
        /// treats 0 as "not found".
        /// </summary>
        private int CdEstagioAtual;
        private System.DateTime DtAlteracaoEstagioAtual;
        /// <summary>
        /// CarregarEstagioAtual reads this value after its query to decide success, so a value
        /// above 0 counts as a loaded stage.
        /// </summary>
        private int CdItemNotaFiscalCliente;
        /// <summary>
        /// Besides holding the loaded name, this is the lookup value bound by
        /// CarregarEstagioPorArquivo, so it must be set before that call.
        /// </summary>
        private string DsNomeArquivoXMLOrigem;
        private char TpEstagioAtual;
        private string DsDiretorioArquivoXMLOrigem;
        #endregion

        #region Informações da Tabela RTD01701
        private int CdBaixaEfetuadaArquivoEnvio;
        private string NmArquivoEnvio;
        /// <summary>
        /// Read by AtualizarSituacaoRetornoArquivo to pick the status. GravarArquivoEnvio also
        /// checks it, and only the Sucesso value lets it store the XML content.
        /// </summary>
        private Transmissao.DeRE.DeRECdRetorno CdRetornoWebServiceArquivo;
        /// <summary>
        /// Read by AtualizarSituacaoResposta to pick the status it writes.
        /// </summary>
        private Transmissao.DeRE.DeRECdResposta CdRetornoWebService;
        /// <summary>
        /// Bound as the file parameter of the insert in InserirArquivoEnvio.
        /// </summary>
        private string CdTituloPassagem;
        /// <summary>
        /// ListarArquivos stores the lookup identifier here. AtualizarSituacaoResposta then binds
        /// this value as its identifier parameter.
        /// </summary>
        private string TxConteudoArquivoXml;
        /// <summary>
        /// AtualizarSituacaoRetornoArquivo binds this value as its return-message parameter,
        /// falling back to ValorPadrao when it is null.
        /// </summary>
        private string CdSerieDocumentoFiscal;
        /// <summary>
        /// CarregarConteudoXml fills this from the stored content bytes, decoded as UTF-8, and
        /// falls back to ValorPadrao when no row exists.
        /// </summary>
        private string CdSerieDocumentoFiscalSistema;
        /// <summary>
        /// GravarConteudoXml encodes this value with the encoding named by CodificacaoXml and
        /// stores the bytes as the XML content.
        /// </summary>
        private string NmProcessoSEI;
        private string DsMensagemRetorno;
        /// <summary>
        /// Set only by the second constructor, and its setter is private.
        /// </summary>
        private char TpEstagioAtualArquivo;
        /// <summary>
        /// InserirOcorrencias iterates this list, so it must be assigned through
        /// SetListEstagioArquivo before GravarOcorrencias runs.
        /// </summary>
        private List<BaixaEfetuadaOcorrencia> listEstagiosArquivo;
        #endregion

        /// <summary>
        /// Retorna a propriedade ativa de conexão com ao banco de dados.
        /// </summary>
        /// <returns>A propriedade ativa de conexão com ao banco de dados.</returns>
        public MultiConexaoSybase getMultiDBConexao()
        {
            return this.multiDBConexao;
        }

        /// <summary>
        /// Retorna a propriedade ativa da classe de logs.
        /// </summary>
        /// <returns>A propriedade ativa da classe de logs.</returns>
        public Logs.LogServico getLogDRE()
        {
            return this.logDRE;
        }

        /// <summary>
        /// Atribui o valor a propriedade passada por parâmatro.
        /// </summary>
        /// <param name="value"></param>
        public void SetLogDRE(Logs.LogServico value)
        {
            this.logDRE = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa da classe AssistenteConversaoDRE.
        /// </summary>
        /// <returns>A propriedade ativa da classe AssistenteConversaoDRE.</returns>
        public AssistenteConversaoDRE getAssistenteDRE()
        {
            return this.assistenteDRE;
        }

        #region "Informações da Tabela RTD01700"
        /// <summary>
        /// Retorna a propriedade ativa referente a sequencia do estágio atual do arquivo.
        /// </summary>
        /// <returns>A propriedade ativa referente a sequencia do estágio atual do arquivo.</returns>
        public int getCdEstagioAtual()
        {
            return this.CdEstagioAtual;
        }
        /// <summary>
        /// Private, so outside code can change the stage only through the second constructor or
        /// CarregarEstagioPorArquivo. Within the class, ListarArquivos can also set it on the
        /// instances it builds.
        /// </summary>
        private void SetCdEstagioAtual(int value)
        {
            this.CdEstagioAtual = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente a data de alteração do estágio atual do arquivo..
        /// </summary>
        /// <returns>A propriedade ativa referente a data de alteração do estágio atual do arquivo.</returns>
        public System.DateTime getDtAlteracaoEstagioAtual()
        {
            return this.DtAlteracaoEstagioAtual;
        }
        private void SetDtAlteracaoEstagioAtual(System.DateTime value)
        {
            this.DtAlteracaoEstagioAtual = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao código do item da nota fiscal de vinculo.
        /// </summary>
        /// <returns>A propriedade ativa referente ao código do item da nota fiscal de vinculo.</returns>
        public int getCdItemNotaFiscalCliente()
        {
            return this.CdItemNotaFiscalCliente;
        }
        public void SetCdItemNotaFiscalCliente(int value)
        {
            this.CdItemNotaFiscalCliente = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao nome do arquivo a ser processado.
        /// </summary>
        /// <returns>A propriedade ativa referente ao nome do arquivo a ser processado.</returns>
        public string getDsNomeArquivoXMLOrigem()
        {
            return this.DsNomeArquivoXMLOrigem;
        }
        public void SetDsNomeArquivoXMLOrigem(string value)
        {
            this.DsNomeArquivoXMLOrigem = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao tipo do estágio atual.
        /// </summary>
        /// <returns>A propriedade ativa referente ao tipo do estágio atual.</returns>
        public char getTpEstagioAtual()
        {
            return this.TpEstagioAtual;
        }
        /// <summary>
        /// This private setter and the others like it are filled only from query rows in
        /// CarregarEstagioAtual, CarregarEstagioPorArquivo and ListarArquivos.
        /// </summary>
        private void SetTpEstagioAtual(char value)
        {
            this.TpEstagioAtual = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao diretorio do nome do arquivo xml de origem.
        /// </summary>
        /// <returns>A propriedade ativa referente ao diretorio do nome do arquivo xml de origem.</returns>
        public string getDsDiretorioArquivoXMLOrigem()
        {
            return this.DsDiretorioArquivoXMLOrigem;
        }
        private void SetDsDiretorioArquivoXMLOrigem(string value)
        {
            this.DsDiretorioArquivoXMLOrigem = value;
        }
        #endregion

        #region Informações da Tabela RTD01701
        /// <summary>
        /// Retorna a propriedade ativa referente ao codigo do arquivo de baixa efetuado.
        /// </summary>
        /// <returns>A propriedade ativa referente ao codigo do arquivo de baixa efetuado.</returns>
        public int getCdBaixaEfetuadaArquivoEnvio()
        {
            return this.CdBaixaEfetuadaArquivoEnvio;
        }
        public void SetCdBaixaEfetuadaArquivoEnvio(int value)
        {
            this.CdBaixaEfetuadaArquivoEnvio = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao nome do arquivo de envio.
        /// </summary>
        /// <returns>A propriedade ativa referente ao nome do arquivo de envio.</returns>
        public string getNmArquivoEnvio()
        {
            return this.NmArquivoEnvio;
        }
        public void SetNmArquivoEnvio(string value)
        {
            this.NmArquivoEnvio = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao retorno da consulta ao de recebimento do arquivo.
        /// </summary>
        /// <returns>A propriedade ativa referente ao retorno da consulta ao de recebimento do arquivo.</returns>
        public Transmissao.DeRE.DeRECdRetorno getCdRetornoWebServiceArquivo()
        {
            return this.CdRetornoWebServiceArquivo;
        }
        public void SetCdRetornoWebServiceArquivo(Transmissao.DeRE.DeRECdRetorno value)
        {
            this.CdRetornoWebServiceArquivo = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao retorno da sintaxe e esquema do arquivo.
        /// </summary>
        /// <returns>A propriedade ativa referente ao retorno da sintaxe e esquema do arquivo.</returns>
        public Transmissao.DeRE.DeRECdResposta getCdRetornoWebService()
        {
            return this.CdRetornoWebService;
        }
        public void SetCdRetornoWebService(Transmissao.DeRE.DeRECdResposta value)
        {
            this.CdRetornoWebService = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao codigo do titulo de passagem nota fiscal.
        /// </summary>
        /// <returns>A propriedade ativa referente ao codigo do titulo de passagem nota fiscal.</returns>
        public string getCdTituloPassagem()
        {
            return this.CdTituloPassagem;
        }
        public void SetCdTituloPassagem(string value)
        {
            this.CdTituloPassagem = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao xml gerado para o envio.
        /// </summary>
        /// <returns>A propriedade ativa referente ao xml gerado para o envio.</returns>
        public string getTxConteudoArquivoXml()
        {
            return this.TxConteudoArquivoXml;
        }
        public void SetTxConteudoArquivoXml(string value)
        {
            this.TxConteudoArquivoXml = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente a série da nota fiscal original.
        /// </summary>
        /// <returns>A propriedade ativa referente a série da nota fiscal original.</returns>
        public string getCdSerieDocumentoFiscal()
        {
            return this.CdSerieDocumentoFiscal;
        }
        public void SetCdSerieDocumentoFiscal(string value)
        {
            this.CdSerieDocumentoFiscal = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente a série da nota fiscal própria.
        /// </summary>
        /// <returns>A propriedade ativa referente a série da nota fiscal própria.</returns>
        public string getCdSerieDocumentoFiscalSistema()
        {
            return this.CdSerieDocumentoFiscalSistema;
        }
        public void SetCdSerieDocumentoFiscalSistema(string value)
        {
            this.CdSerieDocumentoFiscalSistema = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao código do processo SEI.
        /// </summary>
        /// <returns>A propriedade ativa referente ao código do processo SEI.</returns>
        public string getNmProcessoSEI()
        {
            return this.NmProcessoSEI;
        }
        public void SetNmProcessoSEI(string value)
        {
            this.NmProcessoSEI = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente a mensagem de retorno referente ao registro de Requisição para a Gestão 1299 DEFESAS PRÉVIAS.
        /// </summary>
        /// <returns>A propriedade ativa referente a mensagem de retorno referente ao registro de Requisição para a Gestão 1299 DEFESAS PRÉVIAS.</returns>
        public string getDsMensagemRetorno()
        {
            return this.DsMensagemRetorno;
        }
        public void SetDsMensagemRetorno(string value)
        {
            this.DsMensagemRetorno = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente ao tipo do estágio atual.
        /// </summary>
        /// <returns>A propriedade ativa referente ao tipo do estágio atual.</returns>
        public char getTpEstagioAtualArquivo()
        {
            return this.TpEstagioAtualArquivo;
        }
        private void SetTpEstagioAtualArquivo(char value)
        {
            this.TpEstagioAtualArquivo = value;
        }

        /// <summary>
        /// Retorna a propriedade ativa referente a lista de estágio por arquivo.
        /// </summary>
        /// <returns>A propriedade ativa referente a lista de estágio por arquivo.</returns>
        public List<BaixaEfetuadaOcorrencia> getListEstagioArquivo()
        {
            return this.listEstagiosArquivo;
        }
        public void SetListEstagioArquivo(List<BaixaEfetuadaOcorrencia> value)
        {
            this.listEstagiosArquivo = value;
        }
        #endregion

        /// <summary>
        /// Leaves CdEstagioAtual at 0. An instance built this way needs CarregarEstagioPorArquivo
        /// before any stage-keyed call, or every such query runs with stage 0.
        /// </summary>
        public BaixaEfetuadaArquivoEnvio(MultiConexaoSybase multiDBConexao, Logs.LogServico logDRE, AssistenteConversaoDRE assistenteDRE)
        {
            this.multiDBConexao = multiDBConexao;
            this.SetLogDRE(logDRE);
            this.assistenteDRE = assistenteDRE;
        }

        /// <summary>
        /// Fixes the stage up front, which is what Carregar relies on, since both of its loads bind
        /// CdEstagioAtual.
        /// </summary>
        public BaixaEfetuadaArquivoEnvio(MultiConexaoSybase multiDBConexao, Logs.LogServico logDRE, AssistenteConversaoDRE assistenteDRE, int cdEstagioAtual, char tpEstagioAtualArquivo)
        {
            this.multiDBConexao = multiDBConexao;
            this.SetLogDRE(logDRE);
            this.assistenteDRE = assistenteDRE;
            this.SetCdEstagioAtual(cdEstagioAtual);
            this.SetTpEstagioAtualArquivo(tpEstagioAtualArquivo);
        }

        /// <summary>
        /// Carrega o estágio atual e o conteúdo xml do arquivo.
        /// </summary>
        public Enums.GeneralReturns Carregar()
        {
            // The stage is loaded first and the XML second. If the first step fails, the XML query
            // is not run at all and Error is returned.
            if (!this.CarregarEstagioAtual())
            {
                return Enums.GeneralReturns.Error;
            }
            // This runs only after a successful stage load, and an absent or default-valued
            // content row also turns the whole result into Error.
            if (!this.CarregarConteudoXml())
            {
                return Enums.GeneralReturns.Error;
            }
            return Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// Reads the stage row for the current company and CdEstagioAtual, copying only the first
        /// row into the fields. Success is judged by the nota fiscal item code rather than by the
        /// row count.
        /// </summary>
        private bool CarregarEstagioAtual()
        {
            string sql = BaixaEfetuadaSQL.SelectEstagioPorCodigo();
            ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaEstagioArquivo() };
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresa(), this.getAssistenteDRE().getCdEmpresa());
            odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
            using (DataTable dt = this.getMultiDBConexao().GetDataTable(odbc, false))
            {
                // When no row comes back, the fields keep what they held before. On a fresh
                // instance CdItemNotaFiscalCliente is then 0 and the method returns false.
                if (dt.Rows.Count > 0)
                {
                    // Each value goes through ToString before conversion. A DBNull column
                    // therefore becomes an empty string, and Convert then throws a
                    // FormatException, which propagates because this method has no catch.
                    this.SetCdItemNotaFiscalCliente(Convert.ToInt32(dt.Rows[0][TextosBaixaEfetuada.CampoCdItemNotaFiscalCliente()].ToString()));
                    this.SetDsNomeArquivoXMLOrigem(dt.Rows[0][TextosBaixaEfetuada.CampoDsNomeArquivo()].ToString());
                    this.SetDtAlteracaoEstagioAtual(Convert.ToDateTime(dt.Rows[0][TextosBaixaEfetuada.CampoDtAlteracaoEstagio()].ToString()));
                    this.SetTpEstagioAtual(Convert.ToChar(dt.Rows[0][TextosBaixaEfetuada.CampoTpEstagio()].ToString()));
                    this.SetDsDiretorioArquivoXMLOrigem(dt.Rows[0][TextosBaixaEfetuada.CampoDsDiretorioArquivo()].ToString());
                }
            }
            // For example, a row with item code 15 gives true, and a row whose item code is 0
            // gives false even though the row was found.
            return this.getCdItemNotaFiscalCliente() > 0;
        }

        public bool CarregarEstagioPorArquivo(string identificador)
        {
            // The stage code is reset before the query, so a lookup that finds no row ends with 0
            // and returns false instead of keeping an older stage.
            this.SetCdEstagioAtual(0);
            string sql = BaixaEfetuadaSQL.SelectEstagioPorArquivo();
            ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaEstagioArquivo() };
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresa(), this.getAssistenteDRE().getCdEmpresa());
            // The file name comes from the field, not from a parameter, so
            // SetDsNomeArquivoXMLOrigem must be called first. The row does not overwrite the name.
            odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoDsNomeArquivo(), this.getDsNomeArquivoXMLOrigem());
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamIdentificador(), identificador);
            using (DataTable dt = this.getMultiDBConexao().GetDataTable(odbc, false))
            {
                if (dt.Rows.Count > 0)
                {
                    this.SetCdEstagioAtual(Convert.ToInt32(dt.Rows[0][TextosBaixaEfetuada.CampoCdEstagio()].ToString()));
                    this.SetCdItemNotaFiscalCliente(Convert.ToInt32(dt.Rows[0][TextosBaixaEfetuada.CampoCdItemNotaFiscalCliente()].ToString()));
                    this.SetDtAlteracaoEstagioAtual(Convert.ToDateTime(dt.Rows[0][TextosBaixaEfetuada.CampoDtAlteracaoEstagio()].ToString()));
                    this.SetTpEstagioAtual(Convert.ToChar(dt.Rows[0][TextosBaixaEfetuada.CampoTpEstagio()].ToString()));
                    this.SetDsDiretorioArquivoXMLOrigem(dt.Rows[0][TextosBaixaEfetuada.CampoDsDiretorioArquivo()].ToString());
                }
            }
            // Success means a stage code above 0 was read. A row with stage 0 is reported the same
            // way as no row.
            return this.getCdEstagioAtual() > 0;
        }

        /// <summary>
        /// Atualiza a situação de envio conforme o retorno da consulta de recebimento do arquivo.
        /// </summary>
        public Enums.GeneralReturns AtualizarSituacaoRetornoArquivo()
        {
            // Any return code other than the three listed leaves the status at Processando, the
            // same result as EmProcessamento.
            Transmissao.DeRE.DeRESituacaoEnvioArquivos situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.Processando;
            switch (this.getCdRetornoWebServiceArquivo())
            {
                case Transmissao.DeRE.DeRECdRetorno.Sucesso:
                    // Mapping example: Sucesso is written as status Sucesso, and Erro is written
                    // as Invalidado.
                    situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.Sucesso;
                    break;
                case Transmissao.DeRE.DeRECdRetorno.Erro:
                    situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.Invalidado;
                    break;
                case Transmissao.DeRE.DeRECdRetorno.EmProcessamento:
                    situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.Processando;
                    break;
            }
            try
            {
                string sql = BaixaEfetuadaSQL.UpdateSituacaoRetornoArquivo();
                ODBCManager odbc = new ODBCManager() { CommandModel = sql };
                // The enum is stored by its integer value, so reordering or renumbering
                // DeRESituacaoEnvioArquivos changes what is written.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamSituacao(), Convert.ToInt32(situacao));
                // The message parameter takes CdSerieDocumentoFiscal, with ValorPadrao substituted
                // when that field is null, so a null never reaches the command.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamMensagemRetorno(), this.getCdSerieDocumentoFiscal() ?? TextosBaixaEfetuada.ValorPadrao());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), this.getAssistenteDRE().getCdEmpresa());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
                ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                // A concurrency conflict is rethrown as a new DBConcurrencyException, so callers
                // see the type but not the original instance. Every other exception is only
                // logged.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroAtualizarSituacao() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgSeparador() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
            }
            // Success is returned even when the update failed and was logged, so callers cannot
            // tell from the result whether the row changed.
            return Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// Atualiza a situação de envio conforme o retorno da validação de sintaxe e esquema do arquivo.
        /// </summary>
        public Enums.GeneralReturns AtualizarSituacaoResposta()
        {
            // Unlike the file-return mapping, the fallback here is AguardandoEnvio. Any response
            // code other than the three listed writes that status.
            Transmissao.DeRE.DeRESituacaoEnvioArquivos situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.AguardandoEnvio;
            switch (this.getCdRetornoWebService())
            {
                case Transmissao.DeRE.DeRECdResposta.EmProcessamento:
                    situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.Processando;
                    break;
                case Transmissao.DeRE.DeRECdResposta.RejeitadoPossuiOcorrencias:
                    situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.Invalidado;
                    break;
                case Transmissao.DeRE.DeRECdResposta.ErroInterno:
                    // ErroInterno maps to ErroWebservice, which keeps internal service failures
                    // apart from rejections that carry occurrences, since those map to Invalidado.
                    situacao = Transmissao.DeRE.DeRESituacaoEnvioArquivos.ErroWebservice;
                    break;
            }
            try
            {
                string sql = BaixaEfetuadaSQL.UpdateSituacaoResposta();
                ODBCManager odbc = new ODBCManager() { CommandModel = sql };
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamSituacao(), Convert.ToInt32(situacao));
                // The identifier parameter is TxConteudoArquivoXml, which ListarArquivos fills
                // with the identifier it was called with.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamIdentificador(), this.getTxConteudoArquivoXml());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), this.getAssistenteDRE().getCdEmpresa());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
                ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroAtualizarSituacao() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgSeparador() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
            }
            // As with the file-return update, failures are logged and the method still reports
            // Success.
            return Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// Marca o arquivo do estágio informado como em processamento.
        /// </summary>
        public static Enums.GeneralReturns AtualizarSituacaoProcessando(MultiConexaoSybase multiDBConexao, Logs.LogServico logDRE, long cdEmpresa, long cdEstagio)
        {
            // This static variant needs no instance, so the caller supplies the connection, the
            // log, the company code and the stage. It always writes the Processando status value.
            try
            {
                string sql = BaixaEfetuadaSQL.UpdateSituacaoProcessando();
                ODBCManager odbc = new ODBCManager() { CommandModel = sql };
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamSituacao(), Convert.ToInt32(Transmissao.DeRE.DeRESituacaoEnvioArquivos.Processando));
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), cdEmpresa);
                odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), cdEstagio);
                ((ConexaoDBODBC)multiDBConexao).ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                // Only concurrency conflicts leave this method. Everything else is logged with the
                // given company code and Success is returned.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                logDRE.GravarLog(TextosBaixaEfetuada.MsgErroAtualizarSituacao() + cdEmpresa.ToString() + TextosBaixaEfetuada.MsgSeparador() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
            }
            return Enums.GeneralReturns.Success;
        }

        /// <summary>
        /// Grava o arquivo de envio, substituindo um envio anterior quando existir.
        /// </summary>
        public bool GravarArquivoEnvio()
        {
            // When an earlier send exists for this stage, its occurrences and then its file row
            // are deleted before the new insert. An exception from ExcluirOcorrencias propagates,
            // because that method has no catch.
            if (this.PossuiEnvioAnterior())
            {
                this.ExcluirOcorrencias();
                // The result of this delete is ignored. It always returns true, and its
                // non-concurrency failures are only logged.
                this.ExcluirArquivoEnvio();
            }
            // InserirArquivoEnvio returns false when its insert failed and was logged, and the XML
            // step below is then skipped.
            bool gravado = this.InserirArquivoEnvio();
            // The XML content is written only after a successful insert and only for the Sucesso
            // file return. For example, an Erro return inserts the row, skips the XML and returns
            // true.
            if (gravado && this.getCdRetornoWebServiceArquivo() == Transmissao.DeRE.DeRECdRetorno.Sucesso)
            {
                // GravarConteudoXml returns true even when its update failed and was logged, so
                // the result here stays true in that case.
                gravado = this.GravarConteudoXml();
            }
            return gravado;
        }

        private bool PossuiEnvioAnterior()
        {
            string indicador;
            string sql = BaixaEfetuadaSQL.SelectIndicadorEnvioAnterior();
            ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaEstagioArquivo() };
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresa(), this.getAssistenteDRE().getCdEmpresa());
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEstagioEnvioAnterior(), this.getCdEstagioAtual());
            using (DataTable dt = this.getMultiDBConexao().GetDataTable(odbc, false))
            {
                // The first row is read without a row-count check, so this query must yield a row.
                // An empty result throws out of the method.
                indicador = dt.Rows[0][TextosBaixaEfetuada.CampoIndicadorEnvioAnterior()].ToString();
            }
            // The comparison is an exact string match against ValorIndicadorAtivo, so any other
            // text, including an empty string from a DBNull column, counts as no earlier send.
            return indicador == TextosBaixaEfetuada.ValorIndicadorAtivo();
        }

        private bool ExcluirArquivoEnvio()
        {
            try
            {
                string sql = BaixaEfetuadaSQL.DeleteArquivoEnvio();
                ODBCManager odbc = new ODBCManager() { CommandModel = sql };
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), this.getAssistenteDRE().getCdEmpresa());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
                ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroExcluirArquivo() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgSeparador() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
            }
            // The method returns true on both paths. Only a concurrency conflict produces a
            // different outcome, and it does so as an exception.
            return true;
        }

        private bool InserirArquivoEnvio()
        {
            try
            {
                string sql = BaixaEfetuadaSQL.InsertArquivoEnvio();
                ODBCManager odbc = new ODBCManager() { CommandModel = sql };
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), this.getAssistenteDRE().getCdEmpresa());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
                // The file parameter receives CdTituloPassagem.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamArquivoEnvio(), this.getCdTituloPassagem());
                // The send date is bound as text formatted with FormatoData at the moment of the
                // call, not as a DateTime value.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamDtEnvio(), System.DateTime.Now.ToString(TextosBaixaEfetuada.FormatoData()));
                ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                // Concurrency conflicts propagate; other errors are logged and false is
                // returned.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroGravarArquivo() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgDetalheErro() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
                // This is the only failure this method reports as false. GravarArquivoEnvio uses
                // that false to skip the XML content step.
                return false;
            }
            return true;
        }

        private bool GravarConteudoXml()
        {
            try
            {
                string sql = BaixaEfetuadaSQL.UpdateConteudoXml();
                ODBCManager odbc = new ODBCManager() { CommandModel = sql };
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), this.getAssistenteDRE().getCdEmpresa());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
                // The bytes are produced with the encoding named by CodificacaoXml. A null
                // NmProcessoSEI makes GetBytes throw, and that error is logged by the catch below.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamConteudoXml(), Encoding.GetEncoding(TextosBaixaEfetuada.CodificacaoXml()).GetBytes(this.getNmProcessoSEI()));
                ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroGravarXml() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgDetalheErro() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
            }
            // The method returns true even after a logged failure.
            return true;
        }

        /// <summary>
        /// Regrava as ocorrências do arquivo.
        /// </summary>
        public bool GravarOcorrencias()
        {
            // The insert runs only after the delete reports true. ExcluirOcorrencias either
            // returns true or throws, so in practice the result is whatever InserirOcorrencias
            // returns.
            bool gravado = false;
            if (this.ExcluirOcorrencias())
            {
                gravado = this.InserirOcorrencias();
            }
            return gravado;
        }

        /// <summary>
        /// The delete has no try/catch, so any database error leaves this method and reaches
        /// GravarOcorrencias or GravarArquivoEnvio unlogged.
        /// </summary>
        private bool ExcluirOcorrencias()
        {
            string sql = BaixaEfetuadaSQL.DeleteOcorrencias();
            ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaOcorrencias() };
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresa(), this.getAssistenteDRE().getCdEmpresa());
            odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
            ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
            return true;
        }

        private bool InserirOcorrencias()
        {
            string sql;
            // The sequence starts at 0 and is incremented before each insert, so three occurrences
            // are written with sequences 1, 2 and 3.
            int sequencia = 0;
            foreach (BaixaEfetuadaOcorrencia ocorrencia in this.getListEstagioArquivo())
            {
                // The increment happens before the try, so a failed insert still uses up its
                // number. If the second of three fails, the rows stored carry 1 and 3.
                sequencia++;
                try
                {
                    sql = BaixaEfetuadaSQL.InsertOcorrencia();
                    ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaOcorrencias() };
                    odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), this.getAssistenteDRE().getCdEmpresa());
                    odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEstagioRegistro(), this.getCdEstagioAtual());
                    odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamSequencia(), sequencia);
                    odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamOcorrenciaCodigo(), ocorrencia.getCdOcorrencia());
                    odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamOcorrenciaCampo(), ocorrencia.getCdCampo());
                    // A null message is replaced with ValorPadrao. The code, field and type values
                    // are bound as the occurrence returns them.
                    odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamOcorrenciaMensagem(), ocorrencia.getDsMensagem() ?? TextosBaixaEfetuada.ValorPadrao());
                    odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamOcorrenciaTipo(), ocorrencia.getTpOcorrencia());
                    ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
                }
                catch (DBConcurrencyException)
                {
                    throw new DBConcurrencyException();
                }
                catch (Exception ex)
                {
                    this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroGravarOcorrencia() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgDetalheErro() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
                }
            }
            // True is returned even when some inserts failed and were logged. An empty list
            // inserts nothing and also returns true.
            return true;
        }

        /// <summary>
        /// Registra um novo estágio para o arquivo.
        /// </summary>
        public bool GravarEstagio(string tpEstagio)
        {
            string sql;
            // The next sequence is read before the try, in a separate query. A lookup error is
            // logged inside ObterProximaSequenciaEstagio and the insert then uses 1.
            int sequencia = this.ObterProximaSequenciaEstagio();
            try
            {
                sql = BaixaEfetuadaSQL.InsertEstagio();
                ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaEstagios() };
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresaComando(), this.getAssistenteDRE().getCdEmpresa());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEstagioRegistro(), this.getCdEstagioAtual());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamSequenciaEstagio(), sequencia);
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamDescricaoEstagio(), TextosBaixaEfetuada.ValorPadrao());
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamObservacaoEstagio(), TextosBaixaEfetuada.ValorPadrao());
                // A new stage starts with both return codes at 0, and with the default description
                // and observation.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdRetornoArquivo(), 0);
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdRetorno(), 0);
                // This timestamp is bound as a DateTime, unlike the send date in
                // InserirArquivoEnvio, which is bound as formatted text.
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamDtAlteracao(), System.DateTime.Now);
                odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamTpEstagio(), tpEstagio);
                ((ConexaoDBODBC)this.getMultiDBConexao()).ExecuteCommand(odbc, false);
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroGravarEstagio() + this.getCdEstagioAtual().ToString() + TextosBaixaEfetuada.MsgEmpresa() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgDetalheErro() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
                // False is returned only for a non-concurrency insert failure, and that failure
                // has already been logged with the stage and the company.
                return false;
            }
            return true;
        }

        private int ObterProximaSequenciaEstagio()
        {
            // The value 1 is kept when the query returns no row or when it fails. A stage with no
            // earlier entries therefore gets sequence 1.
            int sequencia = 1;
            string sql = BaixaEfetuadaSQL.SelectProximaSequenciaEstagio();
            ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaEstagios() };
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresa(), this.getAssistenteDRE().getCdEmpresa());
            odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
            try
            {
                using (DataTable dt = this.getMultiDBConexao().GetDataTable(odbc, false))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // A DBNull result becomes an empty string here, and Convert.ToInt32 throws
                        // a FormatException. The catch below logs it and sequencia stays at 1.
                        sequencia = Convert.ToInt32(dt.Rows[0][TextosBaixaEfetuada.CampoProximaSequencia()].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroSequenciaEstagio() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgDetalheErro() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
            }
            return sequencia;
        }

        private bool CarregarConteudoXml()
        {
            // The default is set first, so a missing row leaves ValorPadrao in the field, and the
            // comparison at the end then reports failure.
            this.SetCdSerieDocumentoFiscalSistema(TextosBaixaEfetuada.ValorPadrao());
            string sql = BaixaEfetuadaSQL.SelectConteudoXml();
            ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaArquivoEnvio() };
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresa(), this.getAssistenteDRE().getCdEmpresa());
            odbc.AddArgumentsValue(TextosBaixaEfetuada.CampoCdEstagio(), this.getCdEstagioAtual());
            using (DataTable dt = this.getMultiDBConexao().GetDataTable(odbc, false))
            {
                if (dt.Rows.Count > 0)
                {
                    // The column is cast straight to byte[], so it must hold binary data. A DBNull
                    // value throws an InvalidCastException, which propagates.
                    byte[] conteudo = (byte[])dt.Rows[0][TextosBaixaEfetuada.CampoConteudoXml()];
                    // The bytes are decoded as UTF-8 into CdSerieDocumentoFiscalSistema.
                    this.SetCdSerieDocumentoFiscalSistema(Encoding.UTF8.GetString(conteudo));
                }
            }
            // Success means the decoded text differs from ValorPadrao. Content that decodes to
            // exactly that text is treated the same as no row.
            return this.getCdSerieDocumentoFiscalSistema() != TextosBaixaEfetuada.ValorPadrao();
        }

        /// <summary>
        /// Lista os arquivos vinculados ao identificador informado.
        /// </summary>
        public List<BaixaEfetuadaArquivoEnvio> ListarArquivos(string identificador)
        {
            // The list starts empty and is returned even after an error, so a failure partway
            // through yields the rows built up to that point.
            List<BaixaEfetuadaArquivoEnvio> arquivos = new List<BaixaEfetuadaArquivoEnvio>();
            string sql = BaixaEfetuadaSQL.SelectArquivosPorIdentificador();
            ODBCManager odbc = new ODBCManager() { CommandModel = sql, TableName = TextosBaixaEfetuada.TabelaEstagioArquivo() };
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamCdEmpresa(), this.getAssistenteDRE().getCdEmpresa());
            odbc.AddArgumentsValue(TextosBaixaEfetuada.ParamIdentificador(), identificador);
            try
            {
                using (DataTable dt = this.getMultiDBConexao().GetDataTable(odbc, false))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each listed file gets a new instance that shares this one's connection,
                        // log and assistant but has its own stage fields.
                        BaixaEfetuadaArquivoEnvio arquivo = new BaixaEfetuadaArquivoEnvio(this.getMultiDBConexao(), this.getLogDRE(), this.getAssistenteDRE());
                        // Setting the private stage fields is possible here because the code is
                        // inside the same class, and the values come straight from the row.
                        arquivo.SetCdEstagioAtual(Convert.ToInt32(row[TextosBaixaEfetuada.CampoCdEstagio()].ToString()));
                        arquivo.SetCdItemNotaFiscalCliente(Convert.ToInt32(row[TextosBaixaEfetuada.CampoCdItemNotaFiscalCliente()].ToString()));
                        arquivo.SetDsNomeArquivoXMLOrigem(row[TextosBaixaEfetuada.CampoDsNomeArquivo()].ToString());
                        arquivo.SetDtAlteracaoEstagioAtual(Convert.ToDateTime(row[TextosBaixaEfetuada.CampoDtAlteracaoEstagio()].ToString()));
                        arquivo.SetTpEstagioAtual(Convert.ToChar(row[TextosBaixaEfetuada.CampoTpEstagio()].ToString()));
                        arquivo.SetDsDiretorioArquivoXMLOrigem(row[TextosBaixaEfetuada.CampoDsDiretorioArquivo()].ToString());
                        // The identifier is stored in TxConteudoArquivoXml, so
                        // AtualizarSituacaoResposta on a listed instance later binds it as its
                        // identifier parameter.
                        arquivo.SetTxConteudoArquivoXml(identificador);
                        arquivos.Add(arquivo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Conversion errors and query errors are both logged with the identifier and the
                // company, and nothing is thrown to the caller.
                this.getLogDRE().GravarLog(TextosBaixaEfetuada.MsgErroListarArquivos() + identificador + TextosBaixaEfetuada.MsgEmpresa() + this.getAssistenteDRE().getCdEmpresa().ToString() + TextosBaixaEfetuada.MsgDetalheErro() + ex.Message, 1L, 0L, Enums.SolutionCodes.None);
            }
            return arquivos;
        }
    }
}
