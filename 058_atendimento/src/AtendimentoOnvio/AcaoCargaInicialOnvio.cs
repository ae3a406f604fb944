/*
 * Onvio variant of the initial load. It keeps the base query building and overrides only
 * MontarCarga, which inserts into GEATENDIMENTOACOES_ONVIO instead. For each result row it works
 * out a company code, then queues either the row's GUID_CONTABIL or a JSON list of its columns.
 * Every row is written with ACAO 1 and ORIGEM_ACAO_CARGA, whatever the action type, unlike the
 * base class, which chooses Insert or Delete from ilAcao.
 */
using atendimento.Enums;
using ConexoesDBODBC;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace atendimento.AtendimentoOnvio
{
    public class AcaoCargaInicialOnvio : AcaoCargaInicial
    {
        /// <summary>
        /// Written to ORIGEM_ACAO for every row this class queues.
        /// </summary>
        private const int ORIGEM_ACAO_CARGA = 1;
        /// <summary>
        /// Optional result column of the EventosFolhaOnvio query; it supplies the company code and
        /// is left out of the clause list.
        /// </summary>
        private const string COLUNA_EVENTOS_CODIGO_EMPRESA_ACAO = "CP_CODI_EMP_ACAO";

        protected override GeneralReturns MontarCarga(string asSelect)
        {
            StringBuilder loSQLInsert = new StringBuilder();
            GeneralReturns loRetorno;

            loRetorno = GeneralReturns.Error;
            // An empty select returns Error without querying; a select that returns no rows still
            // returns Success.
            if (asSelect.Length > 0)
            {
                string lsCodigoEmpresa, lsValue, lsCampos;
                ListaClausulas loClausulas;

                using (System.Data.DataTable loData = iConexao.getDadosSelect(asSelect, "executaCargaInicial"))
                {
                    foreach (System.Data.DataRow linha in loData.Rows)
                    {
                        // Company resolution order: the action's own company; then, if that is 0,
                        // CP_CODI_EMP_ACAO for EventosFolhaOnvio; then the row's CODI_EMP column.
                        // For example, with action company 0 and CP_CODI_EMP_ACAO 12, the row is
                        // queued for company 12.
                        lsCodigoEmpresa = iDadosAcao.ilCodigoEmpresa.ToString();

                        if (String.IsNullOrEmpty(lsCodigoEmpresa) || lsCodigoEmpresa.Equals("0"))
                        {
                            if (iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EventosFolhaOnvio &&
                                linha.Table.Columns.Contains(COLUNA_EVENTOS_CODIGO_EMPRESA_ACAO) && linha[COLUNA_EVENTOS_CODIGO_EMPRESA_ACAO] != null)
                            {
                                // A DBNull value gives an empty string here, which lets the
                                // CODI_EMP fallback below run.
                                lsCodigoEmpresa = linha[COLUNA_EVENTOS_CODIGO_EMPRESA_ACAO].ToString();
                            }

                            if (String.IsNullOrEmpty(lsCodigoEmpresa) || lsCodigoEmpresa.Equals("0"))
                            {
                                if (linha.Table.Columns.Contains("CODI_EMP") && linha["CODI_EMP"] != null)
                                {
                                    lsCodigoEmpresa = linha["CODI_EMP"].ToString();
                                }
                            }
                        }

                        // Tables that look records up by GUID queue only the GUID_CONTABIL value,
                        // in the GUID_CONTABIL column, and skip building the clause list.
                        if (iDadosAcao.iDadosTabela.ibBuscaRegistroPorGuid)
                        {
                            lsCampos = "GUID_CONTABIL";
                            lsValue = linha["GUID_CONTABIL"].ToString();
                        }
                        else
                        {
                            loClausulas = new ListaClausulas();
                            loClausulas.clausula = new List<Clausula>();
                            foreach (DataColumn coluna in loData.Columns)
                            {
                                // For EventosFolhaOnvio, the company column is left out, so the
                                // clause JSON holds only the row's own data columns.
                                if ((iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EventosFolhaOnvio && coluna.ColumnName.ToUpper().Equals(COLUNA_EVENTOS_CODIGO_EMPRESA_ACAO)) == false)
                                {
                                    Clausula loClausula = new Clausula();
                                    loClausula.coluna = coluna.ToString();
                                    loClausula.valor = linha[loClausula.coluna].ToString();

                                    // Same date handling as the base class: non-null dates become
                                    // invariant-culture dd/MM/yyyy.
                                    if (coluna.DataType.ToString().ToLower().Contains("date") && linha[coluna] != DBNull.Value)
                                    {
                                        loClausula.valor = Convert.ToDateTime(loClausula.valor).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                    }

                                    // Same EmpresaProcessos rule as the base class. It runs after
                                    // the resolution above, so in the clause path it overrides the
                                    // company code taken from the row.
                                    if (loClausula.coluna.ToLower().Equals("codi_emp") && iDadosAcao.ilCodigoEmpresa == 0
                                       && iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.Processes
                                        && iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpresaProcessos)
                                    {
                                        lsCodigoEmpresa = loClausula.valor.ToString();
                                    }

                                    loClausulas.clausula.Add(loClausula);
                                }
                            }
                            lsCampos = "CLAUSULA";
                            lsValue = JsonConvert.SerializeObject(loClausulas);

                        }

                        // The builder is reused for every row, so it is cleared before each
                        // statement is built.
                        loSQLInsert.Length = 0;
                        // lsCampos picks the target column, GUID_CONTABIL or CLAUSULA, so both
                        // kinds of row share one statement shape.
                        loSQLInsert.Append("INSERT INTO BETHADBA.GEATENDIMENTOACOES_ONVIO(" + lsCampos + ", CODIGO_TABELA, ACAO, CODI_EMP, ORDEM, ORIGEM_ACAO, I_FILIAL) ");
                        // Single quotes are doubled so the value stays inside its SQL literal; the
                        // action code is fixed at 1.
                        loSQLInsert.Append("VALUES('" + lsValue.Replace("'", "''") + "', " + ((int)iDadosAcao.iDadosTabela.iTransferTables) + ", " + 1 + ", ");
                        // The company code is written unquoted, so an empty code leaves an empty
                        // value in the statement.
                        loSQLInsert.Append(lsCodigoEmpresa + ", " + iDadosAcao.iDadosTabela.iiOrdemTabela + ", " + ORIGEM_ACAO_CARGA + ", " + iDadosAcao.ilIFilial + ")");

                        iConexao.executaSQL(loSQLInsert.ToString());
                    }
                }
                loRetorno = GeneralReturns.Success;
            }
            return loRetorno;
        }
    }
}
