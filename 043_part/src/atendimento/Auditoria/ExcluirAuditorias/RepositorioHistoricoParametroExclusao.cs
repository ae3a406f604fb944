/*
 * Reads and writes the exclusion-parameter history and the receipt-invoice history through one
 * shared Sybase multi-connection. The update and delete methods return at once when cancellation
 * is already requested, and otherwise each touches at most MaxRegistrosTransacao rows per call.
 * AtualizarPeriodoAtual clears the current flag on parameter rows, and ExcluirHistoricoNFReceita
 * deletes invoice history joined to parameter rows whose flag is cleared, so the delete finds work
 * only after flags are turned off. EnviarNotificacao gathers customer, version, user and login
 * details with separate queries and stores a JSON message in the notification table.
 */
using atendimento.Comum;
using atendimento.Recursos;
using atendimento.Util;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Linq;

namespace atendimento.Auditoria.ExcluirAuditorias
{
    public class RepositorioHistoricoParametroExclusao
    {
        //A exclusão do histórico acontece em lote para evitar travar a tabela no Sybase.
        protected const int MaxRegistrosTransacao = 1000;

        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase _conexao;

        public RepositorioHistoricoParametroExclusao(ConexoesDBODBC.Sybase.MultiConexaoSybase conexaoDb)
        {
            _conexao = conexaoDb;
        }

        /// <summary>
        /// Flags as not current the newest rows, by DATA then HORA, among those with PERIODO_ATUAL
        /// = 1; with 1500 such rows, one call clears the 1000 newest and leaves the oldest 500
        /// flagged.
        /// </summary>
        public void AtualizarPeriodoAtual(ExcluirAuditoriaParamNFV param, System.Threading.CancellationToken cancelToken, Func<int, bool> wait = null)
        {
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }


            ODBCManager odbc = new ODBCManager
            {
                TableName = "AUHISTORICO_PARAMETRO_EXCLUSAO",
                CommandModel = string.Format("UPDATE {{0}}.AUHISTORICO_PARAMETRO_EXCLUSAO SET PERIODO_ATUAL = 0 WHERE SEQUENCIAL IN (SELECT TOP {0} SEQUENCIAL FROM {{0}}.AUHISTORICO_PARAMETRO_EXCLUSAO WHERE PERIODO_ATUAL = 1 ORDER BY DATA DESC, HORA DESC)", MaxRegistrosTransacao)
            };

            odbc.AddArgumentsValue("@USUARIO", param.DataExecucao);
            odbc.AddArgumentsValue("@EXCLUIR_ANTERIORES_A", param.ExcluirAnterioresA);

            OdbcHelper.ExecuteCommand(_conexao, odbc, cancelToken, wait);
        }

        /// <summary>
        /// Deletes up to 1000 invoice-history rows whose PARAMETROS points to a parameter row no
        /// longer current and whose DATA is earlier than that parameter row's DATA; rows dated on
        /// or after it are kept.
        /// </summary>
        public void ExcluirHistoricoNFReceita(ExcluirAuditoriaParamNFV param, System.Threading.CancellationToken cancelToken, Func<int, bool> wait = null)
        {
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }

            ODBCManager odbc = new ODBCManager
            {
                TableName = "AUHISTORICO_NF_RECEITA",
                CommandModel = string.Format("DELETE TOP {0} {{0}}.AUHISTORICO_NF_RECEITA FROM {{0}}.AUHISTORICO_NF_RECEITA INNER JOIN {{0}}.AUHISTORICO_PARAMETRO_EXCLUSAO ON AUHISTORICO_NF_RECEITA.PARAMETROS = AUHISTORICO_PARAMETRO_EXCLUSAO.SEQUENCIAL WHERE AUHISTORICO_PARAMETRO_EXCLUSAO.PERIODO_ATUAL = 0 AND AUHISTORICO_NF_RECEITA.DATA < AUHISTORICO_PARAMETRO_EXCLUSAO.DATA", MaxRegistrosTransacao)
            };

            odbc.AddArgumentsValue("@USUARIO", param.DataExecucao);
            odbc.AddArgumentsValue("@EXCLUIR_ANTERIORES_A", param.ExcluirAnterioresA);


            OdbcHelper.ExecuteCommand(_conexao, odbc, cancelToken, wait);
        }

        /// <summary>
        /// Returns the newest current parameter row, or null when none is flagged current. Only
        /// SEQUENCIAL, DATA, HORA, USUARIO and EXCLUIR_DADOS_ANTERIORES_A are mapped, so
        /// DATA_INTERVALOR is read but ignored.
        /// </summary>
        public ModelAUHistoricoParametroExclusao ObterParametroAtual()
        {
            ODBCManager odbc = new ODBCManager
            {
                TableName = "AUHISTORICO_PARAMETRO_EXCLUSAO",
                CommandModel = @"SELECT *, GETDATE() AS DATA_INTERVALOR FROM {0}.AUHISTORICO_PARAMETRO_EXCLUSAO WHERE PERIODO_ATUAL = 1 ORDER BY DATA DESC, HORA DESC",
            };

            DataTable results = _conexao.GetDataTable(odbc, false);
            // An empty result gives null rather than an exception, so callers must handle the
            // absence of a current parameter.
            if (results.Rows.Count == 0)
            {
                return null;
            }


            // Select is lazy, so FirstOrDefault converts only the first row, the newest by DATA
            // and HORA; bad values in later rows are never parsed.
            var collection = results.Rows
                .Cast<DataRow>()
                .Select(it => ModelAUHistoricoParametroExclusao.FromDataRow(it));

            var model = collection?.FirstOrDefault();
            return model;
        }

        /// <summary>
        /// Binds the model's range and details and reports true when the connection's
        /// ExecuteCommand returns a positive count; the two OR branches together match any row
        /// whose DATA is not after DataFinal.
        /// </summary>
        public bool RegistrarExclusao(ModelHistoricoNFReceitaAutoExcluir model)
        {
            ODBCManager odbc = new ODBCManager
            {
                TableName = "AUHISTORICO_NF_RECEITA",
                CommandModel = "SELECT SEQUENCIAL FROM {0}.AUHISTORICO_NF_RECEITA A WHERE (DATA BETWEEN @DATA_INICIAL AND @DATA_FINAL) OR (DATA < @DATA_INICIAL) LIMIT 1"
            };

            odbc.AddArgumentsValue("@DATA_INICIAL", model.DataInicial);
            odbc.AddArgumentsValue("@DATA_FINAL", model.DataFinal);
            odbc.AddArgumentsValue("@USUARIO", model.Usuario);
            odbc.AddArgumentsValue("@QUANTIDADE", model.Quantidade);
            odbc.AddArgumentsValue("@TIPO_EXCLUSAO", model.TipoExclusao);

            return _conexao.ExecuteCommand(odbc, false) > 0;
        }

        public void EnviarNotificacao(ModelAUHistoricoParametroExclusao model)
        {
            // Serializing Dados reads the model's computed DataCorte and PeriodoDescricao, so a
            // Periodo with no matching case throws here before anything is inserted.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(new NotificacaoExclusaoHistorico
            {
                NomeCliente = ObterNomeCliente(),
                VersaoSistema = ObterVersaoSistema(),
                NomeUsuario = ObterNomeUsuario(),
                Login = ObterLogin(),
                DataHora = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Usuario = model.Usuario,
                Tipo = "exclusao_historico_nf",
                Origem = "aut_exlusao_historico_nf",
                Dados = model
            }, Newtonsoft.Json.Formatting.Indented);

            ODBCManager odbc = new ODBCManager
            {
                TableName = "RNOTIFICACOES",
                CommandModel = "INSERT INTO {0}.RNOTIFICACOES(TIPO, MENSAGEM) VALUES (@TIPO, @MENSAGEM)"
            };

            odbc.AddArgumentsValue("@TIPO", Textos.TipoNotificacaoExclusaoHistorico());
            odbc.AddArgumentsValue("@MENSAGEM", json);

            _conexao.ExecuteCommand(odbc, false);
        }

        /// <summary>
        /// Each of these lookups reads only the first returned row and gives null when the table is
        /// empty.
        /// </summary>
        private string ObterVersaoSistema()
        {
            var odbc = new ODBCManager
            {
                TableName = "VERSAO_SISTEMA",
                CommandModel = "SELECT VERSAO_SISTEMA FROM {0}.VERSAO_SISTEMA"
            };

            DataTable table = _conexao.GetDataTable(odbc, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }

            return table.Rows[0]["VERSAO_SISTEMA"].ToString();
        }

        /// <summary>
        /// Loads the login singleton only when its identifier is null or empty; the value is then
        /// returned as is, so it can still be empty.
        /// </summary>
        private string ObterLogin()
        {
            if (string.IsNullOrEmpty(CLoginSingleton.Identificador))
            {
                LoginLoader.Carregar(_conexao);
            }

            return CLoginSingleton.Identificador;
        }

        private string ObterNomeUsuario()
        {
            var odbc = new ODBCManager
            {
                TableName = "USUARIO",
                CommandModel = "SELECT NOME FROM {0}.USUARIO"
            };

            DataTable table = _conexao.GetDataTable(odbc, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }

            return table.Rows[0]["NOME"].ToString();
        }

        private string ObterNomeCliente()
        {
            var odbc = new ODBCManager
            {
                TableName = "CUSTOMER",
                CommandModel = "SELECT NAME FROM {0}.CUSTOMER"
            };

            DataTable table = _conexao.GetDataTable(odbc, false);
            if (table.Rows.Count == 0)
            {
                return null;
            }

            return table.Rows[0]["NAME"].ToString();
        }
    }
}
