/*
 * Turns the rows of a table's initial-load query into queued action records.
 * AcaoCargaInicial.executar stores the action data in iDadosAcao, builds the query from the
 * table's initial-load command with the action's clause values put in, and passes it to
 * MontarCarga. MontarCarga reads the rows through iConexao and inserts one GEATENDIMENTOACOES row
 * per result row, carrying the row's columns as a JSON clause list. iDadosAcao is the state these
 * steps share, so it must be assigned before the query is built. MontarCarga is virtual so a
 * subclass can write somewhere else. ArgumentosThread only holds properties and has no logic of
 * its own.
 */
using System;
using System.Collections.Generic;
using ConexoesDBODBC;
using atendimento.Enums;

namespace atendimento
{
    /// <summary>
    /// Property bag with no behavior; every member is an auto-property that other code reads and
    /// writes.
    /// </summary>
    public class ArgumentosThread
    {
        public ExecutionGroup ilCodigoGrupo { get; set; }
        public ExecutionGroupType ilTipo { get; set; }
        public int ilMinutosAguardar { get; set; }
        public DestinationType ilTipoDestino { get; set; }
        public int iiManagedThreadId { get; set; }
        public Boolean ibParar { get; set; }

        public bool ibThreadIniciada { get; set; }
        public bool ibPararComunicacaoOnvio { get; set; }

        public bool ibAguardarAcao { get; set; }

        public bool ibMonoUsuario { get; set; }
    }

    public class AcaoCargaInicial
    {
        /// <summary>
        /// Must be assigned before executar is called, because MontarCarga runs both the select and
        /// the inserts through this connection.
        /// </summary>
        public MultiConexaoSybase iConexao;
        /// <summary>
        /// Set at the start of executar and read by every later step; protected so the Onvio
        /// subclass can read the same action data.
        /// </summary>
        protected DadosAcao iDadosAcao;

        /// <summary>
        /// Propriedade que contem um método por parametro.
        /// Ele guarda no log da aplicaçao qualquer erro que ocorra
        /// </summary>
        public GravaLog iGravaLog { get; set; }

        /// <summary>
        /// Returns Success once the load has run, and Error when the query text is empty or any
        /// step throws. On an exception the message, together with the SQL built so far, is logged
        /// through iGravaLog and also stored in iDadosAcao.isErro.
        /// </summary>
        public GeneralReturns executar(DadosAcao aDadosAcao)
        {
            GeneralReturns loRetorno = GeneralReturns.Error;
            string lsSQL = "";

            try
            {
                // Assigned first because getSelectCargaInicial and MontarCarga read the action
                // data from this field rather than from a parameter.
                iDadosAcao = aDadosAcao;

                lsSQL = getSelectCargaInicial();

                loRetorno = MontarCarga(lsSQL);

            }
            catch (Exception ex)
            {
                String lsErro = "";
                // lsSQL stays empty if the exception is thrown while the query is being built, so
                // the logged text then ends with "SQL:" and nothing after it.
                lsErro = "Erro carga inicial:" + ex.Message + "SQL:" + lsSQL;

                iGravaLog.gravarLog(lsErro);

                iDadosAcao.isErro = lsErro;
            }
            return loRetorno;
        }

        /// <summary>
        /// Deserializes the action's clause JSON and replaces each clause's column name in the SQL
        /// with that clause's value. With no clause text, the SQL is returned unchanged.
        /// </summary>
        private string substituirArgumentos(String asSql)
        {
            string lsRetorno = "";
            // An empty isClausula skips the JSON parse, so the command runs exactly as configured.
            if (iDadosAcao.isClausula.Length > 0)
            {
                ListaClausulas loColuna = Newtonsoft.Json.JsonConvert.DeserializeObject<ListaClausulas>(iDadosAcao.isClausula);
                string lsNomeArg = "";
                foreach (Clausula loArgumento in loColuna.clausula)
                {
                    // Double quotes are stripped and the name is upper-cased so it matches the
                    // upper-cased SQL. For example, a clause with coluna "\"CODI_EMP\"" and valor
                    // 15 turns every CODI_EMP in the command into 15.
                    lsNomeArg = loArgumento.coluna.ToUpper().Replace("\"", "");
                    // The whole SQL is upper-cased again on each pass, so the returned text is
                    // entirely upper case, including values inserted by earlier passes. Replace
                    // works on plain text, so a name that is part of a longer identifier is
                    // replaced inside it as well.
                    asSql = asSql.ToUpper().Replace(lsNomeArg, loArgumento.valor.ToString());
                }
                lsRetorno = asSql;
            }
            else
            {
                lsRetorno = asSql;
            }
            return lsRetorno;
        }

        private String getSelectCargaInicial()
        {
            string lsRetorno = "";

            // The table's configured initial-load command is the only source of the query.
            lsRetorno = substituirArgumentos(iDadosAcao.iDadosTabela.isComandoCargaInicial);

            return lsRetorno;
        }

        /// <summary>
        /// Runs the select and inserts one GEATENDIMENTOACOES row per result row. It returns Error
        /// without querying when the select text is empty, and Success otherwise, even when the
        /// query returns no rows.
        /// </summary>
        protected virtual GeneralReturns MontarCarga(String asSelect)
        {
            GeneralReturns loRetorno = GeneralReturns.Error;
            ActionType leAcao;
            string lsCodigoEmpresa = "";

            string lsClausulaJSon = "";

            if (asSelect.Length > 0)
            {
                using (System.Data.DataTable loData = iConexao.getDadosSelect(asSelect, "executaCargaInicial"))
                {
                    foreach (System.Data.DataRow linha in loData.Rows)
                    {
                        // A fresh clause list is built for each row, so each queued action carries
                        // only that row's column values.
                        ListaClausulas loClausulas = new ListaClausulas();
                        loClausulas.clausula = new List<Clausula>();

                        // Reset for each row because the codi_emp rule below can replace it with
                        // the row's own value.
                        lsCodigoEmpresa = iDadosAcao.ilCodigoEmpresa.ToString();

                        foreach (System.Data.DataColumn coluna in loData.Columns)
                        {
                            Clausula loClausula = new Clausula();
                            // Every column of the result becomes one clause, keyed by its column
                            // name, with its value held as a string.
                            loClausula.coluna = coluna.ToString();

                            loClausula.valor = linha[loClausula.coluna].ToString();

                            // Non-null date columns are rewritten as dd/MM/yyyy using the
                            // invariant culture, so the stored clause does not depend on the
                            // machine's locale. DBNull values are left as the empty string given
                            // by ToString.
                            if (coluna.DataType.ToString().ToLower().Contains("date") && linha[coluna] != DBNull.Value)
                            {
                                loClausula.valor = Convert.ToDateTime(loClausula.valor).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            }

                            // Used only for the EmpresaProcessos table of the Processes group when
                            // the action has no company (code 0). In that case each row is queued
                            // under its own codi_emp value instead of 0.
                            if (loClausula.coluna.ToLower().Equals("codi_emp") && iDadosAcao.ilCodigoEmpresa == 0
                               && iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.Processes
                                && iDadosAcao.iDadosTabela.iTransferTables == TransferTables.EmpresaProcessos)
                            {
                                lsCodigoEmpresa = loClausula.valor.ToString();
                            }

                            loClausulas.clausula.Add(loClausula);

                        }

                        lsClausulaJSon = Newtonsoft.Json.JsonConvert.SerializeObject(loClausulas);

                        // An InitialLoad action queues Insert actions; every other action type
                        // queues Delete actions for the same rows.
                        if (iDadosAcao.ilAcao == ActionType.InitialLoad)
                        {
                            leAcao = ActionType.Insert;
                        }
                        else
                        {
                            leAcao = ActionType.Delete;
                        }

                        // Single quotes in the JSON are doubled so the clause stays inside its SQL
                        // string literal. Status is written as 0 and origem_acao as 1. The company
                        // code is written unquoted, so it must be numeric text.
                        iConexao.executaSQL("insert into bethadba.GEATENDIMENTOACOES(clausula,codigo_tabela,acao,status,codi_emp,ordem,origem_acao,i_filial,inclusao_empresa) values ('"
                        + lsClausulaJSon.Replace("'", "''") + "',"
                        + (int)iDadosAcao.iDadosTabela.iTransferTables + ","
                        + (int)leAcao + ",0, "
                        + lsCodigoEmpresa + ","
                        + iDadosAcao.iDadosTabela.iiOrdemTabela + ",1,"
                        + iDadosAcao.ilIFilial + ","
                        + iDadosAcao.ilInclusaoEmpresa + ")");
                    }
                }
                loRetorno = GeneralReturns.Success;
            }
            return loRetorno;
        }
    }
}
