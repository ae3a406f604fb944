/*
 * Records process notices, errors, file states and note keys in a Sybase database over ODBC, and
 * defines the JSON models for a list of processes and their errors. ProcessosResposta carries the
 * deserialized lists of Processo and ErroProcesso. ControleProcessos receives a shared
 * MultiConexaoSybase and LogGrupo in its constructor; each of its methods builds one or more
 * ODBCManager commands, binds named arguments, then executes or queries them. RegistrarErro chains
 * ExcluirErro, then ObterCodigoRegistro (which can fall back to CriarCodigoRegistro), then an
 * insert. Every ControleProcessos method except the constructor catches its own exceptions and
 * none rethrows, so failures show up only as log lines, a 0 return, or nothing at all.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ConexoesDBODBC.Util;
using System.Data;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using atendimento.Enums;
using System.Text;

namespace 꽀 {
    /// <summary>
    /// Response envelope: Json.NET fills Processos from "processos" and Erros from "erros". A key
    /// absent from the JSON leaves that list null, so callers should check before iterating.
    /// </summary>
    public class ProcessosResposta {
        private IList<Processo> processos;
        private IList<ErroProcesso> erros;

        [JsonProperty(PropertyName = "processos")]
        public IList<Processo> Processos {
            get { return processos; }
            set { processos = value; }
        }

        [JsonProperty(PropertyName = "erros")]
        public IList<ErroProcesso> Erros {
            get { return erros; }
            set { erros = value; }
        }
    }

    /// <summary>
    /// One error entry that pairs a process name with its message text, mapped from the JSON keys
    /// "nome" and "mensagem".
    /// </summary>
    public class ErroProcesso {
        private string nome;
        private string mensagem;

        [JsonProperty("nome")]
        public string Nome {
            get { return nome; }
            set { nome = value; }
        }

        [JsonProperty("mensagem")]
        public string Mensagem {
            get { return mensagem; }
            set { mensagem = value; }
        }
    }

    /// <summary>
    /// One process record. Several JSON keys carry prefixes that the C# names drop; for example
    /// "ilEmpresa" maps to Empresa and "isChaveNFe" maps to ChaveNFe. Renaming a property is
    /// harmless, but changing a PropertyName breaks deserialization. Numeric fields missing from
    /// the JSON stay 0, the default for long.
    /// </summary>
    public class Processo {
        private long id;
        private string nome;
        /// <summary>
        /// Kept as the raw string from the JSON; no date parsing happens in this class.
        /// </summary>
        private string dataHoraCriacao;
        private long arquivoId;
        private long empresa;
        private string tabelaCatalogo;
        private long sequencialCatalogo;
        private string chaveNFe;
        private long tipoNota;
        private long statusAsis;
        private long tipoArquivo;

        [JsonProperty(PropertyName = "id")]
        public long Id {
            get { return id; }
            set { id = value; }
        }

        [JsonProperty(PropertyName = "nome")]
        public string Nome {
            get { return nome; }
            set { nome = value; }
        }

        [JsonProperty(PropertyName = "dataHoraCriacao")]
        public string DataHoraCriacao {
            get { return dataHoraCriacao; }
            set { dataHoraCriacao = value; }
        }

        [JsonProperty(PropertyName = "arquivoId")]
        public long ArquivoId {
            get { return arquivoId; }
            set { arquivoId = value; }
        }

        [JsonProperty(PropertyName = "ilEmpresa")]
        public long Empresa {
            get { return empresa; }
            set { empresa = value; }
        }

        [JsonProperty(PropertyName = "isTabelaCatalogo")]
        public string TabelaCatalogo {
            get { return tabelaCatalogo; }
            set { tabelaCatalogo = value; }
        }

        [JsonProperty(PropertyName = "ilSequencialCatalogo")]
        public long SequencialCatalogo {
            get { return sequencialCatalogo; }
            set { sequencialCatalogo = value; }
        }

        [JsonProperty(PropertyName = "isChaveNFe")]
        public string ChaveNFe {
            get { return chaveNFe; }
            set { chaveNFe = value; }
        }

        [JsonProperty(PropertyName = "ilTipoNota")]
        public long TipoNota {
            get { return tipoNota; }
            set { tipoNota = value; }
        }

        [JsonProperty(PropertyName = "ilStatusAsis")]
        public long StatusAsis {
            get { return statusAsis; }
            set { statusAsis = value; }
        }

        [JsonProperty(PropertyName = "ilTipoArquivo")]
        public long TipoArquivo {
            get { return tipoArquivo; }
            set { tipoArquivo = value; }
        }
    }

    /// <summary>
    /// Holds the connection and log group given at construction and reuses them for every command.
    /// It never disposes either object, so the caller owns their lifetimes.
    /// </summary>
    public class ControleProcessos {
        private MultiConexaoSybase conexao;
        private LogGrupo registroAtendimento;

        public ControleProcessos(MultiConexaoSybase conexao, LogGrupo registroAtendimento) {
            this.conexao = conexao;
            this.registroAtendimento = registroAtendimento;
        }

        /// <summary>
        /// Inserts one notice row for the process, then writes a log line. The description is built
        /// as fragment + processoId + fragment + nomeProcesso + fragment, so processoId 42 and the
        /// name "Importar" give a text containing "42" followed later by "Importar".
        /// </summary>
        public void InserirAviso(int codigoEmpresa, int processoId, string nomeProcesso) {
            try {
                StringBuilder comando = new StringBuilder();
                comando.Append(a.gv.꽫꾅());
                comando.Append(a.gv.꽫꼲());
                comando.Append(a.gv.꽫꽿());
                comando.Append(a.gv.꽫꾉());
                comando.Append(a.gv.꽫꽄());

                ODBCManager manager = new ODBCManager() {
                    CommandModel = comando.ToString(),
                    TableName = a.gv.꽫꼵()
                };

                string descricao = a.gv.꽫꾐() + processoId.ToString() + a.gv.꽫꽪() + nomeProcesso + a.gv.꽫꼰();
                manager.AddArgumentsValue(a.gv.꽫꾃(), descricao);
                // These fixed literals are bound unchanged on every call. InserirAvisoErro binds
                // the same set except for 꽫꽍, which is 2 there instead of 1.
                manager.AddArgumentsValue(a.gv.꽫꽩(), 191);
                manager.AddArgumentsValue(a.gv.꽫꼠(), 1);
                manager.AddArgumentsValue(a.gv.꽫꽍(), 1);
                manager.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                manager.AddArgumentsValue(a.gv.꽫꼴(), 1);
                manager.AddArgumentsValue(a.gv.꽫꽗(), 2);
                manager.AddArgumentsValue(a.gv.꽫꽮(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽣(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽃(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽦(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽎(), 1);
                manager.AddArgumentsValue(a.gv.꽫꽼(), 0);

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);
                string mensagem = a.gv.꽫꽵() + codigoEmpresa.ToString() + a.gv.꽫꼹() + processoId.ToString();
                this.registroAtendimento.GravarLog(mensagem, 1L, 0L, SolutionCodes.None);
            } catch {}
        }

        /// <summary>
        /// Performs the same insert as InserirAviso, guarded by a prior query so that a repeat call
        /// for the same company, process and name adds no second notice.
        /// </summary>
        public void InserirAvisoErro(int codigoEmpresa, int processoId, string nomeProcesso, string mensagemErro) {
            try {
                StringBuilder consulta = new StringBuilder();
                consulta.Append(a.gv.꽫꼺());
                consulta.Append(a.gv.꽫꼥());
                consulta.Append(a.gv.꽫꼦());
                consulta.Append(a.gv.꽫꽆());
                consulta.Append(a.gv.꽫꽏());
                consulta.Append(a.gv.꽫꾑());
                consulta.Append(a.gv.꽫꼱());

                ODBCManager managerConsulta = new ODBCManager() {
                    CommandModel = consulta.ToString(),
                    TableName = a.gv.꽫꼵()
                };

                managerConsulta.AddArgumentsValue(a.gv.꽫꽩(), 191);
                managerConsulta.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                managerConsulta.AddArgumentsValue(a.gv.꽫꾊(), processoId.ToString());
                managerConsulta.AddArgumentsValue(a.gv.꽫꽟(), nomeProcesso);

                DataTable resultado = this.conexao.GetDataTable(managerConsulta, false);

                // Returns early when the first row's 꽫꽌 column converts to a positive number; zero
                // rows or a value of 0 fall through to the insert. A DBNull in that column makes
                // Convert.ToInt32 throw, and the catch absorbs it, so nothing is inserted.
                if (resultado.Rows.Count > 0 && Convert.ToInt32(resultado.Rows[0][a.gv.꽫꽌()]) > 0) {
                    return;
                }

                StringBuilder comando = new StringBuilder();
                comando.Append(a.gv.꽫꾅());
                comando.Append(a.gv.꽫꼲());
                comando.Append(a.gv.꽫꽿());
                comando.Append(a.gv.꽫꾉());
                comando.Append(a.gv.꽫꽄());

                ODBCManager manager = new ODBCManager() {
                    CommandModel = comando.ToString(),
                    TableName = a.gv.꽫꼵()
                };

                string descricao = a.gv.꽫꾐() + processoId.ToString() + a.gv.꽫꽪() + nomeProcesso + a.gv.꽫꼰();
                manager.AddArgumentsValue(a.gv.꽫꾃(), descricao);
                manager.AddArgumentsValue(a.gv.꽫꽩(), 191);
                manager.AddArgumentsValue(a.gv.꽫꼠(), 1);
                // This value of 2, against 1 in InserirAviso, is the only bound value that differs
                // between the two notice inserts.
                manager.AddArgumentsValue(a.gv.꽫꽍(), 2);
                manager.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                manager.AddArgumentsValue(a.gv.꽫꼴(), 1);
                manager.AddArgumentsValue(a.gv.꽫꽗(), 2);
                manager.AddArgumentsValue(a.gv.꽫꽮(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽣(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽃(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽦(), 0);
                manager.AddArgumentsValue(a.gv.꽫꽎(), 1);
                manager.AddArgumentsValue(a.gv.꽫꽼(), 0);

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);

                // The log text appends mensagemErro after the process id. It uses the 꽫꼫 prefix,
                // the same one RegistrarErro uses to build its stored message.
                string mensagem = a.gv.꽫꼫() + codigoEmpresa.ToString() + a.gv.꽫꼹() + processoId.ToString() + a.gv.꽫꽤() + mensagemErro;
                this.registroAtendimento.GravarLog(mensagem, 1L, 0L, SolutionCodes.None);
            } catch {}
        }

        /// <summary>
        /// Issues two commands in sequence. The first runs against table 꽫꼵 with 191, the company
        /// and the process id; the second runs against 꽫꼘 and also binds 56. If the first command
        /// throws, the second never runs.
        /// </summary>
        public void RemoverAviso(int codigoEmpresa, int processoId, string nomeProcesso) {
            try {
                StringBuilder comando = new StringBuilder();
                comando.Append(a.gv.꽫꾂());
                comando.Append(a.gv.꽫꼦());
                comando.Append(a.gv.꽫꽆());
                comando.Append(a.gv.꽫꽏());
                comando.Append(a.gv.꽫꽖());

                ODBCManager manager = new ODBCManager() {
                    CommandModel = comando.ToString(),
                    TableName = a.gv.꽫꼵()
                };

                manager.AddArgumentsValue(a.gv.꽫꽩(), 191);
                manager.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                manager.AddArgumentsValue(a.gv.꽫꾊(), processoId.ToString());

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);

                StringBuilder comandoAtualizacao = new StringBuilder();
                comandoAtualizacao.Append(a.gv.꽫꾔());
                comandoAtualizacao.Append(a.gv.꽫꽢());
                comandoAtualizacao.Append(a.gv.꽫꾋());
                comandoAtualizacao.Append(a.gv.꽫꽐());
                comandoAtualizacao.Append(a.gv.꽫꼾());
                comandoAtualizacao.Append(a.gv.꽫꼩());

                ODBCManager managerAtualizacao = new ODBCManager() {
                    CommandModel = comandoAtualizacao.ToString(),
                    TableName = a.gv.꽫꼘()
                };

                managerAtualizacao.AddArgumentsValue(a.gv.꽫꼣(), 56);
                managerAtualizacao.AddArgumentsValue(a.gv.꽫꽩(), 191);
                // The company code is bound as text here, while the first command binds it as an
                // int.
                managerAtualizacao.AddArgumentsValue(a.gv.꽷(), codigoEmpresa.ToString());
                managerAtualizacao.AddArgumentsValue(a.gv.꽫꾊(), processoId.ToString());

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(managerAtualizacao, false);
            } catch {}
        }

        /// <summary>
        /// Stores one error row for a process in table 꽫꽻. Order matters: ExcluirErro runs first so
        /// its delete precedes the insert, and ObterCodigoRegistro must return before the insert
        /// because its result is bound as 꽫꽥.
        /// </summary>
        public void RegistrarErro(int codigoEmpresa, int processoId, string nomeProcesso, string mensagemErro) {
            try {
                // ExcluirErro catches its own exceptions, so a failed delete does not stop the
                // insert that follows.
                this.ExcluirErro(codigoEmpresa, processoId, nomeProcesso);

                // A result of 0 means both the lookup and the creation failed, and the insert
                // still goes ahead with 0.
                int codigoRegistro = this.ObterCodigoRegistro(codigoEmpresa);

                StringBuilder comando = new StringBuilder();
                comando.Append(a.gv.꽫꼮());
                comando.Append(a.gv.꽫꾗());
                comando.Append(a.gv.꽫꽯());

                ODBCManager manager = new ODBCManager() {
                    CommandModel = comando.ToString(),
                    TableName = a.gv.꽫꽻()
                };

                string mensagem = a.gv.꽫꼫() + codigoEmpresa.ToString() + a.gv.꽫꼹() + processoId.ToString() + a.gv.꽫꽤() + mensagemErro;
                manager.AddArgumentsValue(a.gv.꽫꼣(), 56);
                manager.AddArgumentsValue(a.gv.꽫꽩(), 191);
                manager.AddArgumentsValue(a.gv.꽫꽥(), codigoRegistro);
                manager.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                // Caps the stored text at 500 characters. A 620-character message keeps characters
                // 0 through 499; a message of 500 characters or fewer is stored whole.
                manager.AddArgumentsValue(a.gv.꽫꽸(), mensagem.Length > 500 ? mensagem.Substring(0, 500) : mensagem);
                manager.AddArgumentsValue(a.gv.꽫꼚(), VerificacaoVersao.VersaoAplicativo());
                // The key is built as fragment + processoId + fragment + nomeProcesso. ExcluirErro
                // builds its key from the same leading fragment and processoId but ends it with 꽫꽡
                // instead of the name.
                manager.AddArgumentsValue(a.gv.꽫꽹(), a.gv.꽫꽜() + processoId.ToString() + a.gv.꽫꽾() + nomeProcesso);

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);
            } catch {}
        }

        /// <summary>
        /// Deletes error rows for the company whose 꽫꽹 argument matches the key built below. It
        /// binds the same 56 that RegistrarErro uses.
        /// </summary>
        public void ExcluirErro(int codigoEmpresa, int processoId, string nomeProcesso) {
            try {
                StringBuilder comando = new StringBuilder();
                comando.Append(a.gv.꽫꾍());
                comando.Append(a.gv.꽫꼳());
                comando.Append(a.gv.꽫꼙());

                ODBCManager manager = new ODBCManager() {
                    CommandModel = comando.ToString(),
                    TableName = a.gv.꽫꽻()
                };

                manager.AddArgumentsValue(a.gv.꽫꼣(), 56);
                manager.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                manager.AddArgumentsValue(a.gv.꽫꽹(), a.gv.꽫꽜() + processoId.ToString() + a.gv.꽫꽡());

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);
            } catch {}
        }

        /// <summary>
        /// Returns the existing code from column 꾔 of the first row. When there are no rows or the
        /// value is DBNull, it delegates to CriarCodigoRegistro. An exception during the lookup
        /// returns 0 without logging and without trying to create a code.
        /// </summary>
        public int ObterCodigoRegistro(int codigoEmpresa) {
            try {
                ODBCManager manager = new ODBCManager() {
                    CommandModel = a.gv.꽫꽽(),
                    TableName = a.gv.꽫꼵()
                };

                manager.AddArgumentsValue(a.gv.꽫꽩(), 191);
                manager.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);

                using (DataTable resultado = this.conexao.GetDataTable(manager, false)) {
                    if (resultado.Rows.Count > 0 && resultado.Rows[0][a.gv.꾔()] != DBNull.Value) {
                        return Convert.ToInt32(resultado.Rows[0][a.gv.꾔()]);
                    }
                }

                return this.CriarCodigoRegistro(codigoEmpresa);
            } catch {
                return 0;
            }
        }

        /// <summary>
        /// Inserts a new code row for the company, then re-reads it with a separate query (꽫꽲, not
        /// the 꽫꽽 query used by ObterCodigoRegistro) and returns the 꾔 column. It returns 0 and
        /// writes a detail log both when the re-read finds nothing and when any step throws, so
        /// callers cannot tell those two cases apart from the result.
        /// </summary>
        private int CriarCodigoRegistro(int codigoEmpresa) {
            try {
                StringBuilder comando = new StringBuilder();
                comando.Append(a.gv.꽫꾅());
                comando.Append(a.gv.꽫꽘());
                comando.Append(a.gv.꽫꼝());

                ODBCManager manager = new ODBCManager() {
                    CommandModel = comando.ToString(),
                    TableName = a.gv.꽫꼵()
                };

                string descricao = a.gv.꽫꽶() + codigoEmpresa.ToString() + a.gv.꽫꽊();
                manager.AddArgumentsValue(a.gv.꽫꽩(), 191);
                manager.AddArgumentsValue(a.gv.꽫꼠(), 1);
                // 꽫꽍 is 3 here; the notice inserts use 1 or 2.
                manager.AddArgumentsValue(a.gv.꽫꽍(), 3);
                manager.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);
                manager.AddArgumentsValue(a.gv.꽫꼴(), 1);
                manager.AddArgumentsValue(a.gv.꽫꾃(), descricao);

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);

                ODBCManager managerConsulta = new ODBCManager() {
                    CommandModel = a.gv.꽫꽲(),
                    TableName = a.gv.꽫꼵()
                };

                managerConsulta.AddArgumentsValue(a.gv.꽫꽩(), 191);
                managerConsulta.AddArgumentsValue(a.gv.꽷(), codigoEmpresa);

                using (DataTable resultado = this.conexao.GetDataTable(managerConsulta, false)) {
                    if (resultado.Rows.Count > 0 && resultado.Rows[0][a.gv.꾔()] != DBNull.Value) {
                        int codigo = Convert.ToInt32(resultado.Rows[0][a.gv.꾔()]);
                        // Success is logged with FieldFormatting.Log, while both failure paths
                        // below use LogDetail.
                        FieldFormatting.Log(a.gv.꽫꾇() + codigoEmpresa.ToString() + a.gv.꽫꽴() + codigo.ToString(), a.gv.꽫꾕());
                        return codigo;
                    }
                }

                FieldFormatting.LogDetail(a.gv.꽫꽬() + codigoEmpresa.ToString(), a.gv.꽫꾕());
                return 0;
            } catch (Exception ex) {
                FieldFormatting.LogDetail(a.gv.꽫꽕() + codigoEmpresa.ToString() + a.gv.꽫꼶() + ex.Message, a.gv.꽫꾕());
                return 0;
            }
        }

        /// <summary>
        /// Executes one command on table 꽫꾒, binding only arquivoId and the value 1. The
        /// codigoEmpresa, processoId and nomeProcesso parameters appear only in the log lines. A
        /// failure is logged together with the exception message rather than discarded.
        /// </summary>
        public void MarcarArquivoProcessado(int arquivoId, int codigoEmpresa, int processoId, string nomeProcesso) {
            try {
                ODBCManager manager = new ODBCManager() {
                    CommandModel = a.gv.꽫꼟(),
                    TableName = a.gv.꽫꾒()
                };

                manager.AddArgumentsValue(a.gv.꽫꽞(), arquivoId);
                manager.AddArgumentsValue(a.gv.꽫꼧(), 1);

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);

                FieldFormatting.Log(a.gv.꽫꽝() + arquivoId.ToString() + a.gv.꽫꼜() + codigoEmpresa.ToString() + a.gv.꽫꼹() + processoId.ToString() + a.gv.꽫꽠() + nomeProcesso, a.gv.꽫꾕());
            } catch (Exception ex) {
                FieldFormatting.LogDetail(a.gv.꽫꼽() + arquivoId.ToString() + a.gv.꽫꼜() + codigoEmpresa.ToString() + a.gv.꽫꼹() + processoId.ToString() + a.gv.꽫꼶() + ex.Message, a.gv.꽫꾕());
            }
        }

        /// <summary>
        /// Runs a single command on table 꽫꼯 keyed by arquivoId alone. Errors are logged with
        /// LogDetail and not rethrown.
        /// </summary>
        public void ExcluirArquivo(int arquivoId) {
            try {
                ODBCManager manager = new ODBCManager() {
                    CommandModel = a.gv.꽫꼡(),
                    TableName = a.gv.꽫꼯()
                };

                manager.AddArgumentsValue(a.gv.꽫꽞(), arquivoId);

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);
            } catch (Exception ex) {
                FieldFormatting.LogDetail(a.gv.꽫꼿() + arquivoId.ToString() + a.gv.꽫꼶() + ex.Message, a.gv.꽫꾕());
            }
        }

        /// <summary>
        /// Writes a key for a process only when identificador parses as a Guid. Otherwise it logs
        /// and returns without touching the database.
        /// </summary>
        public void GravarChaveNota(int codigoEmpresa, int processoId, string identificador, string chave) {
            try {
                Guid guid;

                // Guid.TryParse accepts the usual formats, such as 32 hex digits with or without
                // hyphens or braces. An input like "abc" fails and takes the early return.
                if (!Guid.TryParse(identificador, out guid)) {
                    FieldFormatting.LogDetail(a.gv.꽫꽔() + identificador + a.gv.꽫꽉() + codigoEmpresa.ToString() + a.gv.꽫꼹() + processoId.ToString(), a.gv.꽫꾕());
                    return;
                }

                ODBCManager manager = new ODBCManager() {
                    CommandModel = a.gv.꽫꼷(),
                    TableName = a.gv.꽫꼼()
                };

                manager.AddArgumentsValue(a.gv.꽫꽚(), codigoEmpresa);
                manager.AddArgumentsValue(a.gv.꽫꼪(), processoId);
                // The parsed Guid is bound rather than the original string, so different spellings
                // of the same Guid produce one bound value.
                manager.AddArgumentsValue(a.gv.꽫꽓(), guid);
                // chave is upper-cased before binding. A null chave throws here and the catch
                // swallows it, so nothing is written or logged. The success log below shows chave
                // as it was passed in, not upper-cased.
                manager.AddArgumentsValue(a.gv.꽫꽨(), chave.ToUpper());

                ((ConexaoDBODBC)this.conexao).ExecuteCommand(manager, false);

                FieldFormatting.Log(a.gv.꽫꽅() + identificador + a.gv.꽫꽉() + codigoEmpresa.ToString() + a.gv.꽫꼹() + processoId.ToString() + a.gv.꽫꽠() + chave, a.gv.꽫꾕());
            } catch {}
        }
    }
}
