/*
 * Builds SQL text for one table described by a model object and runs a few queries over a Sybase
 * ODBC connection. The select builders join the column list from GetColunas, the owner-qualified
 * table name and a WHERE filter that DAOFiltroPesq assembles from the model's filter text and
 * primary keys. Model must be set before any builder is called, and ConexaoDB before
 * GetTotalRegistros, GetTabelasIntegradas or VerificaImportacao, which run their commands and read
 * the first result row. Select builders return their text uppercased.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ConexoesDBODBC;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using ConsoleIntegracaoAppSegurador.Model;
using MultiConexaoSybase = ConexoesDBODBC.Sybase.MultiConexaoSybase;

namespace ConsoleIntegracaoAppSegurador.DAO
{
    public partial class DAOConsulta
    {
        /// <summary>
        /// Source of the table metadata (columns, owner, name, primary keys, main column) and the
        /// filter text; every method dereferences it.
        /// </summary>
        public DAOModelBase Model;

        public MultiConexaoSybase ConexaoDB { get; set; }

        #region Construtores

        /// <summary>
        /// Leaves Model and ConexaoDB null, so both must be assigned before any method is called.
        /// </summary>
        public DAOConsulta()
        {
        }

        public DAOConsulta(MultiConexaoSybase p_cConexaoDB, DAOModelBase p_cModel)
        {
            this.ConexaoDB = p_cConexaoDB;
            this.Model = p_cModel;
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Joins each column's expression when it is one, else its plain name, in model order. The
        /// counter starts at 1, so only the second and later entries get a leading COMMA: columns
        /// A, an expression X and C give A, X and C separated by two COMMA values. An empty column
        /// list gives an empty string.
        /// </summary>
        public string GetColunas()
        {
            StringBuilder sbColumn = new StringBuilder();
            long l_lColumn = 1;

            foreach (ModelColumn lc_Column in this.Model.GetTabela().Colunas)
            {
                if (l_lColumn > 1) sbColumn.Append(COMMA);
                if (lc_Column.IsExpressao())
                    sbColumn.Append(lc_Column.GetExpressao());
                else
                    sbColumn.Append(lc_Column.GetNome());

                l_lColumn++;
            }

            return sbColumn.ToString();
        }

        /// <summary>
        /// p_lIsPrevisao only picks the command prefix (SELECT_PREVISAO or DEFAULT_SELECT); the
        /// rest is columns, FROM, the owner wrapped in OPEN_CHAVES and CLOSE_CHAVES, DOT, the table
        /// name and the filter.
        /// </summary>
        public string GetSelect(bool p_lIsPrevisao = false, string p_sFiltroGuidContabil = "GUID_CONTABIL")
        {
            StringBuilder sbReturnCommand = new StringBuilder();
            string sColumns = String.Empty;
            string sFiltro = String.Empty;

            sColumns = this.GetColunas();
            sFiltro = this.GetFiltro(p_sFiltroGuidContabil);

            if (p_lIsPrevisao)
                sbReturnCommand.Append(SELECT_PREVISAO);
            else
                sbReturnCommand.Append(DEFAULT_SELECT);

            sbReturnCommand.Append(sColumns + FROM);
            sbReturnCommand.Append(OPEN_CHAVES + this.Model.GetTabela().GetOwner() + CLOSE_CHAVES + DOT + this.Model.GetTabela().GetNomeTabela());
            // Every COMMA inside the filter text is turned into CLOSE_CHAVES followed by DOT
            // before it is appended after WHERE.
            sbReturnCommand.Append(WHERE + sFiltro.Replace(COMMA, CLOSE_CHAVES + DOT));

            // Uppercasing covers the whole command, including any literal values the filter
            // carries.
            return sbReturnCommand.ToString().ToUpper();
        }

        /// <summary>
        /// Same shape as the other GetSelect, but the filter comes from the parameterized GetFiltro
        /// and its predicate values are handed back through the out list; only the SQL text is
        /// uppercased, the values are returned as built.
        /// </summary>
        public string GetSelect(out List<PredicateValue> p_lListaParametros, bool p_lIsPrevisao = false)
        {
            StringBuilder sbReturnCommand = new StringBuilder();
            string sColumns = String.Empty;
            string sFiltro = String.Empty;
            List<PredicateValue> lPredicateValue = new List<PredicateValue>();

            sColumns = this.GetColunas();
            // The list created above is replaced by the one GetFiltro produces through its out
            // parameter.
            sFiltro = this.GetFiltro(out lPredicateValue);

            if (p_lIsPrevisao)
                sbReturnCommand.Append(SELECT_PREVISAO);
            else
                sbReturnCommand.Append(DEFAULT_SELECT);

            sbReturnCommand.Append(sColumns + FROM);
            sbReturnCommand.Append(OPEN_CHAVES + this.Model.GetTabela().GetOwner() + CLOSE_CHAVES + DOT + this.Model.GetTabela().GetNomeTabela());
            sbReturnCommand.Append(WHERE + sFiltro.Replace(COMMA, CLOSE_CHAVES + DOT));
            p_lListaParametros = lPredicateValue;

            return sbReturnCommand.ToString().ToUpper();
        }

        /// <summary>
        /// Selects one caller-supplied column. The ODBCManager handed back keeps the command in its
        /// original case, while the returned string is uppercased, so the two can differ in letter
        /// case.
        /// </summary>
        public string GetSelectColuna(string p_Column, out ODBCManager o_odbcManager)
        {
            string sFiltro;
            StringBuilder sbReturnCommand = new StringBuilder();

            sFiltro = this.GetFiltro(STR_ID);
            sbReturnCommand.Append(DEFAULT_SELECT);
            sbReturnCommand.Append(p_Column + FROM);
            sbReturnCommand.Append(OPEN_CHAVES + this.Model.GetTabela().GetOwner() + CLOSE_CHAVES + DOT + this.Model.GetTabela().GetNomeTabela());
            sbReturnCommand.Append(WHERE + sFiltro.Replace(COMMA, CLOSE_CHAVES + DOT));
            o_odbcManager = new ODBCManager
            {
                CommandModel = sbReturnCommand.ToString(),
                TableName = this.Model.GetTabela().GetNomeTabela()
            };

            return sbReturnCommand.ToString().ToUpper();
        }

        /// <summary>
        /// Método responsável por recuperar o SQL responsável pelo filtro
        /// Chave Primária
        /// </summary>
        /// <param name="p_sFiltroGuidContabil">
        /// Se informado recupera o filtro de acordo com a 
        /// coluna informada
        /// </param>
        /// <returns>SQL contendo o filtro informado ou o filtro 
        /// (Chave Primária)</returns>
        public virtual string GetFiltro(string p_sFiltroGuidContabil = "GUID_CONTABIL")
        {
            DAOFiltroPesq l_oDAOFiltroPesq = new DAOFiltroPesq();
            string l_sSQL = EMPTY;
            string lc_sFiltro = EMPTY;

            // The filter text comes from the model; DAOFiltroPesq combines it with the table and
            // its primary keys and writes the finished SQL into l_sSQL.
            lc_sFiltro = this.Model.GetFiltro();
            l_oDAOFiltroPesq.Chaves = this.Model.GetTabela().ChavesPrimarias;
            l_oDAOFiltroPesq.Tabela = this.Model.GetTabela();
            l_oDAOFiltroPesq.MontarFiltro(lc_sFiltro, out l_sSQL);

            return l_sSQL;
        }

        /// <summary>
        /// Método responsável por recuperar o SQL responsável pelo filtro
        /// Chave Primária
        /// </summary>
        /// <param name="p_lListaParametros">Lista de parametros a serem utilizados no DataBase</param>
        /// <returns>SQL contendo o filtro informado ou o filtro 
        /// (Chave Primária) e seus respectivos parametros</returns>
        public virtual string GetFiltro(out List<PredicateValue> p_lListaParametros)
        {
            DAOFiltroPesq l_oDAOFiltroPesq = new DAOFiltroPesq();
            string l_sSQL = EMPTY;
            string lc_sFiltro = EMPTY;

            lc_sFiltro = this.Model.GetFiltro();
            l_oDAOFiltroPesq.Chaves = this.Model.GetTabela().ChavesPrimarias;
            l_oDAOFiltroPesq.Tabela = this.Model.GetTabela();
            // The predicate list produced by MontarFiltro goes straight to the caller through the
            // out parameter.
            l_oDAOFiltroPesq.MontarFiltro(lc_sFiltro, out l_sSQL, out p_lListaParametros);

            return l_sSQL;
        }

        /// <summary>
        /// Counts rows with COUNT over the table's main column, aliased to that same column name so
        /// the value can be read back by name from the single result row; no filter is applied, so
        /// the count covers the whole table.
        /// </summary>
        public long GetTotalRegistros()
        {
            long lTotalRecords = 0;
            string sColumnTotalRecords;

            StringBuilder sbReturnCommand = new StringBuilder();
            sColumnTotalRecords = String.Empty;
            sColumnTotalRecords = this.Model.GetTabela().GetColunaPrincipal();

            sbReturnCommand.Append(DEFAULT_SELECT);
            sbReturnCommand.Append(COUNT + sColumnTotalRecords + AS + sColumnTotalRecords + FROM);
            sbReturnCommand.Append(OPEN_CHAVES + this.Model.GetTabela().GetOwner() + CLOSE_CHAVES + DOT + this.Model.GetTabela().GetNomeTabela());

            ODBCManager oODBCManager = new ODBCManager
            {
                CommandModel = sbReturnCommand.ToString(),
                TableName = this.Model.GetTabela().GetNomeTabela()
            };

            using (DataTable dtRespons = this.ConexaoDB.GetDataTable(oODBCManager, false))
            {
                // Convert.ToInt64 accepts whatever numeric type the driver returns for the count.
                lTotalRecords = Convert.ToInt64(dtRespons.Rows[0][sColumnTotalRecords]);
            }

            return lTotalRecords;
        }

        /// <summary>
        /// Runs a grouped query built from MAX_NM_TABELA and GROUP_NM_TABELA over the model's table
        /// and also returns the SQL text, not uppercased, through p_sSql. The result table is named
        /// BIN_INTEGRACAO_APP rather than after the model's table.
        /// </summary>
        public DataSet GetTabelasIntegradas(out string p_sSql)
        {
            StringBuilder sbCmd = new StringBuilder();
            string sColumnNmTabela = this.Model.GetTabela().GetColunaPrincipal();

            sbCmd.Append(DEFAULT_SELECT);
            sbCmd.Append(MAX_NM_TABELA);
            sbCmd.Append(OPEN_CHAVES + this.Model.GetTabela().GetOwner() + CLOSE_CHAVES + DOT + this.Model.GetTabela().GetNomeTabela());
            sbCmd.Append(GROUP_NM_TABELA);

            ODBCManager oODCManager = new ODBCManager
            {
                CommandModel = sbCmd.ToString(),
                TableName = BIN_INTEGRACAO_APP
            };

            DataSet dsResult = this.ConexaoDB.GetDataSet(oODCManager);
            p_sSql = sbCmd.ToString();

            return dsResult;
        }

        /// <summary>
        /// Calls a stored procedure with three arguments (ESTRUTURA_SEQUENCIAL 37, IN_SIZE_KEY 0,
        /// IN_GUID_KEY -1) and returns true when the STR_RESULT column of the first row is greater
        /// than zero.
        /// </summary>
        public virtual bool VerificaImportacao()
        {
            StringBuilder sbCmd = new StringBuilder();
            bool lResult = false;

            sbCmd.Append(CALL);
            sbCmd.Append(BIN_INTEGRACAO_APP_VERIFICA_IMPORTACAO_TIPO_TABELA);
            sbCmd.Append(OPEN_PARENTESIS_INT);

            ODBCManager odbManager = new ODBCManager
            {
                CommandModel = sbCmd.ToString(),
                TableName = BIN_INTEGRACAO_APP_VERIFICA_IMPORTACAO
            };

            odbManager.AddArgumentsValue(ESTRUTURA_SEQUENCIAL, 37);
            odbManager.AddArgumentsValue(IN_SIZE_KEY, 0);
            odbManager.AddArgumentsValue(IN_GUID_KEY, -1);

            using (DataTable dtResult = this.ConexaoDB.GetDataTable(odbManager, false))
            {
                lResult = (Convert.ToInt64(dtResult.Rows[0][STR_RESULT]) > 0);
            }

            return lResult;
        }

        /// <summary>
        /// Same inputs as GetFiltro, but the SQL comes from MontarFiltroExpressao instead of
        /// MontarFiltro.
        /// </summary>
        public string GetFiltroExpressao()
        {
            DAOFiltroPesq l_oDAOFiltro = new DAOFiltroPesq();
            string l_sSQL = EMPTY;
            string lc_sFiltro = EMPTY;

            lc_sFiltro = this.Model.GetFiltro();
            l_oDAOFiltro.Tabela = this.Model.GetTabela();
            l_oDAOFiltro.Chaves = this.Model.GetTabela().ChavesPrimarias;
            l_oDAOFiltro.MontarFiltroExpressao(lc_sFiltro, out l_sSQL);

            return l_sSQL;
        }

        /// <summary>
        /// Select of every model column with no WHERE clause; DAOEspecialista.GravarXml uses it to
        /// load the current rows before merging XML data into them.
        /// </summary>
        public virtual string GetSelectTodos()
        {
            StringBuilder sbReturnCommand = new StringBuilder();
            string sColumns = String.Empty;

            sColumns = this.GetColunas();

            sbReturnCommand.Append(DEFAULT_SELECT);
            sbReturnCommand.Append(sColumns + FROM);
            sbReturnCommand.Append(OPEN_CHAVES + this.Model.GetTabela().GetOwner() + CLOSE_CHAVES + DOT + this.Model.GetTabela().GetNomeTabela());

            return sbReturnCommand.ToString().ToUpper();
        }

        #endregion
    }
}
