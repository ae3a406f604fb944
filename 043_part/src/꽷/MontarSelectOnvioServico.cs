using System;
using System.Data;
using System.Text;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽷
{
    /// <summary>
    /// Written from its callers (ProcessarAcaoOnvioServico, ServicoIntegracaoBancaria's processors, IntegrationKey,
    /// IntegrationKeyPI, 꽇꾏.cs, RequisicaoOperacaoEnvio.cs, IntegrationWorker.cs): the select builder of the Onvio actions, in
    /// the form of the agent's ControleMontarSelectOnvio (058) on 꽀.MontarSelectServico (its ControleMontarSelect):
    /// the record's select, optionally FIRST and with given columns (MontarSelectColunas), the
    /// record's two company GUIDs (BuscarGuidsCadastro), the greatest value of the table's control
    /// column (BuscarMaiorValorColunaControle) and whether Onvio accounting entries are still pending (PossuiDadosPendenteTabelaPrioritaria), on the
    /// connection given at construction or later (DefinirConexao).
    /// </summary>
    public class MontarSelectOnvioServico : global::꽀.MontarSelectServico
    {
        private MultiConexaoSybase conexao;

        public MontarSelectOnvioServico()
        {
        }

        public MontarSelectOnvioServico(MultiConexaoSybase conexao, global::꽀.DadosAcaoServico acao)
            : base(conexao, acao)
        {
            this.conexao = conexao;
        }

        /// <summary>The connection the Onvio queries run on, for a builder made without one.</summary>
        public void DefinirConexao(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>
        /// The select of the action's record (ControleMontarSelect.montarSelect): FIRST when
        /// primeira is set, the given columns when there are any (montarSelectColunasObrigatorias),
        /// the action's table columns otherwise.
        /// </summary>
        public string MontarSelectColunas(bool primeira, string colunas)
        {
            global::꽀.DadosTabelaServico tabela = this.Acao.Tabela();
            StringBuilder sql = new StringBuilder();
            sql.Append(primeira ? "SELECT FIRST \n" : "SELECT \n");
            sql.Append((string.IsNullOrEmpty(colunas) ? this.BuscarColunas() : colunas) + "\n");
            sql.Append(" FROM " + tabela.Criador() + "." + tabela.NomeTabela());
            sql.Append(" WHERE " + this.BuscarWhere(string.Empty).Replace(",", "."));
            return sql.ToString().ToUpper();
        }

        /// <summary>
        /// The record's GUID_CONTABIL and GUID_ONVIO
        /// (ControleMontarSelectOnvio.buscarGuidsCadastro); Guid.Empty for a missing row or a null
        /// column.
        /// </summary>
        public void BuscarGuidsCadastro(out Guid guidContabil, out Guid guidOnvio)
        {
            guidContabil = Guid.Empty;
            guidOnvio = Guid.Empty;
            global::꽀.DadosTabelaServico tabela = this.Acao.Tabela();
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = "SELECT \nGUID_CONTABIL, GUID_ONVIO\n FROM " + tabela.Criador() + "." + tabela.NomeTabela()
                    + " WHERE " + this.BuscarWhere(string.Empty).Replace(",", "."),
                TableName = "BUSCAR_GUID_CONTABIL"
            };
            using (DataTable linhas = this.conexao.GetDataTable(consulta, false))
            {
                if (linhas.Rows.Count > 0)
                {
                    if (!(linhas.Rows[0]["GUID_CONTABIL"] is DBNull))
                    {
                        guidContabil = new Guid(linhas.Rows[0]["GUID_CONTABIL"].ToString());
                    }
                    if (!(linhas.Rows[0]["GUID_ONVIO"] is DBNull))
                    {
                        guidOnvio = new Guid(linhas.Rows[0]["GUID_ONVIO"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Whether an Onvio accounting entry action is still waiting, processing or in error
        /// (ControleMontarSelectOnvio.possuiDadosPendenteTabelaPrioritaria).
        /// </summary>
        public override bool PossuiDadosPendenteTabelaPrioritaria()
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = "SELECT COUNT(1) AS TOTAL FROM BETHADBA.GEATENDIMENTOACOES_ONVIO WHERE CODIGO_TABELA = ? AND STATUS IN (?, ?, ?, ?)",
                TableName = "count_acoes"
            };
            consulta.AddArgumentsValue("CODIGO_TABELA", (int)TabelaLegado.LancamentosContabeisOnvio);
            consulta.AddArgumentsValue("STATUS", (int)EventsAssimilationStatusOnvio.AguardandoProcessamentoBancoDeDados);
            consulta.AddArgumentsValue("STATUS", (int)EventsAssimilationStatusOnvio.Erro);
            consulta.AddArgumentsValue("STATUS", (int)EventsAssimilationStatusOnvio.Processando);
            consulta.AddArgumentsValue("STATUS", (int)EventsAssimilationStatusOnvio.AguardandoProcessamentoIntegradoraOnvio);
            using (DataTable linhas = this.conexao.GetDataTable(consulta, false))
            {
                return Convert.ToInt64(linhas.Rows[0][0]) > 0;
            }
        }

        /// <summary>
        /// The greatest value of the table's control (Atendimento key) column, as the database
        /// gives it (DBNull for no rows)
        /// (ControleMontarSelectOnvio.buscarMaiorValorColunaControle). The control column is the
        /// table's first column.
        /// </summary>
        public object BuscarMaiorValorColunaControle()
        {
            global::꽀.DadosTabelaServico tabela = this.Acao.Tabela();
            string coluna = tabela.Colunas.Count > 0 ? tabela.Colunas[0].nomeColuna : "CODIGO";
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = "SELECT MAX(" + coluna + ") AS " + coluna + "\n FROM " + tabela.Criador() + "." + tabela.NomeTabela(),
                TableName = "MaxColunaControle"
            };
            using (DataTable linhas = this.conexao.GetDataTable(consulta, false))
            {
                return linhas.Rows[0][0];
            }
        }
    }
}
