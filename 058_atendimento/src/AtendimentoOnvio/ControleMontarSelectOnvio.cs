/*
 * Builds the SELECT and WHERE text for the Onvio integration tables on top of the base select
 * builder, and prefers to identify a record by GUID_CONTABIL. buscarWhere takes the base clause
 * and runs the private buscarGuidContabil query with it. If a GUID comes back, the clause is
 * replaced by a GUID_CONTABIL equality. That lookup also stores the GUID in the shared
 * DadosAcaoOnvio, where the public GUID methods read it. Other methods count pending ledger-entry
 * actions, read the largest key value and build the full table select with the optional filter
 * column.
 */
using ConexoesDBODBC;
using System;
using System.Data;
using System.Linq;
using System.Text;
using atendimento;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio
{
	public class ControleMontarSelectOnvio : ControleMontarSelect
    {
        /// <summary>
        /// Column names used to index the result rows of the GUID lookups; they must match the
        /// columns named in those SELECT texts.
        /// </summary>
        public  const string COLUNA_GUID_CONTABIL = "GUID_CONTABIL";
        public const string COLUNA_GUID_ONVIO = "GUID_ONVIO";

        //Propriedade para ter acesso instâncias do dados acao onvio para facilitar o acesso aos tributos específicos dessa aplicação 
        private DadosAcaoOnvio iDadosAcaoOnvio
        {
            get
            {
                // The explicit cast throws InvalidCastException when iDadosAcao holds another
                // DadosAcao type, so this class needs a DadosAcaoOnvio instance.
                return (DadosAcaoOnvio)iDadosAcao;
            }

        }

        public ControleMontarSelectOnvio()
            : base()
        {
        }

        public ControleMontarSelectOnvio(MultiConexaoSybase aConexao, DadosAcao aDadosAcao)
            : base(aConexao, aDadosAcao)
        {
        }

        public override string buscarWhere()
        {
            string lsWhere = "";
            Boolean lbBuscarCodigo = true;

            // When ibBuscaRegistroPorGuid is set, the base clause and the lookup are skipped and
            // the GUID already held in iGuidContabil is used as is.
            if (!iDadosAcaoOnvio.iDadosTabela.ibBuscaRegistroPorGuid)
            {
                lsWhere = base.buscarWhere();
                // True means the lookup found a non-null GUID and stored it in iGuidContabil;
                // false keeps the base clause unchanged.
                lbBuscarCodigo = buscarGuidContabil(lsWhere);
            }

            if (lbBuscarCodigo)
            {
                lsWhere = "GUID_CONTABIL" + " = '" + iDadosAcaoOnvio.iGuidContabil + "'";
            }

            return lsWhere;
        }

        public Guid buscarGuidContabil()
        {
            // Stays Guid.Empty when the base clause matches no row or the first row's
            // GUID_CONTABIL is null.
            Guid llGuidContabil = Guid.Empty;
            string lsWhere = "";
            Boolean lbBuscaGuid = false;

            lsWhere = base.buscarWhere();
            lbBuscaGuid = buscarGuidContabil(lsWhere);

            if (lbBuscaGuid)
            {
                llGuidContabil = iDadosAcaoOnvio.iGuidContabil;
            }

            return llGuidContabil;
        }

        /// <summary>
        /// Busca os códigos internos da contábil e do Onvio
        /// </summary>
        public void buscarGuidsCadastro(out Guid lGuidContabil, out Guid lGuidOnvio)
        {
            lGuidContabil = Guid.Empty;
            lGuidOnvio = Guid.Empty;

            StringBuilder oSQL = new StringBuilder();

            oSQL.Length = 0;
            oSQL.Append("SELECT \n");
            oSQL.Append("GUID_CONTABIL, GUID_ONVIO\n");
            oSQL.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela);
            // buscarWhere may itself run the GUID lookup and store iGuidContabil. Every comma in
            // the clause becomes a period, so a value written as 1,5 reaches SQL as 1.5.
            oSQL.Append(" WHERE " + buscarWhere().Replace(",", "."));

            using (DataTable loTabela = iConexao.getDadosSelect(oSQL.ToString(), "BUSCAR_GUID_CONTABIL"))
            {
                // Only the first row is read; a null column, or no row at all, leaves that output
                // as Guid.Empty.
                if (loTabela.Rows.Count > 0)
                {
                    if (!(loTabela.Rows[0][COLUNA_GUID_CONTABIL] is DBNull))
                    {
                        lGuidContabil = (Guid)loTabela.Rows[0][COLUNA_GUID_CONTABIL];
                    }

                    if (!(loTabela.Rows[0][COLUNA_GUID_ONVIO] is DBNull))
                    {
                        lGuidOnvio = (Guid)loTabela.Rows[0][COLUNA_GUID_ONVIO];
                    }
                }
            }
        }

        public override bool possuiDadosPendenteTabelaPrioritaria()
        {
            StringBuilder SQL = new StringBuilder();
            bool lbExisteLancamentoNaoIntegrado = false;
            SQL.Length = 0;
            SQL.Append("SELECT COUNT(1) AS TOTAL ");
            SQL.Append(" FROM BETHADBA.GEATENDIMENTOACOES_ONVIO ");
            SQL.Append("WHERE CODIGO_TABELA = " + (int)TabelaLegado.LancamentosContabeisOnvio);
            // The enum members are cast to int and written as literals, so the count covers
            // ledger-entry actions in any of these four statuses.
            SQL.Append("  AND STATUS IN (" + (int)EventsAssimilationStatusOnvio.AguardandoProcessamentoBancoDeDados + ", " + (int)EventsAssimilationStatusOnvio.Erro + ", " + (int)EventsAssimilationStatusOnvio.Processando + ", " + (int)EventsAssimilationStatusOnvio.AguardandoProcessamentoIntegradoraOnvio + ")");

            using (DataTable loTabela = iConexao.getDadosSelect(SQL.ToString(), "count_acoes"))
            {
                // COUNT without GROUP BY always returns one row, so Rows[0] exists even when
                // nothing matches.
                lbExisteLancamentoNaoIntegrado = Convert.ToInt64(loTabela.Rows[0]["total"]) > 0;
            }

            return lbExisteLancamentoNaoIntegrado;
        }

        private bool buscarGuidContabil(string asWhere)
        {
            StringBuilder oSQL = new StringBuilder();
            string lsColunas;
            Boolean lbEncontrou = false;
            lsColunas = buscarColunas();

            oSQL.Length = 0;
            oSQL.Append("SELECT \n");
            oSQL.Append(lsColunas + ", GUID_CONTABIL\n");
            oSQL.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela);
            oSQL.Append(" WHERE " + asWhere.Replace(",", "."));

            using (DataTable loTabela = iConexao.getDadosSelect(oSQL.ToString(), "BUSCAR_GUID_CONTABIL"))
            {
                if (loTabela.Rows.Count > 0 && !(loTabela.Rows[0][COLUNA_GUID_CONTABIL] is DBNull))
                {
                    // The GUID is kept in the shared DadosAcaoOnvio, where buscarWhere and
                    // buscarGuidContabil() read it after this returns true.
                    iDadosAcaoOnvio.iGuidContabil = (Guid)loTabela.Rows[0][COLUNA_GUID_CONTABIL];
                    lbEncontrou = true;
                }
            }

            return lbEncontrou;
        }

        public object buscarMaiorValorColunaControle()
        {
            object loValorColunaControle = null;
            StringBuilder SQL = new StringBuilder();
            String lsNomeColunaAtendimento = iDadosAcao.iDadosTabela.getNomeColunaChaveAtendimento();

            SQL.Length = 0;
            SQL.Append("SELECT MAX(" + lsNomeColunaAtendimento + ") AS " + lsNomeColunaAtendimento + "\n");
            SQL.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela);

            DadosColuna loColunaFiltro = iDadosAcao.iDadosTabela.getDadosColunaFiltro();

            if (loColunaFiltro != null)
            {
                // The default value is appended without quotes, so it must already be valid SQL
                // for the filter column's type.
                SQL.Append(" WHERE " + loColunaFiltro.nomeColuna + " = " + loColunaFiltro.isValorPadrao);
            }

            using (DataTable loTabela = iConexao.getDadosSelect(SQL.ToString(), "MaxColunaControle"))
            {
                // MAX returns one row; when no row passes the filter the value is DBNull, which
                // goes back to the caller unchanged.
                loValorColunaControle = loTabela.Rows[0][lsNomeColunaAtendimento];
            }

            return loValorColunaControle;
        }

        public override string montarSelectTabela()
        {
            StringBuilder SQL = new StringBuilder();
            string lsSelectColunas = "";

            lsSelectColunas = buscarColunas();

            SQL.Length = 0;
            SQL.Append("SELECT \n");
            SQL.Append(lsSelectColunas + "\n");
            SQL.Append(" FROM " + iDadosAcao.iDadosTabela.isNomeCriador + "." + iDadosAcao.iDadosTabela.isNomeTabela);

            DadosColuna loColunaFiltro = iDadosAcao.iDadosTabela.getDadosColunaFiltro();

            if (loColunaFiltro != null)
            {
                SQL.Append(" WHERE " + loColunaFiltro.nomeColuna + " = " + loColunaFiltro.isValorPadrao);
            }

            // The whole statement is upper-cased, including the filter value.
            return SQL.ToString().ToUpper();
        }
    }
}
