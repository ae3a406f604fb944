using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Settings of one transfer table (GEATENDIMENTOTABELASTRANSFERIR) with its columns and its own
    /// log: the service's counterpart of the window's DadosTabela (058), over the service's
    /// connection. The setters follow the columns in the order the loaders read them.
    /// </summary>
    public class DadosTabelaServico
    {
        /// <summary>The table's log (group, table and thread are set by its loader).</summary>
        public LogGrupo Log = new LogGrupo();

        /// <summary>The table's columns, attribute columns first.</summary>
        public List<DadosColunaServico> Colunas = new List<DadosColunaServico>();

        private MultiConexaoSybase conexao;
        private ExecutionGroup grupo;
        private TransferTables tabela;
        private string nomeTabela = string.Empty;
        private string criador = string.Empty;
        private string nomeXml = string.Empty;
        private string tagPaiXmlRecebimento = string.Empty;
        private bool possuiTabelaAuxiliar;
        private int codigoTabelaBaixar;
        private string comandoCargaInicial = string.Empty;
        private int ordem;
        private int tagIdXml;
        private int versaoXml;
        private string endPoint = string.Empty;
        private bool loginPorUsuario;
        private bool buscaRegistroPorGuid;
        private bool usaMetodoPost;
        private bool excluirRegistrosNaoRecebidos;
        private ReturnBodyType tipoRetorno = ReturnBodyType.None;
        private string endPointGarvelia = string.Empty;
        private int tabelaBlocoInformacoes;
        private bool sincroniaOnvioConcluida;
        private string filtroConsulta = string.Empty;
        private string filtroConsultaPosWhere = string.Empty;
        private bool envioAssincrono;
        private string nomeTabelaBlocoInformacoes = string.Empty;
        private int uploadStaticFiles;
        private string descricao = string.Empty;
        private bool possuiCampoControle;
        private string configuracaoApi = string.Empty;

        public void DefinirConexao(MultiConexaoSybase conexao) { this.conexao = conexao; this.Log.DefinirConexao(conexao); }
        public MultiConexaoSybase Conexao() { return this.conexao; }
        public void DefinirGrupo(ExecutionGroup grupo) { this.grupo = grupo; }
        public ExecutionGroup Grupo() { return this.grupo; }
        public void DefinirTabela(TransferTables tabela) { this.tabela = tabela; }
        public TransferTables Tabela() { return this.tabela; }
        public void DefinirNomeTabela(string nomeTabela) { this.nomeTabela = nomeTabela; }
        public string NomeTabela() { return this.nomeTabela; }
        public void DefinirCriador(string criador) { this.criador = criador; }
        public string Criador() { return this.criador; }
        public void DefinirNomeXml(string nomeXml) { this.nomeXml = nomeXml; }
        public void DefinirTagPaiXmlRecebimento(string tagPai) { this.tagPaiXmlRecebimento = tagPai; }
        public void DefinirPossuiTabelaAuxiliar(bool possuiTabelaAuxiliar) { this.possuiTabelaAuxiliar = possuiTabelaAuxiliar; }
        public bool PossuiTabelaAuxiliar() { return this.possuiTabelaAuxiliar; }
        public void DefinirCodigoTabelaBaixar(int codigoTabelaBaixar) { this.codigoTabelaBaixar = codigoTabelaBaixar; }
        public int CodigoTabelaBaixar() { return this.codigoTabelaBaixar; }
        public void DefinirComandoCargaInicial(string comando) { this.comandoCargaInicial = comando; }
        public string ComandoCargaInicial() { return this.comandoCargaInicial; }
        public void DefinirOrdem(int ordem) { this.ordem = ordem; }
        public int Ordem() { return this.ordem; }
        public void DefinirTagIdXml(int tagIdXml) { this.tagIdXml = tagIdXml; }
        public void DefinirVersaoXml(int versaoXml) { this.versaoXml = versaoXml; }
        public void DefinirEndPoint(string endPoint) { this.endPoint = endPoint; }
        public string EndPoint() { return this.endPoint; }
        public void DefinirLoginPorUsuario(bool loginPorUsuario) { this.loginPorUsuario = loginPorUsuario; }
        public bool LoginPorUsuario() { return this.loginPorUsuario; }
        public void DefinirBuscaRegistroPorGuid(bool buscaPorGuid) { this.buscaRegistroPorGuid = buscaPorGuid; }
        public bool BuscaRegistroPorGuid() { return this.buscaRegistroPorGuid; }
        public void DefinirUsaMetodoPost(bool usaMetodoPost) { this.usaMetodoPost = usaMetodoPost; }
        public void DefinirExcluirRegistrosNaoRecebidos(bool excluirNaoRecebidos) { this.excluirRegistrosNaoRecebidos = excluirNaoRecebidos; }
        public void DefinirTipoRetorno(ReturnBodyType tipoRetorno) { this.tipoRetorno = tipoRetorno; }
        public ReturnBodyType TipoRetorno() { return this.tipoRetorno; }
        public void DefinirEndPointGarvelia(string endPointGarvelia) { this.endPointGarvelia = endPointGarvelia; }
        public void DefinirTabelaBlocoInformacoes(int tabelaBlocoInformacoes) { this.tabelaBlocoInformacoes = tabelaBlocoInformacoes; }
        public void DefinirSincroniaOnvioConcluida(bool sincroniaConcluida) { this.sincroniaOnvioConcluida = sincroniaConcluida; }
        public void DefinirFiltroConsulta(string filtro) { this.filtroConsulta = filtro; }
        public string FiltroConsulta() { return this.filtroConsulta; }
        public void DefinirFiltroConsultaPosWhere(string filtroPosWhere) { this.filtroConsultaPosWhere = filtroPosWhere; }
        public void DefinirEnvioAssincrono(bool envioAssincrono) { this.envioAssincrono = envioAssincrono; }
        public bool EnvioAssincrono() { return this.envioAssincrono; }
        public void DefinirNomeTabelaBlocoInformacoes(string nomeTabelaBloco) { this.nomeTabelaBlocoInformacoes = nomeTabelaBloco; }
        public void DefinirUploadStaticFiles(int uploadStaticFiles) { this.uploadStaticFiles = uploadStaticFiles; }
        public void DefinirDescricao(string descricao) { this.descricao = descricao; }
        public void DefinirPossuiCampoControle(bool possuiCampoControle) { this.possuiCampoControle = possuiCampoControle; }
        public bool PossuiCampoControle() { return this.possuiCampoControle; }
        public void DefinirConfiguracaoApi(string configuracaoApi) { this.configuracaoApi = configuracaoApi; }

        /// <summary>Name of the table in the XML (the table name when none is set).</summary>
        public string NomeXmlTabela()
        {
            return this.nomeXml.Length > 0 ? this.nomeXml : this.nomeTabela;
        }

        /// <summary>Name of the table's XML element.</summary>
        public string NomeElementoXml()
        {
            return this.NomeXmlTabela();
        }

        /// <summary>The table's XML tag id.</summary>
        public int TagIdXml()
        {
            return this.tagIdXml;
        }

        /// <summary>Name of the table of the information block.</summary>
        public string NomeTabelaBlocoInformacoes()
        {
            return this.nomeTabelaBlocoInformacoes;
        }

        /// <summary>Whether received data comes under a parent tag.</summary>
        public bool PossuiTagPaiXmlRecebimento()
        {
            return !string.IsNullOrEmpty(this.tagPaiXmlRecebimento);
        }

        /// <summary>Whether stored rows the receive did not bring are removed.</summary>
        public bool ExcluirRegistrosNaoRecebidos()
        {
            return this.excluirRegistrosNaoRecebidos;
        }

        /// <summary>The table's control column (the first column marked as such); empty when none.</summary>
        public string NomeColunaChaveAtendimento()
        {
            DadosColunaServico coluna = this.Colunas.Find(x => x.ibColunaControleAtendimento);
            return coluna != null ? coluna.nomeColuna : string.Empty;
        }

        /// <summary>Name the table's data set is read under.</summary>
        public string NomeTabelaDataSet()
        {
            return this.nomeTabela;
        }

        /// <summary>The column of that name (case ignored); null when the table has none.</summary>
        public DadosColunaServico ColunaPorNome(string coluna)
        {
            return this.Colunas.Find(x => string.Equals(x.nomeColuna, coluna, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The first filter column; null when the table has none.</summary>
        public DadosColunaServico ColunaFiltro()
        {
            return this.Colunas.Find(x => x.ibColunaFiltro);
        }

        /// <summary>
        /// Whether the table's files are uploaded as static files (1): its records then need no
        /// XML send (DadosTabela.iiUploadStaticFiles).
        /// </summary>
        public int UploadStaticFiles()
        {
            return this.uploadStaticFiles;
        }

        /// <summary>The version of the table's record layout (DadosTabela.iiVersaoXML).</summary>
        public int VersaoXml()
        {
            return this.versaoXml;
        }

        /// <summary>Whether an insert is sent as a POST (a table that does not use it sends a PUT).</summary>
        public bool UsaMetodoPost()
        {
            return this.usaMetodoPost;
        }

        /// <summary>The table's API configuration text (empty when it has none).</summary>
        public string ConfiguracaoApi()
        {
            return this.configuracaoApi;
        }

        /// <summary>
        /// Name of the parameter an API query filters by: the XML name of the table's first filter
        /// column (its column name when it has none); empty when the table has no filter column.
        /// </summary>
        public string NomeParametroFiltro()
        {
            DadosColunaServico coluna = this.ColunaFiltro();
            if (coluna == null)
            {
                return string.Empty;
            }
            return coluna.getNomeNodeXml();
        }

        /// <summary>Writes a message to the table's log.</summary>
        public void GravarLog(string mensagem)
        {
            this.Log.GravarLog(mensagem, GravaLog.TIPO_MENSAGEM, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// Loads the table's columns (DadosTabela.carregarColunas); an error is logged and leaves the
        /// columns read so far.
        /// </summary>
        public void CarregarColunas()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ALIAS, NOME_XML, ATRIBUTO_XML, SUB_QUERY, CONTEUDO_SUB_QUERY, COLUNA_CONTROLE_ATENDIMENTO,");
            sql.Append(" CHAVE_TABELA_AUXILIAR, COLUNA_BASE_64, TIPO_COLUNA, COLUNA_CHAVE, TRANSMITIR_COLUNA,");
            sql.Append(" NOME_PARAMETRO_COLUNA_CONTROLE_ATENDIMENTO, VALOR_PADRAO, COLUNA_FILTRO, COLUNA_OBRIGATORIA,");
            sql.Append(" CODIGO_TABELA_PAI, SUB_QUERY_GUID_CONTABIL");
            sql.Append(" FROM BETHADBA.GEATENDIMENTOCOLUNASTRANSFERIR WHERE CODIGO_TABELA = ? ORDER BY ATRIBUTO_XML DESC");
            ODBCManager comando = new ODBCManager { CommandModel = sql.ToString(), TableName = "GEATENDIMENTOCOLUNASTRANSFERIR" };
            comando.AddArgumentsValue("CODIGO_TABELA", (int)this.tabela);
            try
            {
                using (DataTable colunas = this.conexao.GetDataTable(comando, false))
                {
                    foreach (DataRow linha in colunas.Rows)
                    {
                        this.Colunas.Add(new DadosColunaServico
                        {
                            nomeColuna = linha["ALIAS"].ToString(),
                            nomeNodeXml = linha["NOME_XML"].ToString(),
                            ibAtributoXml = Convert.ToBoolean(linha["ATRIBUTO_XML"]),
                            ibSubQuery = Convert.ToBoolean(linha["SUB_QUERY"]),
                            isConteudoSubQuery = linha["CONTEUDO_SUB_QUERY"].ToString(),
                            ibColunaControleAtendimento = Convert.ToBoolean(linha["COLUNA_CONTROLE_ATENDIMENTO"]),
                            ibColunaChaveTabelaAuxiliar = Convert.ToBoolean(linha["CHAVE_TABELA_AUXILIAR"]),
                            ibColunaBase64 = Convert.ToBoolean(linha["COLUNA_BASE_64"]),
                            iiTipoColuna = Convert.ToInt32(linha["TIPO_COLUNA"]),
                            ibColunaChave = Convert.ToBoolean(linha["COLUNA_CHAVE"]),
                            ibTransmitirColuna = Convert.ToBoolean(linha["TRANSMITIR_COLUNA"]),
                            isNomeParametroColunaControleAtendimento = linha["NOME_PARAMETRO_COLUNA_CONTROLE_ATENDIMENTO"].ToString(),
                            isValorPadrao = linha["VALOR_PADRAO"].ToString(),
                            ibColunaFiltro = Convert.ToBoolean(linha["COLUNA_FILTRO"]),
                            ibObrigatorio = Convert.ToBoolean(linha["COLUNA_OBRIGATORIA"]),
                            iiTabelaPai = Convert.ToInt32(linha["CODIGO_TABELA_PAI"]),
                            isSubQueryGuidContabil = linha["SUB_QUERY_GUID_CONTABIL"].ToString()
                        });
                        if (Convert.ToBoolean(linha["COLUNA_CONTROLE_ATENDIMENTO"]))
                        {
                            this.possuiCampoControle = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.GravarLog("Erro executando select colunas " + e.Message);
            }
        }

        /// <summary>
        /// Checks that the table to download (GEATENDIMENTOTABELASBAIXAR) named by the table exists;
        /// an error reaches the caller, as in DadosTabela.carregarTabelaAuxiliar.
        /// </summary>
        public void CarregarTabelaAuxiliar()
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT CODIGO, TABELA, CRIADOR, NOME_XML, TAG_PAI_XML_RECEBIMENTO FROM BETHADBA.GEATENDIMENTOTABELASBAIXAR WHERE CODIGO = ?",
                TableName = "TABELAS_AUXILIAR"
            };
            comando.AddArgumentsValue("CODIGO", this.codigoTabelaBaixar);
            using (DataTable auxiliar = this.conexao.GetDataTable(comando, false))
            {
                if (auxiliar.Rows.Count == 0)
                {
                    this.possuiTabelaAuxiliar = false;
                }
            }
        }
    }
}
