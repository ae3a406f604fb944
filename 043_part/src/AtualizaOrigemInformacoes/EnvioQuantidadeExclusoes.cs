/*
 * Sends one count value as a JSON document through a database command, guarded by a run flag.
 * Executar checks the flag and reads the count. When the count is 0 it records the run without
 * sending; otherwise it builds and serializes the body, executes the write and records the run.
 * The flag check and the record share one key pair in the same table the count query reads. Lookup
 * and flag failures fall back to defaults, while a failed count read ends Executar through its
 * catch with nothing recorded.
 */
using System;
using Newtonsoft.Json;
using System.Data;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;

namespace AtualizaOrigemInformacoes
{
    // Envio de Registro Excluídos de Itens Obrigatórios
    public class EnvioQuantidadeExclusoes

    {
        /// <summary>
        /// Set once by the constructor. All queries read it through ObterConexao.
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

        public EnvioQuantidadeExclusoes(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            DefinirConexao(conexao);
        }

        /// <summary>
        /// Returns 0 on no row and rethrows any error. Executar cannot tell no row apart from a true
        /// zero, and in both it marks the run done without sending anything.
        /// </summary>
        private int ObterQuantidadeExclusoes()
        {
            try
            {
                var odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    TableName = a.gv.꽰꽰(),
                    CommandModel = a.gv.꼾꽛()
                };

                using (System.Data.DataTable getDataTableConsultaExec = ObterConexao().GetDataTable(odbcManager, false))
                {
                    if (getDataTableConsultaExec.Rows.Count == 0)
                    {
                        return 0;
                    }
                    // A DBNull count throws here and, through the rethrow, makes Executar stop
                    // without recording the run.
                    return Convert.ToInt32(getDataTableConsultaExec.Rows[0][a.gv.꼾꽑()]);
                }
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
                // A failed flag check returns false, so an error there leads to sending again
                // instead of skipping.
                if (JaExecutado()) return System.Threading.Tasks.Task.CompletedTask;

                var qtde = ObterQuantidadeExclusoes();
                // Only exactly 0 skips the send. For example, a count of 5 goes on to become
                // "quantidade_exclusoes":5 in the body.
                if (qtde == 0)
                {
                    RegistrarExecucao();
                    return System.Threading.Tasks.Task.CompletedTask;
                }

                // Unlike the company sender, the body has no office name. It carries only the code
                // from ObterCodigoEscritorio, which falls back to a default value on no row or
                // error.
                var body = new QuantidadeExclusoesEscritorio
                {
                    CodigoEscritorio = ObterCodigoEscritorio(),
                    QuantidadeExclusoes = qtde,
                    DataHora = DateTime.Now,
                    Funcionalidade = a.gv.꼾꽂(),
                    Objeto = a.gv.꼾꾄()
                };

                var _json = Newtonsoft.Json.JsonConvert.SerializeObject(body);

                var odbcManager = new ConexoesDBODBC.Util.ODBCManager
                {
                    TableName = a.gv.꽰꽸(),
                    CommandModel = a.gv.꽰꽥(),
                };

                // Same command and first argument as EnvioExclusoesItensObrigatoriosEmpresas.
                // Funcionalidade and Objeto take other values here, so the two documents differ in
                // those fields.
                odbcManager.AddArgumentsValue(a.gv.꽣꼬(), a.gv.꽰꼚());
                odbcManager.AddArgumentsValue(a.gv.꽣꾖(), _json);
                ObterConexao().ExecuteCommand(odbcManager, false);
                // Runs only after the write succeeded. A throw from ExecuteCommand jumps to the
                // catch and leaves the run unrecorded, so it is tried again on the next call.
                RegistrarExecucao();

                return System.Threading.Tasks.Task.CompletedTask;

            }
            catch
            {
                // Swallows every failure. The returned task is always already completed, because
                // the work ran synchronously before it was returned.
                return System.Threading.Tasks.Task.CompletedTask;
            }
        }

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
        /// Flag check keyed by this class's own second argument. No row, a value that is not
        /// positive, or any error gives false.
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
                odbcManager.AddArgumentsValue(a.gv.꼼(), a.gv.꼾꼬());

                using (System.Data.DataTable getDataTableConsultaExec = ObterConexao().GetDataTable(odbcManager, false))
                {
                    if (getDataTableConsultaExec.Rows.Count == 0)
                    {
                        return false;
                    }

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
                // Same key pair as JaExecutado; the two must change together.
                odbcManager.AddArgumentsValue(a.gv.꽉(), a.gv.꽰꾅());
                odbcManager.AddArgumentsValue(a.gv.꼼(), a.gv.꼾꼬());
                odbcManager.AddArgumentsValue(a.gv.꼪(), dtAtualizacao);
                odbcManager.AddArgumentsValue(a.gv.꼨꼸(), a.gv.꽵());
                // Errors are swallowed, so a failed record lets the next Executar send the count
                // again.
                ObterConexao().ExecuteCommand(odbcManager, false);
            }
            catch
            {
            }
        }



    }
    /// <summary>
    /// JSON body for the count. Each JsonProperty name is the key written, and the string fields
    /// start at a default value instead of null.
    /// </summary>
    public class QuantidadeExclusoesEscritorio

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
        [JsonProperty("quantidade_exclusoes")]
        public int QuantidadeExclusoes
        {
            get
            {
                return _quantidadeExclusoes;
            }
            set
            {
                _quantidadeExclusoes = value;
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
        private string _codigoEscritorio = a.gv.꽵();
        private int _quantidadeExclusoes;
        private DateTime? _dataHora;
        private string _objeto = a.gv.꽵();
        private string _funcionalidade = a.gv.꽵();
    }
}
