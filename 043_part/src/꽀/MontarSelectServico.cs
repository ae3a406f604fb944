using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꽀
{
    /// <summary>
    /// Builds the select of an action's record from its table and clause: the service's
    /// counterpart of the window's ControleMontarSelect (058); the clause is turned into the filter
    /// by the window's ControleClausulas, over the table's columns.
    /// </summary>
    public class MontarSelectServico
    {
        private MultiConexaoSybase conexao;

        /// <summary>The action whose record is selected.</summary>
        public DadosAcaoServico Acao;

        public MontarSelectServico()
        {
        }

        public MontarSelectServico(MultiConexaoSybase conexao, DadosAcaoServico acao)
        {
            this.conexao = conexao;
            this.Acao = acao;
        }

        /// <summary>The connection the selects run on.</summary>
        protected MultiConexaoSybase Conexao()
        {
            return this.conexao;
        }

        /// <summary>
        /// The filter of the action's record, from its clause (ControleMontarSelect.buscarWhere);
        /// the field is the one a concrete filter selects the record by.
        /// </summary>
        public virtual string BuscarWhere(string campo = "")
        {
            string filtro;
            this.Clausulas().getClausulaWhere(this.Acao.Clausula(), out filtro);
            return filtro;
        }

        /// <summary>The same filter with its values as parameters (column = ?), in the clause's order.</summary>
        public virtual string BuscarWhereComParametros(out List<PredicateValue> predicados)
        {
            predicados = new List<PredicateValue>();
            StringBuilder filtro = new StringBuilder();
            ListaClausulas clausulas = JsonConvert.DeserializeObject<ListaClausulas>(this.Acao.Clausula());
            foreach (Clausula clausula in clausulas.clausula)
            {
                if (filtro.Length > 0)
                {
                    filtro.Append(" AND ");
                }
                filtro.Append(clausula.coluna + " = ?");
                predicados.Add(new PredicateValue(clausula.coluna, clausula.valor is Newtonsoft.Json.Linq.JValue valor ? valor.Value : clausula.valor));
            }
            return filtro.ToString();
        }

        /// <summary>
        /// Whether actions of the priority table (the accounting file records) are still being
        /// processed (ControleMontarSelect.possuiDadosPendenteTabelaPrioritaria).
        /// </summary>
        public virtual bool PossuiDadosPendenteTabelaPrioritaria()
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT COUNT(1) AS TOTAL FROM BETHADBA.GEATENDIMENTOACOES WHERE CODIGO_TABELA = ? AND STATUS IN (?, ?)",
                TableName = "COUNT_ACOES"
            };
            comando.AddArgumentsValue("CODIGO_TABELA", (int)DefTabela.GeCadastroArquivoContabil);
            comando.AddArgumentsValue("STATUS", (int)ActionStatus.Validated);
            comando.AddArgumentsValue("STATUS", (int)ActionStatus.WithError);
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return Convert.ToInt64(tabela.Rows[0][0]) > 0;
            }
        }

        /// <summary>The select of the action's record (ControleMontarSelect.montarSelect).</summary>
        public virtual string MontarSelect()
        {
            return this.MontarSelect(false, string.Empty);
        }

        /// <summary>
        /// The same select, with FIRST when asked (montarSelect(abFirst)) and the filter built on the
        /// given field.
        /// </summary>
        public string MontarSelect(bool primeiro, string campo)
        {
            DadosTabelaServico tabela = this.Acao.Tabela();
            StringBuilder sql = new StringBuilder();
            sql.Append((primeiro ? "SELECT FIRST \n" : "SELECT \n") + this.BuscarColunas() + "\n");
            sql.Append(" FROM " + tabela.Criador() + "." + tabela.NomeTabela());
            sql.Append(" WHERE " + this.BuscarWhere(campo).Replace(",", "."));
            return sql.ToString().ToUpper();
        }

        /// <summary>The table's columns, a subquery in place of its column (ControleMontarSelect.buscarColunas).</summary>
        protected string BuscarColunas()
        {
            StringBuilder colunas = new StringBuilder();
            foreach (DadosColunaServico coluna in this.Acao.Tabela().Colunas)
            {
                if (colunas.Length > 0)
                {
                    colunas.Append(",");
                }
                colunas.Append(coluna.ibSubQuery ? coluna.isConteudoSubQuery : coluna.nomeColuna);
            }
            return colunas.ToString();
        }

        private ControleClausulas Clausulas()
        {
            DadosTabela dados = new DadosTabela();
            dados.iListaColunas.AddRange(this.Acao.Tabela().Colunas);
            return new ControleClausulas { iDadosTabela = dados, iGravaLog = new GravaLog() };
        }
    }
}
