/*
 * Collects per-company rows from one query, wraps them with office details in a JSON document and
 * writes that document through a database command, skipping the work once the run flag is set.
 * Executar drives the steps: it checks the flag, loads the companies, returns early on an empty
 * list, then builds and serializes the body, executes the write and records the run. JaExecutado
 * and RegistrarExecucao share the same pair of key arguments, which ties the check to the record.
 * The office lookups and the flag check fall back to default values on error. Company loading
 * rethrows instead, so Executar's catch ends the run.
 */
using Newtonsoft.Json;
using Serilog;
using System;
using System.Data;
using System.Diagnostics.Contracts;
using System.Dynamic;

namespace AtualizaOrigemInformacoes
{
    public class EnvioExclusoesItensObrigatoriosEmpresas
    {
        /// <summary>
        /// Set only by the constructor through DefinirConexao. Every query in the class reads it
        /// through ObterConexao.
        /// </summary>
        private ConexoesDBODBC.Sybase.MultiConexaoSybase _conexao;

        private ConexoesDBODBC.Sybase.MultiConexaoSybase ObterConexao()
        {
            return _conexao;
        }
        private void DefinirConexao(ConexoesDBODBC.Sybase.MultiConexaoSybase value)
        {
            _conexao = value;
        }

        public EnvioExclusoesItensObrigatoriosEmpresas(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            DefinirConexao(conexao);
        }

        /// <summary>
        /// Any failure, including a bad conversion in one row, is passed on to the caller, so
        /// Executar does not mark the run done and it is tried again next time.
        /// </summary>
        private System.Collections.Generic.List<ExclusoesItensObrigatoriosEmpresa> ObterEmpresas()
        {
            try
            {
                // Filled in query order, one entry per row. An empty result gives an empty list,
                // not null.
                System.Collections.Generic.List<ExclusoesItensObrigatoriosEmpresa> _data = new System.Collections.Generic.List<ExclusoesItensObrigatoriosEmpresa>();

                var odbcManagerExec = new ConexoesDBODBC.Util.ODBCManager
                {
                    TableName = a.gv.꼾꽓(),
                    CommandModel = a.gv.꼾꽨()
                };

                using (System.Data.DataTable getDataTableConsultaExec = ObterConexao().GetDataTable(odbcManagerExec, false))
                {
                    foreach (DataRow item in getDataTableConsultaExec.Rows)
                    {
                        // Text columns go through ToString, so a DBNull cell becomes an empty
                        // string. Quantidade has no DBNull check, so a null count throws. A DBNull
                        // date becomes a null MenorData.
                        _data.Add(new ExclusoesItensObrigatoriosEmpresa
                        {
                            CgceEmpresa = item[a.gv.꽇()].ToString(),
                            RazaoEmpresa = item[a.gv.꼾꽅()].ToString(),
                            Quantidade = Convert.ToInt32(item[a.gv.꽗꽫()]),
                            MenorData = item[a.gv.꼾꽧()] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(item[a.gv.꼾꽧()])
                        });
                    }
                }
                return _data;
            }
            catch
            {
                throw;
            }
        }

        public System.Threading.Tasks.Task Executar()
        {
            try
            {
                // When the flag check hits an error it reports false, so the work runs again
                // instead of being skipped.
                if (JaExecutado()) return System.Threading.Tasks.Task.CompletedTask;

                var _empresas = ObterEmpresas();
                // An empty list is still recorded as executed. A query error throws instead and
                // leaves the run unrecorded.
                if (_empresas.Count == 0)
                {
                    RegistrarExecucao();
                    return System.Threading.Tasks.Task.CompletedTask;
                }

                // Neither office lookup throws here: each falls back to a default value, so a
                // failed lookup still produces a document.
                var body = new ExclusoesItensObrigatoriosEscritorio
                {
                    CodigoEscritorio = ObterCodigoEscritorio(),
                    NomeEscritorio = ObterNomeEscritorio(),
                    DataHora = DateTime.Now,
                    Funcionalidade = a.gv.꼾꾁(),
                    Objeto = a.gv.꼾꼭(),
                    Empresas = _empresas
                };

                // Uses Newtonsoft's default settings, so keys come from the JsonProperty names and
                // a null DataHora or MenorData is written as null.
                var _json = Newtonsoft.Json.JsonConvert.SerializeObject(body);

                var odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    TableName = a.gv.꽰꽸(),
                    CommandModel = a.gv.꽰꽥(),
                };
                // EnvioQuantidadeExclusoes uses the same command and the same first argument. Only
                // the JSON body differs between the two.
                odbcManager.AddArgumentsValue(a.gv.꽣꼬(), a.gv.꽰꼚());
                odbcManager.AddArgumentsValue(a.gv.꽣꾖(), _json);
                ObterConexao().ExecuteCommand(odbcManager, false);
                // Recorded only after the write succeeds. If ExecuteCommand throws, the catch
                // skips this step and the next call sends again.
                RegistrarExecucao();
                return System.Threading.Tasks.Task.CompletedTask;

            }
            catch
            {
                // Every failure ends in an already completed task, so a caller awaiting Executar
                // never sees an exception. All the work runs synchronously before the task is
                // returned.
                return System.Threading.Tasks.Task.CompletedTask;
            }
        }

        /// <summary>
        /// Same lookup as ObterCodigoEscritorio in EnvioUsuariosAcessoExterno, but returned as
        /// text. No row or any error gives the default value, and a DBNull cell gives an empty
        /// string.
        /// </summary>
        private string ObterCodigoEscritorio()
        {
            try
            {
                var odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    TableName = a.gv.꽃꾈(),
                    CommandModel = a.gv.꾔꼺()
                };

                using (System.Data.DataTable getDataTableConsultaExec = ObterConexao().GetDataTable(odbcManager, false))
                {
                    if (getDataTableConsultaExec.Rows.Count == 0)
                    {
                        return a.gv.꽵();
                    }
                    return getDataTableConsultaExec.Rows[0][a.gv.꾃꾊()].ToString();
                }
            }
            catch
            {
                return a.gv.꽵();
            }
        }
        /// <summary>
        /// Works like ObterCodigoEscritorio but reads the name column of a different query. Errors
        /// and empty results fall back to the same default value.
        /// </summary>
        private string ObterNomeEscritorio()
        {
            try
            {
                var odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    TableName = a.gv.꽃꽇(),
                    CommandModel = a.gv.꼾꼛()
                };

                using (System.Data.DataTable getDataTableConsultaExec = ObterConexao().GetDataTable(odbcManager, false))
                {
                    if (getDataTableConsultaExec.Rows.Count == 0)
                    {
                        return a.gv.꽵();
                    }
                    return getDataTableConsultaExec.Rows[0][a.gv.꼾꼸()].ToString();
                }
            }
            catch
            {
                return a.gv.꽵();
            }
        }

        /// <summary>
        /// Uses a different command from the flag check in EnvioUsuariosAcessoExterno. It also
        /// passes its own second key argument, distinct from the ones the other senders use.
        /// </summary>
        private bool JaExecutado()
        {
            try
            {
                var odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    TableName = a.gv.꽰꽰(),
                    CommandModel = a.gv.꼾꾆()
                };



                odbcManager.AddArgumentsValue(a.gv.꽉(), a.gv.꽰꾅());
                odbcManager.AddArgumentsValue(a.gv.꼼(), a.gv.꼾꽁());

                using (System.Data.DataTable getDataTableConsultaExec = ObterConexao().GetDataTable(odbcManager, false))
                {
                    if (getDataTableConsultaExec.Rows.Count == 0)
                    {
                        return false;
                    }
                    // No row or any error counts as not run. A DBNull value would throw here and
                    // also end in false through the catch.
                    return System.Convert.ToInt32(getDataTableConsultaExec.Rows[0][a.gv.꼾꽳()]) > 0;
                }
            }
            catch
            {
                return false;
            }
        }

        private void RegistrarExecucao()
        {
            try
            {
                // Formatted with the thread's current culture, since no IFormatProvider is passed.
                var dtAtualizacao = System.DateTime.Now.ToString(a.gv.꼲꼰());
                var commmandupdateexecutado = a.gv.꽃꼻();
                var odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    CommandModel = commmandupdateexecutado,
                    TableName = a.gv.꽰꽰()
                };
                // Must match the key pair in JaExecutado exactly, or the run would be recorded
                // under a row the check never reads.
                odbcManager.AddArgumentsValue(a.gv.꽉(), a.gv.꽰꾅());
                odbcManager.AddArgumentsValue(a.gv.꼼(), a.gv.꼾꽁());
                odbcManager.AddArgumentsValue(a.gv.꼪(), dtAtualizacao);
                odbcManager.AddArgumentsValue(a.gv.꼨꼸(), a.gv.꽵());
                // Errors are swallowed. A failed record leaves the flag unset, so the next
                // Executar sends the document again.
                ObterConexao().ExecuteCommand(odbcManager, false);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Body of the JSON document written by Executar. Each JsonProperty name becomes a key in the
    /// payload.
    /// </summary>
    public class ExclusoesItensObrigatoriosEscritorio

    {
        [JsonProperty("codigo_escritorio")]
        public string CodigoEscritorio
        {
            get
            {
                return _codigoEscritorio;
            }
            set
            {
                _codigoEscritorio = value;
            }
        }
        [JsonProperty("nome_escritorio")]
        public string NomeEscritorio
        {
            get
            {
                return _nomeEscritorio;
            }
            set
            {
                _nomeEscritorio = value;
            }
        }
        [JsonProperty("data_hora")]
        public DateTime? DataHora
        {
            get
            {
                return _dataHora;
            }
            set
            {
                _dataHora = value;
            }
        }
        [JsonProperty("objeto")]
        public string Objeto
        {
            get
            {
                return _objeto;
            }
            set
            {
                _objeto = value;
            }
        }
        [JsonProperty("funcionalidade")]
        public string Funcionalidade
        {
            get
            {
                return _funcionalidade;
            }
            set
            {
                _funcionalidade = value;
            }
        }
        [JsonProperty("empresas")]
        public System.Collections.Generic.List<ExclusoesItensObrigatoriosEmpresa> Empresas
        {
            get
            {
                return _empresas;
            }
            set
            {
                _empresas = value;
            }
        }
        /// <summary>
        /// Each string field starts from the same default value that the office lookups use as
        /// their fallback.
        /// </summary>
        private string _codigoEscritorio = a.gv.꽵();
        private string _nomeEscritorio = a.gv.꽵();
        private DateTime? _dataHora;
        private string _objeto = a.gv.꽵();
        private string _funcionalidade = a.gv.꽵();
        /// <summary>
        /// Starts as an empty list, so an unset Empresas serializes as an empty array instead of
        /// null.
        /// </summary>
        private System.Collections.Generic.List<ExclusoesItensObrigatoriosEmpresa> _empresas = new System.Collections.Generic.List<ExclusoesItensObrigatoriosEmpresa>();
    }
    /// <summary>
    /// One entry per row of the company query. For example, a row with a count of 3 and a DBNull
    /// date serializes with "qtde":3 and "menor_data":null.
    /// </summary>
    public class ExclusoesItensObrigatoriosEmpresa
    {
        [JsonProperty("cgce_emp")]
        public string CgceEmpresa
        {
            get
            {
                return _cgceEmpresa;
            }
            set
            {
                _cgceEmpresa = value;
            }
        }
        [JsonProperty("razao_emp")]
        public string RazaoEmpresa
        {
            get
            {
                return _razaoEmpresa;
            }
            set
            {
                _razaoEmpresa = value;
            }
        }
        [JsonProperty("qtde")]
        public int Quantidade
        {
            get
            {
                return _quantidade;
            }
            set
            {
                _quantidade = value;
            }
        }
        [JsonProperty("menor_data")]
        public DateTime? MenorData
        {
            get
            {
                return _menorData;
            }
            set
            {
                _menorData = value;
            }
        }
        private string _cgceEmpresa = a.gv.꽵();
        private string _razaoEmpresa = a.gv.꽵();
        private int _quantidade;
        private DateTime? _menorData;
    }
}
