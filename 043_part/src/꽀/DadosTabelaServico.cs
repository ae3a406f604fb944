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
        public LogGrupo 꽒꾕 = new LogGrupo();

        /// <summary>The table's columns, attribute columns first.</summary>
        public List<DadosColunaServico> 꽒꽥 = new List<DadosColunaServico>();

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

        public void 꽀(MultiConexaoSybase conexao) { this.conexao = conexao; this.꽒꾕.DefinirConexao(conexao); }
        public MultiConexaoSybase 꽀() { return this.conexao; }
        public void 꽀(ExecutionGroup grupo) { this.grupo = grupo; }
        public ExecutionGroup 꾈() { return this.grupo; }
        public void 꽀(TransferTables tabela) { this.tabela = tabela; }
        public TransferTables 꼨() { return this.tabela; }
        public void 꽀(string nomeTabela) { this.nomeTabela = nomeTabela; }
        public string 꾅() { return this.nomeTabela; }
        public void 꽫(string criador) { this.criador = criador; }
        public string 꽿() { return this.criador; }
        public void 꼻(string nomeXml) { this.nomeXml = nomeXml; }
        public void 꼨(string tagPai) { this.tagPaiXmlRecebimento = tagPai; }
        public void 꽀(bool possuiTabelaAuxiliar) { this.possuiTabelaAuxiliar = possuiTabelaAuxiliar; }
        public bool 꼵() { return this.possuiTabelaAuxiliar; }
        public void 꽫(int codigoTabelaBaixar) { this.codigoTabelaBaixar = codigoTabelaBaixar; }
        public int 꽋() { return this.codigoTabelaBaixar; }
        public void 꽒(string comando) { this.comandoCargaInicial = comando; }
        public string 꽄() { return this.comandoCargaInicial; }
        public void 꼻(int ordem) { this.ordem = ordem; }
        public int 꽷() { return this.ordem; }
        public void 꼨(int tagIdXml) { this.tagIdXml = tagIdXml; }
        public void 꽒(int versaoXml) { this.versaoXml = versaoXml; }
        public void 꾈(string endPoint) { this.endPoint = endPoint; }
        public string 꽪() { return this.endPoint; }
        public void 꼻(bool loginPorUsuario) { this.loginPorUsuario = loginPorUsuario; }
        public bool 꾐() { return this.loginPorUsuario; }
        public void 꼨(bool buscaPorGuid) { this.buscaRegistroPorGuid = buscaPorGuid; }
        public bool 꾃() { return this.buscaRegistroPorGuid; }
        public void 꾈(bool usaMetodoPost) { this.usaMetodoPost = usaMetodoPost; }
        public void 꽒(bool excluirNaoRecebidos) { this.excluirRegistrosNaoRecebidos = excluirNaoRecebidos; }
        public void 꽀(ReturnBodyType tipoRetorno) { this.tipoRetorno = tipoRetorno; }
        public ReturnBodyType TipoRetorno() { return this.tipoRetorno; }
        public void 꽷(string endPointGarvelia) { this.endPointGarvelia = endPointGarvelia; }
        public void 꽷(int tabelaBlocoInformacoes) { this.tabelaBlocoInformacoes = tabelaBlocoInformacoes; }
        public void 꽷(bool sincroniaConcluida) { this.sincroniaOnvioConcluida = sincroniaConcluida; }
        public void 꽇(string filtro) { this.filtroConsulta = filtro; }
        public string 꼺() { return this.filtroConsulta; }
        public void 꽋(string filtroPosWhere) { this.filtroConsultaPosWhere = filtroPosWhere; }
        public void 꽇(bool envioAssincrono) { this.envioAssincrono = envioAssincrono; }
        public bool 꼹() { return this.envioAssincrono; }
        public void 꽰(string nomeTabelaBloco) { this.nomeTabelaBlocoInformacoes = nomeTabelaBloco; }
        public void 꾈(int uploadStaticFiles) { this.uploadStaticFiles = uploadStaticFiles; }
        public void 꾅(string descricao) { this.descricao = descricao; }
        public void 꽋(bool possuiCampoControle) { this.possuiCampoControle = possuiCampoControle; }
        public bool 꼥() { return this.possuiCampoControle; }
        public void 꼲(string configuracaoApi) { this.configuracaoApi = configuracaoApi; }

        /// <summary>Name of the table in the XML (the table name when none is set).</summary>
        public string 꼫()
        {
            return this.nomeXml.Length > 0 ? this.nomeXml : this.nomeTabela;
        }

        /// <summary>Name of the table's XML element.</summary>
        public string 꾑()
        {
            return this.꼫();
        }

        /// <summary>The table's XML tag id.</summary>
        public int 꽗()
        {
            return this.tagIdXml;
        }

        /// <summary>Name of the table of the information block.</summary>
        public string 꽎()
        {
            return this.nomeTabelaBlocoInformacoes;
        }

        /// <summary>Whether received data comes under a parent tag.</summary>
        public bool 꼦()
        {
            return !string.IsNullOrEmpty(this.tagPaiXmlRecebimento);
        }

        /// <summary>Whether stored rows the receive did not bring are removed.</summary>
        public bool 꽩()
        {
            return this.excluirRegistrosNaoRecebidos;
        }

        /// <summary>The table's control column (the first column marked as such); empty when none.</summary>
        public string 꾊()
        {
            DadosColunaServico coluna = this.꽒꽥.Find(x => x.ibColunaControleAtendimento);
            return coluna != null ? coluna.nomeColuna : string.Empty;
        }

        /// <summary>Name the table's data set is read under.</summary>
        public string 꽌()
        {
            return this.nomeTabela;
        }

        /// <summary>The column of that name (case ignored); null when the table has none.</summary>
        public DadosColunaServico 꽿(string coluna)
        {
            return this.꽒꽥.Find(x => string.Equals(x.nomeColuna, coluna, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The first filter column; null when the table has none.</summary>
        public DadosColunaServico 꽤()
        {
            return this.꽒꽥.Find(x => x.ibColunaFiltro);
        }

        /// <summary>
        /// Whether the table's files are uploaded as static files (1): its records then need no
        /// XML send (DadosTabela.iiUploadStaticFiles).
        /// </summary>
        public int 꽰()
        {
            return this.uploadStaticFiles;
        }

        /// <summary>The version of the table's record layout (DadosTabela.iiVersaoXML).</summary>
        public int 꽇()
        {
            return this.versaoXml;
        }

        /// <summary>Whether an insert is sent as a POST (a table that does not use it sends a PUT).</summary>
        public bool 꼠()
        {
            return this.usaMetodoPost;
        }

        /// <summary>The table's API configuration text (empty when it has none).</summary>
        public string 꽵()
        {
            return this.configuracaoApi;
        }

        /// <summary>
        /// Name of the parameter an API query filters by: the XML name of the table's first filter
        /// column (its column name when it has none); empty when the table has no filter column.
        /// </summary>
        public string 꽟()
        {
            DadosColunaServico coluna = this.꽤();
            if (coluna == null)
            {
                return string.Empty;
            }
            return coluna.getNomeNodeXml();
        }

        /// <summary>Writes a message to the table's log.</summary>
        public void 꽄(string mensagem)
        {
            this.꽒꾕.GravarLog(mensagem, GravaLog.TIPO_MENSAGEM, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// Loads the table's columns (DadosTabela.carregarColunas); an error is logged and leaves the
        /// columns read so far.
        /// </summary>
        public void 꽏()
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
                        this.꽒꽥.Add(new DadosColunaServico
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
                this.꽄("Erro executando select colunas " + e.Message);
            }
        }

        /// <summary>
        /// Checks that the table to download (GEATENDIMENTOTABELASBAIXAR) named by the table exists;
        /// an error reaches the caller, as in DadosTabela.carregarTabelaAuxiliar.
        /// </summary>
        public void 꽆()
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
