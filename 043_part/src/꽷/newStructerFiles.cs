/*
 * Defines the JSON shapes exchanged with a banking integration and an abstract base for jobs that
 * transmit them. The data classes carry Newtonsoft JsonProperty names so that serialized keys
 * match the wire format and do not depend on the C# property names. BankingTransmissaoBase keeps a
 * main Sybase connection, a transfer-control connection, a client and a log. Derived classes
 * implement Executar and call the protected helpers: these write and update transfer-control rows,
 * read the last transferred id, record a request on the main connection, and send a serialized
 * payload through the client. The database helpers log exceptions instead of throwing, so callers
 * get false, 0 or no signal at all.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;
using atendimento.Transmissao.Banking.Request;

namespace 꽷 {
    /// <summary>
    /// The salary and limit fields are Single, which holds about seven significant digits, so a
    /// value such as 12345678.91 cannot be stored exactly and is serialized rounded.
    /// </summary>
    public class RepresentacaoBanking {
        [JsonProperty("nationalIdentity")]
        public String NationalIdentity { get; set; }
        [JsonProperty("contract")]
        public String Contract { get; set; }
        [JsonProperty("status")]
        public String Status { get; set; }
        [JsonProperty("grossSalary")]
        public Single GrossSalary { get; set; }
        [JsonProperty("netSalary")]
        public Single NetSalary { get; set; }
        [JsonProperty("hiredAt")]
        public String HiredAt { get; set; }
        [JsonProperty("limitPerInstallment")]
        public Single LimitPerInstallment { get; set; }
    }

    /// <summary>
    /// Pairs an identity and a contract with a list of patch operations, sent as the "patch" array.
    /// </summary>
    public class RepresentacaoBankingPatch {
        [JsonProperty("nationalIdentity")]
        public String NationalIdentity { get; set; }
        [JsonProperty("contract")]
        public String Contract { get; set; }
        [JsonProperty("patch")]
        public List<PatchOperation> Patch { get; set; }

        /// <summary>
        /// Starting with an empty list lets callers Add operations without a null check, and the
        /// list serializes as [] when nothing is added.
        /// </summary>
        public RepresentacaoBankingPatch() {
            Patch = new List<PatchOperation>();
        }
    }

    /// <summary>
    /// Plain holder with Java-style get/set pairs and no validation. Until set, the Guids are
    /// Guid.Empty, the numbers are 0, the flags are false, and the string and both representations
    /// are null.
    /// </summary>
    public class DadosTransmissaoBanking {
        private long id;
        private bool solicitado;
        private bool autorizado;
        private long qtdParcelas;
        private long cdMensagemRetorno;
        private long cdEmpresa;
        private Guid requisicaoToken;
        private Guid requisicaoApi;
        private string mensagem;
        private RepresentacaoBanking representacaoBanking;
        private RepresentacaoBankingPatch representacaoBankingPatch;

        public long GetId() { return id; }
        public void SetId(long valor) { id = valor; }

        public bool GetSolicitado() { return solicitado; }
        public void SetSolicitado(bool valor) { solicitado = valor; }

        public bool GetAutorizado() { return autorizado; }
        public void SetAutorizado(bool valor) { autorizado = valor; }

        public long GetQtdParcelas() { return qtdParcelas; }
        public void SetQtdParcelas(long valor) { qtdParcelas = valor; }

        public long GetCdMensagemRetorno() { return cdMensagemRetorno; }
        public void SetCdMensagemRetorno(long valor) { cdMensagemRetorno = valor; }

        public long GetCdEmpresa() { return cdEmpresa; }
        public void SetCdEmpresa(long valor) { cdEmpresa = valor; }

        public Guid GetRequisicaoToken() { return requisicaoToken; }
        public void SetRequisicaoToken(Guid valor) { requisicaoToken = valor; }

        public Guid GetRequisicaoApi() { return requisicaoApi; }
        public void SetRequisicaoApi(Guid valor) { requisicaoApi = valor; }

        public string GetMensagem() { return mensagem; }
        public void SetMensagem(string valor) { mensagem = valor; }

        public RepresentacaoBanking GetRepresentacaoBanking() { return representacaoBanking; }
        public void SetRepresentacaoBanking(RepresentacaoBanking valor) { representacaoBanking = valor; }

        public RepresentacaoBankingPatch GetRepresentacaoBankingPatch() { return representacaoBankingPatch; }
        public void SetRepresentacaoBankingPatch(RepresentacaoBankingPatch valor) { representacaoBankingPatch = valor; }
    }

    /// <summary>
    /// Value is typed object, so the serializer writes whatever runtime type is assigned: number,
    /// string, object or null.
    /// </summary>
    public class PatchOperation {
        [JsonProperty("op")]
        public String Op { get; set; }
        [JsonProperty("path")]
        public String Path { get; set; }
        [JsonProperty("value")]
        public object Value { get; set; }
    }

    public class TokenResponse {
        [JsonProperty("access_token")]
        public String AccessToken { get; set; }
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
        [JsonProperty("token_type")]
        public String TokenType { get; set; }
        [JsonProperty("scope")]
        public String Scope { get; set; }
        [JsonProperty("refresh_expires_in")]
        public int RefreshExpiresIn { get; set; }
        /// <summary>
        /// The hyphenated key is not a valid C# identifier, so the mapping needs the attribute. A
        /// missing key leaves the int at 0.
        /// </summary>
        [JsonProperty("not-before-policy")]
        public int NotBeforePolicy { get; set; }
    }

    /// <summary>
    /// Wraps a status code and a result object. Result stays null when the response has no "result"
    /// key.
    /// </summary>
    public class EmployeeResponse {
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("result")]
        public EmployeeResult Result { get; set; }
    }

    public class EmployeeResult {
        [JsonProperty("bankingEmployeeId")]
        public String BankingEmployeeId { get; set; }
    }

    public class EnabledResponse {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Has the same status/result envelope as the other responses, so the caller must pick the type
    /// to deserialize into, for example by the HTTP outcome.
    /// </summary>
    public class ErrorResponse {
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("result")]
        public ErrorResult Result { get; set; }
    }

    public class ErrorResult {
        [JsonProperty("code")]
        public String Code { get; set; }
        [JsonProperty("cause")]
        public String Cause { get; set; }
    }

    public class UploadResponse {
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("result")]
        public UploadResult Result { get; set; }
    }

    public class UploadResult {
        [JsonProperty("uploadLocation")]
        public String UploadLocation { get; set; }
        [JsonProperty("amzServerSideEncryption")]
        public String AmzServerSideEncryption { get; set; }
        [JsonProperty("amzServerSideEncryptionAwsKmsKeyId")]
        public String AmzServerSideEncryptionAwsKmsKeyId { get; set; }
    }

    public class CompanyListResponse {
        [JsonProperty("status")]
        public int Status { get; set; }
        /// <summary>
        /// The result here is a list of companies rather than a single object.
        /// </summary>
        [JsonProperty("result")]
        public List<CompanyEntry> Result { get; set; }
    }

    public class CompanyEntry {
        [JsonProperty("id")]
        public String Id { get; set; }
        [JsonProperty("clientId")]
        public String ClientId { get; set; }
        [JsonProperty("companyId")]
        public String CompanyId { get; set; }
        [JsonProperty("documentNumber")]
        public String DocumentNumber { get; set; }
        [JsonProperty("companyName")]
        public String CompanyName { get; set; }
        /// <summary>
        /// Nullable, so a null or missing startDate deserializes without error and reads as no
        /// value.
        /// </summary>
        [JsonProperty("startDate")]
        public Nullable<DateTime> StartDate { get; set; }
    }

    /// <summary>
    /// Derived jobs supply Executar. The base only holds shared dependencies and database and send
    /// helpers; it has no execution flow of its own.
    /// </summary>
    public abstract class BankingTransmissaoBase {
        private MultiConexaoSybase conexao;
        private 꽋.ClienteIntegracaoBancaria cliente;
        private 꽇.LogIntegracaoBancaria log;
        private MultiConexaoSybase conexaoTransferencia;

        public abstract void Executar();

        protected MultiConexaoSybase GetConexao() { return conexao; }
        protected void SetConexao(MultiConexaoSybase valor) { conexao = valor; }
        protected 꽋.ClienteIntegracaoBancaria GetCliente() { return cliente; }
        protected void SetCliente(꽋.ClienteIntegracaoBancaria valor) { cliente = valor; }
        protected 꽇.LogIntegracaoBancaria GetLog() { return log; }
        protected void SetLog(꽇.LogIntegracaoBancaria valor) { log = valor; }
        protected MultiConexaoSybase GetConexaoTransferencia() { return conexaoTransferencia; }
        protected void SetConexaoTransferencia(MultiConexaoSybase valor) { conexaoTransferencia = valor; }

        /// <summary>
        /// The arguments are stored without null checks, so a null dependency only fails when a
        /// helper first uses it.
        /// </summary>
        public BankingTransmissaoBase(MultiConexaoSybase conexao, MultiConexaoSybase conexaoTransferencia, 꽋.ClienteIntegracaoBancaria cliente, 꽇.LogIntegracaoBancaria log) {
            SetConexao(conexao);
            SetConexaoTransferencia(conexaoTransferencia);
            SetCliente(cliente);
            SetLog(log);
        }

        /// <summary>
        /// Records a transfer-control row for a table and id on the transfer connection, inside its
        /// own transaction. If BeginTransaction returns false, nothing runs and false is returned.
        /// </summary>
        protected Boolean GravarControleTransferencia(atendimento.Enums.TransferTables tabela, long id) {
            Boolean sucesso = false;

            // The flag becomes true only after the transaction opens, so the finally block commits
            // on a clean run and rolls back after an exception.
            if (GetConexaoTransferencia().BeginTransaction()) {
                sucesso = true;
                try {
                    String comando = 꽷꽋.꽇();
                    ODBCManager manager = new ODBCManager() { CommandModel = comando, TableName = a.gv.꽫꼵() };
                    // The enum is cast to int before it is bound, so the command receives its
                    // numeric value.
                    manager.AddArgumentsValue(a.gv.꽋꼲(), (object)(int)tabela);
                    manager.AddArgumentsValue(a.gv.꽷(), (object)id);
                    GetConexaoTransferencia().ExecuteCommand(manager, true);
                } catch (System.Exception ex) {
                    GetLog().GravarLog(a.gv.꼘꾔() + ex.Message, 1L, 0L, SolutionCodes.None);
                    sucesso = false;
                } finally {
                    // The commit result replaces the flag, so a failed commit also returns false
                    // even though the command ran.
                    if (sucesso) sucesso = GetConexaoTransferencia().CommitTransaction();
                    else GetConexaoTransferencia().RollbackTransaction();
                }
            }

            return sucesso;
        }

        /// <summary>
        /// Reads the last transferred id for a table and returns 0 on any failure. A genuine 0 and
        /// an error look the same to the caller; only the log tells them apart.
        /// </summary>
        protected Int64 ObterUltimoIdTransferido(atendimento.Enums.TransferTables tabela) {
            Int64 id = 0;

            try {
                String comando = 꽷꽋.꼲();
                ODBCManager manager = new ODBCManager() { CommandModel = comando, TableName = a.gv.꼘꽢() };
                // Unlike the write helper, this binds the enum value without an int cast.
                manager.AddArgumentsValue(a.gv.꽋꼲(), tabela);
                using (System.Data.DataTable tabelaDados = GetConexaoTransferencia().GetDataTable(manager, false)) {
                    // Only the first row is read. An empty result throws on Rows[0], and a null or
                    // non-numeric value throws in Int64.Parse; both cases land in the catch and
                    // return 0.
                    id = Int64.Parse(tabelaDados.Rows[0][a.gv.꾉꽴()].ToString());
                }
            } catch (System.Exception ex) {
                GetLog().GravarLog(a.gv.꼘꾋() + ex.Message, 1L, 0L, SolutionCodes.None);
            }

            return id;
        }

        /// <summary>
        /// Stores one request/response pair with the client's Processo value and a status that
        /// defaults to 1. The method returns nothing, so a failure shows only in the log.
        /// </summary>
        protected void GravarRequisicao(Guid token, String endereco, String envio, String retorno, Method metodo, Int64 situacao = 1) {
            try {
                // When BeginTransaction returns false, the insert is skipped silently.
                if (GetConexao().BeginTransaction()) {
                    String comando = 꽷꽋.꽒();
                    ODBCManager manager = new ODBCManager() { CommandModel = comando, TableName = a.gv.꼘꽐() };
                    manager.AddArgumentsValue(a.gv.꼨꽣(), token);
                    manager.AddArgumentsValue(a.gv.꽫꽸(), endereco);
                    manager.AddArgumentsValue(a.gv.꼠꽝(), envio);
                    // The Method enum is bound as its int value.
                    manager.AddArgumentsValue(a.gv.꼘꼾(), (int)metodo);
                    manager.AddArgumentsValue(a.gv.꼘꼩(), GetCliente().Processo());
                    manager.AddArgumentsValue(a.gv.꽫꽍(), situacao);
                    manager.AddArgumentsValue(a.gv.꼘꼘(), retorno);
                    GetConexao().ExecuteCommand(manager, true);
                    // The commit result is ignored.
                    GetConexao().CommitTransaction();
                }
            } catch (System.Exception ex) {
                GetLog().GravarLog(a.gv.꼘꼣() + ex.Message.ToString(), 1L, 0L, SolutionCodes.None);
                // An exception from the execute or commit step is logged first, and then the main
                // connection is rolled back.
                GetConexao().RollbackTransaction();
            }
        }

        /// <summary>
        /// Updates the transfer-control row identified by id. It follows the same begin, execute,
        /// commit-or-rollback pattern as GravarControleTransferencia, and returns true only if the
        /// commit succeeds.
        /// </summary>
        protected Boolean AtualizarControleTransferencia(Int64 id) {
            Boolean sucesso = false;

            if (GetConexaoTransferencia().BeginTransaction()) {
                sucesso = true;
                try {
                    String comando = 꽷꽋.꽋();
                    ODBCManager manager = new ODBCManager() { CommandModel = comando, TableName = a.gv.꽫꼵() };
                    manager.AddArgumentsValue(a.gv.꽷꼚(), id);
                    GetConexaoTransferencia().ExecuteCommand(manager, true);
                } catch (System.Exception ex) {
                    GetLog().GravarLog(a.gv.꼘꼮() + ex.Message, 1L, 0L, SolutionCodes.None);
                    sucesso = false;
                } finally {
                    if (sucesso) sucesso = GetConexaoTransferencia().CommitTransaction();
                    else GetConexaoTransferencia().RollbackTransaction();
                }
            }

            return sucesso;
        }

        /// <summary>
        /// Serializes the content with the given settings, or with Newtonsoft defaults when none
        /// are passed. It builds a RequisicaoBancaria, hands it to the client, and returns the
        /// client's 꽿 result. This helper neither logs nor records anything, so calling
        /// GravarRequisicao is left to derived code.
        /// </summary>
        protected 꽀.ResultadoOperacao EnviarRequisicao(object conteudo, String endereco, Method metodo, JsonSerializerSettings configuracoes = null) {
            String json = configuracoes == null ? JsonConvert.SerializeObject(conteudo) : JsonConvert.SerializeObject(conteudo, configuracoes);
            꽋.ClienteIntegracaoBancaria cliente = GetCliente();
            RequisicaoBancaria requisicao = new RequisicaoBancaria();
            // The endpoint, the JSON text and the method go to the request's 꽀, 꽫 and 꽀 calls
            // respectively; the two 꽀 calls are overloads chosen by argument type.
            requisicao.꽀(endereco);
            requisicao.꽫(json);
            requisicao.꽀(metodo);
            cliente.꽀(requisicao);
            // The result comes from a fresh GetCliente() call, which is the same stored instance
            // as the local cliente.
            return GetCliente().꽿();
        }
    }
}
