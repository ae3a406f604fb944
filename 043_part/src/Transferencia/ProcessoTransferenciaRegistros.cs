/*
 * Runs a source query and, for each returned row, executes one parameterized ODBC command that
 * carries that row's data. For every row it first resolves a company code, from the action or from
 * the row's own columns. It then packs the row either as the value of a single column or as a JSON
 * list of column name/value pairs, and passes that payload with several values from Acao as
 * command arguments. Acao and Conexao come from the base class. The row loop runs inside the using
 * block, so the DataTable is disposed only after all rows are processed.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace Transferencia {
    using Enums = atendimento.Enums;

    using Json = Newtonsoft.Json.JsonConvert;

    /// <summary>
    /// Overrides the base transfer step. It reads table settings, company and branch codes from the
    /// inherited Acao, and casts the inherited Conexao to ConexaoDBODBC to run each command.
    /// </summary>
    public class ProcessoTransferenciaRegistros : 꽀.ProcessoTransferenciaBase {
        private const int ValorPadrao = 1;

        private const string CampoCodiEmpAcao = "CP_CODI_EMP_ACAO";

        /// <summary>
        /// Returns Error without querying when comando is empty, and Success once the loop over all
        /// rows has finished. A null comando throws on Length. Exceptions from the query or from
        /// any row's command propagate out of the method.
        /// </summary>
        protected override Enums.GeneralReturns TransferirRegistros(string comando) {
            Enums.GeneralReturns gr = Enums.GeneralReturns.Error;
            StringBuilder sql = new StringBuilder();
            if (comando.Length > 0) {
                // Reads the full result of comando into a DataTable before any row command is
                // executed.
                ODBCManager odbc = new ODBCManager { CommandModel = comando, TableName = Acao.Tabela().NomeTabela() };
                using (DataTable dt = Conexao.GetDataTable(odbc, false)) {
                    foreach (DataRow dr in dt.Rows) {
                        // The company code is recomputed for every row, so a value taken from one
                        // row never carries over to the next.
                        String codi_emp_acao = Acao.CodigoEmpresa().ToString();

                        // The row is consulted only while the code is empty or equals a.gv.꽳().
                        // For EventosFolhaOnvio, the column named by a.gv.꽾꽍() is tried first.
                        // Then, if the code is still unset, the column a.gv.꽷() is tried; that
                        // name is also used as the company-code argument below.
                        if ((String.IsNullOrEmpty(codi_emp_acao) ||
                            codi_emp_acao.Equals(global::a.gv.꽳()))) {
                            if (Acao.Tabela().Tabela() == Enums.TransferTables.EventosFolhaOnvio &&
                                dr.Table.Columns.Contains(global::a.gv.꽾꽍()) &&
                                dr[global::a.gv.꽾꽍()] != null) {
                                // A database null passes the != null test as DBNull.Value and
                                // yields an empty string here. The next check treats that empty
                                // string as still unset.
                                codi_emp_acao = dr[global::a.gv.꽾꽍()].ToString();
                            }

                            if ((String.IsNullOrEmpty(codi_emp_acao) ||
                                    codi_emp_acao.Equals(global::a.gv.꽳()))) {
                                if (dr.Table.Columns.Contains(global::a.gv.꽷()) &&
                                    dr[global::a.gv.꽷()] != null) {
                                    codi_emp_acao = dr[global::a.gv.꽷()].ToString();
                                }
                            }
                        }

                        String tipo_retorno, registro;
                        // When BuscaRegistroPorGuid() is true, the payload is the value of the
                        // column named by a.gv.꼨꽘(), and that same name becomes tipo_retorno.
                        // Otherwise the columns are serialized to JSON.
                        if (Acao.Tabela().BuscaRegistroPorGuid()) {
                            tipo_retorno = global::a.gv.꼨꽘();
                            registro = dr[global::a.gv.꼨꽘()].ToString();
                        } else {

                            꽀.RegistroColunasJson dados = new 꽀.RegistroColunasJson {
                                꼾꼜 = new List<꽀.ColunaValorJson>()
                            };

                            // For EventosFolhaOnvio, the column whose uppercased name equals
                            // a.gv.꽾꽍() is left out of the JSON. For other tables every column is
                            // included.
                            foreach (DataColumn dc in dt.Columns) {
                                if ((Acao.Tabela().Tabela() != Enums.TransferTables.EventosFolhaOnvio ||
                                    !dc.ColumnName.ToUpper().Equals(global::a.gv.꽾꽍()))) {
                                    꽀.ColunaValorJson item = new 꽀.ColunaValorJson();
                                    item.꼾꾒 = dc.ToString();
                                    item.꼾꽞 = dr[item.꼾꾒].ToString();
                                    // Non-null values whose column type name, lowercased, contains
                                    // a.gv.꾈꽡() are parsed with Convert.ToDateTime. They are then
                                    // rewritten in the a.gv.꾈꽽() format using InvariantCulture, so
                                    // the output text does not vary with the machine's culture.
                                    if (dr[item.꼾꾒] != DBNull.Value &&
                                        dc.DataType.ToString().ToLower().Contains(global::a.gv.꾈꽡())) {
                                        item.꼾꽞 = Convert.ToDateTime(item.꼾꽞).ToString(
                                            global::a.gv.꾈꽽(),
                                            CultureInfo.InvariantCulture);
                                    }
                                    // For EmpresaProcessos in the Processes group with company
                                    // code 0, the code is taken from the column whose lowercased
                                    // name equals a.gv.꾈꽘(). This can overwrite a code found
                                    // earlier from the same row.
                                    if (item.꼾꾒.ToLower().Equals(global::a.gv.꾈꽘()) &&
                                        Acao.CodigoEmpresa() == 0 &&
                                        Acao.Tabela().Grupo() == Enums.ExecutionGroup.Processes &&
                                        Acao.Tabela().Tabela() == Enums.TransferTables.EmpresaProcessos) {
                                        codi_emp_acao = item.꼾꽞.ToString();
                                    }
                                    dados.꼾꼜.Add(item);
                                }
                            }
                            tipo_retorno = global::a.gv.꽫꾃();
                            registro = Json.SerializeObject(dados);
                        }

                        // Resetting Length lets one StringBuilder be reused for every row. Without
                        // it, the previous row's command text would stay in front of the new one.
                        sql.Length = 0;
                        // tipo_retorno is concatenated into the command text itself, while the
                        // payload and the other values are passed as arguments.
                        sql.Append(global::a.gv.꽾꼴() + tipo_retorno + global::a.gv.꽾꽗());
                        sql.Append(global::a.gv.꽾꽮());
                        odbc = new ODBCManager { CommandModel = sql.ToString(), TableName = global::a.gv.꾈꾐() };
                        // The arguments are, in order: the payload, the numeric TransferTables
                        // value, the constant 1, the resolved company code as a string, the
                        // table's XML version, the constant 1 again and the branch code.
                        odbc.AddArgumentsValue(global::a.gv.꽾꽣(), registro);
                        odbc.AddArgumentsValue(global::a.gv.꽫꽩(), (int)Acao.Tabela().Tabela());
                        odbc.AddArgumentsValue(global::a.gv.꽫꼠(), 1);
                        odbc.AddArgumentsValue(global::a.gv.꽷(), codi_emp_acao);
                        odbc.AddArgumentsValue(global::a.gv.꽫꼴(), Acao.Tabela().VersaoXml());
                        odbc.AddArgumentsValue(global::a.gv.꽫꽗(), 1);
                        odbc.AddArgumentsValue(global::a.gv.꽫꽃(), Acao.CodigoFilial());
                        ((ConexaoDBODBC)Conexao).ExecuteCommand(odbc, false);
                    }
                }
                // Set only after the loop completes, so an empty result set still returns Success.
                gr = Enums.GeneralReturns.Success;
            }
            return gr;
        }
    }
}
