using ConexoesDBODBC;
using System;
using System.Data;
using System.Text;
using atendimento.Enums;

namespace atendimento
{
    /// <summary>
    /// Responsável por realizar a montagem do select usado para DELETE e POST
    /// </summary>
    public class ControleMontarSelect
    {
        /// <summary>
        /// Conexão usada para realizar acesso ao banco
        /// </summary>
        public MultiConexaoSybase iConexao { get; set; }
        /// <summary>
        /// Dados sobre qual linha está sendo capturada
        /// </summary>
        public DadosAcao iDadosAcao;

        public ControleMontarSelect() { }

        /// <summary>
        /// Seta conexão e dados da linha que serão utilizados na montagem do select
        /// </summary>
        /// <param name="aConexao">Conexão a ser utilizada no método</param>
        /// <param name="aDadosAcao">Dados da linha a ser executada</param>
        public ControleMontarSelect(MultiConexaoSybase aConexao, DadosAcao aDadosAcao)
        {
            iConexao = aConexao;
            iDadosAcao = aDadosAcao;
        }

        /// <summary>
        /// Faz a junção das colunas indicadas no XML para serem capturadas na consulta de transmissão
        /// </summary>
        /// <returns>as colunas configuradas para serem usadas como {*colunas*}</returns>
        public string buscarColunas()
        {
            // Columns are joined in iListaColunas order. Subquery columns put their SQL text in
            // place of the column name.
            StringBuilder vsbRetorno = new StringBuilder();
            Int64 vi64Contador = 1;
            foreach (DadosColuna vdcColuna in iDadosAcao.iDadosTabela.iListaColunas)
            {
                if (vi64Contador > 1)
                    vsbRetorno.Append(",");

                if (vdcColuna.ibSubQuery)
                    vsbRetorno.Append(vdcColuna.isConteudoSubQuery);
                else
                    vsbRetorno.Append(vdcColuna.nomeColuna);

                vi64Contador++;
            }
            return vsbRetorno.ToString();
        }


        /// <summary>
        /// Gera select com base nos dados contidos no XML das tabelas
        /// </summary>
        /// <param name="abFirst">informando true coloca FIRST no select</param>
        /// <returns>SELECT completo do registro</returns>
        public string montarSelect(bool abFirst = false)
        {
            StringBuilder vsbSql = new StringBuilder();
            string vsColunas = "";
            string vsWhere = "";
            vsColunas = this.buscarColunas();
            vsWhere = buscarWhere();

            if (abFirst)
                vsbSql.Append("SELECT FIRST \n");
            else
                vsbSql.Append("SELECT \n");

            vsbSql.Append(vsColunas + "\n");
            vsbSql.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela);
            // Commas in the built clause are turned into dots. The whole statement is then
            // uppercased, so literals in the WHERE clause are uppercased as well.
            vsbSql.Append(" WHERE " + vsWhere.Replace(",", "."));
            return vsbSql.ToString().ToUpper();
        }

        public string montarSelectColunasObrigatorias(string asColunas)
        {
            string vsWhere;
            StringBuilder vsbSql = new StringBuilder();

            vsWhere = buscarWhere();

            vsbSql.Append("SELECT \n");

            vsbSql.Append(asColunas + "\n");

            vsbSql.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela);
            vsbSql.Append(" WHERE " + vsWhere.Replace(",", "."));

            return vsbSql.ToString().ToUpper();
        }

        /// <summary>
        /// Monta clausula WHERE com base nas informações sobre o que deve ser capturado
        /// </summary>
        /// <returns>clausula where</returns>
        public virtual string buscarWhere()
        {
            ControleClausulas controleClausulas = new ControleClausulas();

            string vsClausulas = "";
            string vsRetorno = "";
            vsClausulas = this.iDadosAcao.isClausula;
            controleClausulas.iGravaLog = this.iDadosAcao.iDadosTabela.iGravaLog;
            controleClausulas.iDadosTabela = this.iDadosAcao.iDadosTabela;
            controleClausulas.getClausulaWhere(vsClausulas, out vsRetorno);
            return vsRetorno;
        }
        /// <summary>
        /// Busca maior valor da coluna de chave primária do catálogo
        /// </summary>
        /// <returns>Maior valor da coluna chave, ou 0 se a tabela estiver vazia</returns>
        public Int64 buscaMaiorValorCatalogo()
        {
            Int64 vi_retorno = 0;
            StringBuilder vsb_sql = new StringBuilder();
            String vs_col_chave = "";

            vs_col_chave = this.iDadosAcao.iDadosTabela.getNomeColunaChaveAtendimento();

            vsb_sql.Append("SELECT \n");
            // COALESCE turns the NULL from MAX on an empty table into 0.
            vsb_sql.Append(" COALESCE(MAX(" + vs_col_chave + "),0) as " + vs_col_chave + "\n");
            vsb_sql.Append(" FROM " + this.iDadosAcao.iDadosTabela.isNomeCriador + "." + this.iDadosAcao.iDadosTabela.isNomeTabela);

            using (DataTable vdt_codcontrole = iConexao.getDadosSelect(vsb_sql.ToString(), "MaxColunaControle"))
            {
                // The alias reuses the key column name so the value can be read back by that name.
                vi_retorno = Convert.ToInt64(vdt_codcontrole.Rows[0][vs_col_chave]);
            }

            return vi_retorno;
        }
        /// <summary>
        /// Busca os registros que ainda não foram baixados para buscar dados de Onvio para atualizar no catálogo
        /// </summary>
        /// <param name="asSelect">SELECT utilizado na consulta</param>
        /// <returns>Retorna um dataset com os dados selecionados</returns>
        public DataSet buscaRegistrosPendentesCatalogo(out string asSelect)
        {
            StringBuilder vsb_sql = new StringBuilder();

            String vs_col_chave = iDadosAcao.iDadosTabela.getNomeColunaChaveAtendimento();

            vsb_sql.Append("SELECT \n");
            vsb_sql.Append(" * \n");
            vsb_sql.Append(" FROM " + this.iDadosAcao.iDadosTabela.isNomeCriador + "." + this.iDadosAcao.iDadosTabela.isNomeTabela);
            // Only rows not yet downloaded and with TIPO_ENDPOINT 0 are returned.
            vsb_sql.Append(" WHERE BAIXADO = 0 AND TIPO_ENDPOINT = 0");

            DataSet vds_result = this.iConexao.getDataSetSelect(vsb_sql.ToString(), "registros_pendente");
            asSelect = vsb_sql.ToString();
            return vds_result;
        }
        /// <summary>
        /// Verifica se existem registros em processamento para a tabela prioritária de cadastro de arquivo contábil
        /// </summary>
        /// <returns>Verdadeiro se encontrar dados em processamento para a tabela citada</returns>
        public virtual bool possuiDadosPendenteTabelaPrioritaria()
        {
            Int64 vi_retorno = 0;
            StringBuilder vsb_sql = new StringBuilder();
            bool vb_possui_dados = false;


            vsb_sql.Append("SELECT COUNT(1) AS TOTAL \n");
            vsb_sql.Append(" FROM BETHADBA.GEATENDIMENTOACOES \n");
            // Pending means GeCadastroArquivoContabil actions still in Validated or WithError
            // status.
            vsb_sql.Append(" WHERE CODIGO_TABELA = " + ((int)DefTabela.GeCadastroArquivoContabil).ToString() + " " +
                           " AND  STATUS IN (" + ((int)ActionStatus.Validated).ToString() + ", " + ((int)ActionStatus.WithError).ToString() + ")");

            using (DataTable vdt_dados = iConexao.getDadosSelect(vsb_sql.ToString(), "count_acoes"))
            {
                // The column is read as "total" while the alias is TOTAL, which works because
                // DataRow column lookup falls back to a case-insensitive match.
                vi_retorno = Convert.ToInt64(vdt_dados.Rows[0]["total"]);

                vb_possui_dados = vi_retorno > 0;
            }

            return vb_possui_dados;
        }
        /// <summary>
        /// Busca quais são as chaves do registro a partir de clausula
        /// </summary>
        /// <returns>Clausula montada</returns>
        public string buscarChavesRegitro()
        {
            ControleClausulas controleClausulas = new ControleClausulas();

            string vsClausulas = "";
            string vsRetorno = "";
            vsClausulas = this.iDadosAcao.isClausula;
            controleClausulas.iDadosTabela = this.iDadosAcao.iDadosTabela;
            controleClausulas.iGravaLog = this.iDadosAcao.iDadosTabela.iGravaLog;
            controleClausulas.getChavesTabela(vsClausulas, out vsRetorno);
            return vsRetorno;
        }
        public virtual string montarSelectTabela()
        {
            StringBuilder vsbSql = new StringBuilder();
            string vsColunas = "";
            vsColunas = this.buscarColunas();
            vsbSql.Append("SELECT \n");
            vsbSql.Append(vsColunas + "\n");
            vsbSql.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela);
            return vsbSql.ToString().ToUpper();
        }
    }
}
