/*
 * Builds SQL filters and SELECT statements for one action's table and resolves the GUID that
 * identifies its current record. BuscarWhere and BuscarWhereComParametros first check whether the
 * table is looked up by GUID. If it is not, they run a query through CarregarGuidOnvio, which
 * stores the GUID it reads on the action, and then rebuild the filter around that stored GUID.
 * ObterGuidOnvio and ObterGuidsOnvio reuse these filters to fetch GUID values, and each query runs
 * through the base connection as a DataTable. Acao must hold a DadosAcaoOnvioServico, since every
 * helper casts it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using 꽷;

namespace ImportacaoContabil
{
    public class FiltroGuidContabil : 꽀.MontarSelectServico
    {
        /// <summary>
        /// GUID_CONTABIL is the column BuscarWhere filters on when the caller passes none.
        /// </summary>
        public const string GUID_CONTABIL = "GUID_CONTABIL",
                            GUID_ONVIO = "GUID_ONVIO";

        /// <summary>
        /// The cast goes through object, so if Acao holds any other type it throws
        /// InvalidCastException at the first call.
        /// </summary>
        private DadosAcaoOnvioServico Tabela()
        {
            return (DadosAcaoOnvioServico)(object)Acao;
        }

        public FiltroGuidContabil() { }

        public FiltroGuidContabil(MultiConexaoSybase conexao, 꽀.DadosAcaoServico tabela) : base(conexao, tabela) { }

        /// <summary>
        /// If the table is not looked up by GUID, the base filter on a fixed column runs first to
        /// load the GUID, and when that query finds nothing the base filter is returned unchanged.
        /// Otherwise, including the case where the table is looked up by GUID and relies on a GUID
        /// already stored on the action, the result is campo, a fragment, the stored GUID text and
        /// a closing fragment.
        /// </summary>
        public override string BuscarWhere(string campo = GUID_CONTABIL)
        {
            string retorno = a.gv.꽵();
            bool encontrado = true;
            if (!((꽀.DadosAcaoServico)Tabela()).Tabela().BuscaRegistroPorGuid())
            {
                retorno = base.BuscarWhere(a.gv.꼨꽘());
                encontrado = CarregarGuidOnvio(retorno);
            }

            if (encontrado)
            {
                retorno = campo +
                    a.gv.꽃꽉() +
                    Tabela().GuidContabil().ToString() +
                    a.gv.꼨꽻();
            }

            return retorno;
        }

        /// <summary>
        /// Makes the same decision as BuscarWhere. When a GUID is available, the base predicates
        /// are discarded and replaced by one predicate that binds the stored GUID as a value
        /// alongside the filter text. When the lookup finds nothing, the base filter and its
        /// predicates pass through.
        /// </summary>
        public override string BuscarWhereComParametros(out List<PredicateValue> predicados)
        {
            string retorno;
            bool encontrado;

            List<PredicateValue> valores = new List<PredicateValue>();

            retorno = a.gv.꽵();
            encontrado = true;
            if (!((꽀.DadosAcaoServico)Tabela()).Tabela().BuscaRegistroPorGuid())
            {
                retorno = base.BuscarWhereComParametros(out valores);
                encontrado = CarregarGuidOnvio(retorno);
            }

            if (encontrado)
            {
                retorno = a.gv.꽾꼦() + Tabela().GuidContabil().ToString() + a.gv.꼨꽻();
                valores = new List<PredicateValue>();
                valores.Add(new PredicateValue(a.gv.꼨꽘(), Tabela().GuidContabil()));
            }

            predicados = valores;
            return retorno;
        }

        /// <summary>
        /// Returns Guid.Empty when the query finds no row or a null GUID. On success the GUID also
        /// stays stored on the action, so later BuscarWhere calls use it.
        /// </summary>
        public Guid ObterGuidOnvio()
        {
            Guid retorno = Guid.Empty;

            string filtro = a.gv.꽵();

            filtro = base.BuscarWhere(a.gv.꼨꽘());
            if (CarregarGuidOnvio(filtro))
            {
                retorno = Tabela().GuidContabil();
            }

            return retorno;
        }

        public void ObterGuidsOnvio(out Guid guidAtual, out Guid guidAnterior)
        {
            guidAtual = Guid.Empty;
            guidAnterior = Guid.Empty;

            StringBuilder sql;
            // Calling the overridden BuscarWhere below means that, when the table is not looked up
            // by GUID, the CarregarGuidOnvio query runs before this SELECT.
            string campos = base.BuscarColunas();

            sql = new StringBuilder();
            sql.Length = 0;
            sql.Append(a.gv.꽷꽃());
            sql.Append(campos +
                a.gv.꽾꽆());
            sql.Append(a.gv.꽷꽎() + Acao.Tabela().Criador() +
                              a.gv.꼻꽊() + Acao.Tabela().NomeTabela());
            sql.Append(a.gv.꽷꽼() +
                             this.BuscarWhere(a.gv.꼨꽘()).Replace(a.gv.꽎(), a.gv.꼻꽊()));

            ODBCManager gerenciador = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Acao.Tabela().NomeTabela()
            };

            using (DataTable tabela = base.Conexao().GetDataTable(gerenciador, false))
            {
                // Only the first row is read, and a missing row or a DBNull column leaves the
                // matching output at Guid.Empty.
                if (tabela.Rows.Count > 0)
                {
                    if (!(tabela.Rows[0][a.gv.꼨꽘()] is DBNull))
                    {
                        guidAtual = (Guid)tabela.Rows[0][a.gv.꼨꽘()];
                    }

                    if (!(tabela.Rows[0][a.gv.꼨꽣()] is DBNull))
                    {
                        guidAnterior = (Guid)tabela.Rows[0][a.gv.꼨꽣()];
                    }
                }
            }

        }

        /// <summary>
        /// Runs a count query built only from fixed fragments and literal values, independent of
        /// the action, and reports whether the count in its first row is above zero.
        /// </summary>
        public override bool PossuiDadosPendenteTabelaPrioritaria()
        {
            StringBuilder sql = new StringBuilder();
            bool retorno = false;

            sql.Length = 0;
            sql.Append(a.gv.꽷꽆());
            sql.Append(a.gv.꽾꽏());
            sql.Append(a.gv.꽾꾑() + 82.ToString());
            sql.Append(a.gv.꽾꼱() + (-2).ToString() + a.gv.꾈꽦() + (-1).ToString() + a.gv.꾈꽦() + 0.ToString() + a.gv.꾈꽦() + 3.ToString() + a.gv.꼻꽴());

            ODBCManager gerenciador = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = a.gv.꾈꾐()
            };

            using (DataTable tabela = base.Conexao().GetDataTable(gerenciador, false))
            {
                // Convert.ToInt64 accepts whichever numeric type the driver returns for the count.
                retorno = Convert.ToInt64(tabela.Rows[0][a.gv.꼨꼜()]) > 0;
            }

            return retorno;
        }

        /// <summary>
        /// Selects the base columns plus one extra fragment from the action's table under the given
        /// filter. If the first row carries a non-null GUID, the method stores it on the action and
        /// returns true. With no rows or a DBNull value, nothing is stored and it returns false.
        /// </summary>
        private bool CarregarGuidOnvio(string filtro)
        {
            StringBuilder sql = new StringBuilder();
            string campos;
            bool encontrado = false;

            campos = base.BuscarColunas();

            sql.Length = 0;
            sql.Append(a.gv.꽷꽃());
            sql.Append(campos + a.gv.꽾꾊());
            sql.Append(a.gv.꽷꽎() + Acao.Tabela().Criador() +
                              a.gv.꼻꽊() + Acao.Tabela().NomeTabela());
            // The same separator placed between creator and table name replaces one fragment of
            // the filter text.
            sql.Append(a.gv.꽷꽼() +
                                filtro.Replace(a.gv.꽎(), a.gv.꼻꽊()));

            ODBCManager gerenciador = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Acao.Tabela().NomeTabela()
            };

            using (DataTable tabela = base.Conexao().GetDataTable(gerenciador, false))
            {
                if (tabela.Rows.Count > 0 && !(tabela.Rows[0][a.gv.꼨꽘()] is DBNull))
                {
                    Tabela().DefinirGuidContabil((Guid)tabela.Rows[0][a.gv.꼨꽘()]);
                    encontrado = true;
                }
            }
            return encontrado;
        }

        /// <summary>
        /// Selects the table's attendance key column, with its name placed twice between fragments,
        /// optionally restricted to the filter column equal to its default value. It returns the
        /// first row's raw cell, which may be DBNull, and Rows[0] throws if the result is empty.
        /// </summary>
        public object ObterValorCampo()
        {
            object retorno;
            StringBuilder sql = new StringBuilder();

            retorno = null;

            string campo = Acao.Tabela().NomeColunaChaveAtendimento();

            sql.Length = 0;
            sql.Append(a.gv.꽾꽟() + campo + a.gv.꽾꽌() + campo + a.gv.꽷꽦());
            sql.Append(a.gv.꽷꽎() + Acao.Tabela().Criador() +
                              a.gv.꼻꽊() + Acao.Tabela().NomeTabela());

            꽀.DadosColunaServico campoFiltro = Acao.Tabela().ColunaFiltro();
            if (campoFiltro != null)
            {
                sql.Append(a.gv.꽷꽼() +
                                         campoFiltro.NomeColuna() +
                                         a.gv.꾈꽠() +
                                         campoFiltro.ValorPadrao());
            }

            ODBCManager gerenciador = new ODBCManager()
            {
                CommandModel = sql.ToString(),
                TableName = Acao.Tabela().NomeTabela()
            };

            using (DataTable tabela = base.Conexao().GetDataTable(gerenciador, false))
            {
                retorno = tabela.Rows[0][campo];
            }

            return retorno;
        }

        /// <summary>
        /// Uses the same FROM and optional filter clause as ObterValorCampo but lists the base
        /// columns; the importer uses this statement for both schema and data.
        /// </summary>
        public override string MontarSelect()
        {
            StringBuilder sql = new StringBuilder();
            string campos = a.gv.꽵();

            campos = base.BuscarColunas();

            sql.Length = 0;
            sql.Append(a.gv.꽷꽃());
            sql.Append(campos + a.gv.꽷꽦());
            sql.Append(a.gv.꽷꽎() + Acao.Tabela().Criador() +
                              a.gv.꼻꽊() + Acao.Tabela().NomeTabela());
            꽀.DadosColunaServico campoFiltro = Acao.Tabela().ColunaFiltro();
            if (campoFiltro != null)
            {
                sql.Append(a.gv.꽷꽼() +
                                         campoFiltro.NomeColuna() +
                                         a.gv.꾈꽠() +
                                         campoFiltro.ValorPadrao());
            }

            // The whole statement is uppercased, including the filter's default value appended as
            // literal text, so a lowercase default is compared in uppercase.
            return sql.ToString().ToUpper();
        }
    }
}
