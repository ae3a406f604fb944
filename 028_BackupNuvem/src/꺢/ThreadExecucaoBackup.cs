/*
 * Runs one scheduled backup on its own run-once thread. It backs the database up into a temporary
 * folder and, for validated backups, first checks a separate copy. It then encrypts the files into
 * one archive with a random password, stores the archive's size and hash, and can keep a local
 * copy. Every stage change goes through AlterarSituacao, which re-reads the stored record, so a
 * cancellation recorded elsewhere becomes an exception at the next stage. OnError turns the stage
 * that was running into its failure code, or, after a cancellation, deletes working and result
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;
using ConexoesDBODBC.ConexoesDBBase;
using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using ServicoBackupNuvem;
using static ConexoesDBODBC.Util.ODBCManager;

namespace 꺢
{
    public class ThreadExecucaoBackup : ThreadBaseConexao {

        #region ATRIBUTES

        /// <summary>
        /// Configuration flags are compared against this value; any other value counts as off.
        /// </summary>
        private const int OPCAO_ATIVA = 1;

        private BackupNuvem.Banco.DadosConfiguracoes configuracoes;

        public BackupNuvem.Banco.DadosConfiguracoes Configuracoes {
            get { return configuracoes; }
            set { configuracoes = value; }
        }

        // - - - - - - -

        private BackupNuvem.Banco.DadosConfiguracaoNotificacoes configuracaoNotificacoes;

        public BackupNuvem.Banco.DadosConfiguracaoNotificacoes ConfiguracaoNotificacoes {
            get { return configuracaoNotificacoes; }
            set { configuracaoNotificacoes = value; }
        }

        // - - - - - - -

        private BackupNuvem.Banco.DadosBackup backup;

        private BackupNuvem.Banco.DadosBackup Backup {
            get { return backup; }
            set { backup = value; }
        }

        /// <summary>
        /// Set at the start of Execute; every path helper below builds on it, so none of them may
        /// run before that.
        /// </summary>
        private string caminhoTemporario;
        /// <summary>
        /// Names are fetched from the database on first use and then reused, including during
        /// cleanup.
        /// </summary>
        private string nomeArquivoValidacao;
        private string nomeArquivoBackup;

        private ControleBanco dados;

        /// <summary>
        /// Once true it stays true: AlterarSituacao stops querying and throws on every later call.
        /// </summary>
        bool cancelado = false;

        #endregion

        #region METHODS

        /// <summary>
        /// The thread name ends with the backup's sequence number, so for sequence 42 it ends in
        /// "42".
        /// </summary>
        public ThreadExecucaoBackup(BackupNuvem.Banco.DadosBackup escopo) : base(a.m.껓껖() + escopo.sequencial.ToString(), TIPO_THREAD.ESTAVEL) {

            Backup = escopo;

        }

        /// <summary>
        /// Builds the database helper on iConexao; every method below that uses dados depends on
        /// this having run.
        /// </summary>
        public override void depoisConexao() {

            dados = new ControleBanco(iConexao);

        }

        /// <summary>
        /// Copies the connection credentials from DadosAplicacao into the base and asks for a
        /// single run.
        /// </summary>
        public override void OnStart() {

            isConexao = DadosAplicacao.isConexao;
            isUsuario = DadosAplicacao.USUARIO_BANCO;
            isSenha = DadosAplicacao.SENHA_BANCO;

            SetRunOnce(true);

        }

        /// <summary>
        /// A ComValidacao backup first makes a copy for validation, and the final backup runs only
        /// if that copy validates; a Simples backup goes straight to the final pass. For example, a
        /// successful type 2 run records situations 1, 2, 3 and 4 and ends at 5.
        /// </summary>
        public override void Execute() {

            bool validado = false;

            RegistrarLog(a.m.껓껟(), (int)TipoLog.Informacao);

            // The configured folder is used only when definirCaminhoTemporario equals 1; otherwise
            // the path is built under the system temp directory.
            if (Configuracoes.definirCaminhoTemporario == OPCAO_ATIVA) {
                caminhoTemporario = Configuracoes.caminhoTemporario;
            } else {
                caminhoTemporario = Path.GetTempPath() + a.m.꺼꺲();
            }

            RegistrarLog(a.m.껓껺() + caminhoTemporario, (int)TipoLog.Informacao);

            if (Backup.tipo == (int)TipoBackup.ComValidacao) {

                if (ExecutarBackup(true)) {

                    if (ValidarBackup())
                        validado = true;
                    else
                        AlterarSituacao((int)SituacaoBackup.FalhaValidacao);

                } else
                    AlterarSituacao((int)SituacaoBackup.FalhaBackupValidacao);

            }

            // A backup whose type is neither 1 nor 2 passes both checks and does nothing further.
            if (validado || Backup.tipo == (int)TipoBackup.Simples) {

                if (ExecutarBackup(false)) {

                    if (CompactarArquivos())
                        AlterarSituacao((int)SituacaoBackup.Concluido);
                    else
                        AlterarSituacao((int)SituacaoBackup.FalhaCompactacao);

                } else
                    AlterarSituacao((int)SituacaoBackup.FalhaBackup);

            }

        }

        /// <summary>
        /// Backup.situacao holds the last stage AlterarSituacao recorded, so the failure code
        /// matches the stage that threw; for example, an exception during Compactando (4) becomes
        /// FalhaCompactacao (-4).
        /// </summary>
        public override void OnError(Exception e) {

            bool registrarErro = true;

            switch (Backup.situacao) {

                // A cancellation is logged as information rather than as an error, and cleanup
                // failures go to the database log instead of being rethrown.
                case (int)SituacaoBackup.Cancelado:

                    RegistrarLog(a.m.껓껕(), (int)TipoLog.Informacao);
                    registrarErro = false;

                    try {

                        ExcluirArquivosTemporarios();

                        // File.Exists returns false for a null or empty path, so an unset result
                        // path is skipped without error.
                        if (File.Exists(Backup.caminhoArquivoResultado)) {
                            File.SetAttributes(Backup.caminhoArquivoResultado, FileAttributes.Normal);
                            File.Delete(Backup.caminhoArquivoResultado);
                        }

                    } catch (Exception ex) {

                        ControleLog.inserirLogBanco(iConexao, a.m.껓꼇(), ex);
                    }

                    break;

                case (int)SituacaoBackup.ExecutandoBackupValidacao:

                    AlterarSituacao((int)SituacaoBackup.FalhaBackupValidacao);

                    break;

                case (int)SituacaoBackup.ExecutandoBackup:

                    AlterarSituacao((int)SituacaoBackup.FalhaBackup);

                    break;

                case (int)SituacaoBackup.Validando:

                    AlterarSituacao((int)SituacaoBackup.FalhaValidacao);

                    break;

                case (int)SituacaoBackup.Compactando:

                    AlterarSituacao((int)SituacaoBackup.FalhaCompactacao);

                    break;

                // Pendente, Concluido and failure codes leave the record unchanged; only the error
                // is logged.
                default:
                    break;

            }

            if (registrarErro)
                RegistrarErro(a.m.껓꼁(), e);

        }

        /// <summary>
        /// Builds the path of the copy to validate from caminhoTemporario and the name from
        /// getNomeBanco.
        /// </summary>
        private string ArquivoValidacao() {

            if (String.IsNullOrEmpty(nomeArquivoValidacao))
                nomeArquivoValidacao = dados.getNomeBanco();

            return caminhoTemporario + a.m.꼍() + nomeArquivoValidacao;
        
        }

        /// <summary>
        /// Builds the path of the final backup file from caminhoTemporario and the name from
        /// getNomeLog.
        /// </summary>
        private string ArquivoBackup() {

            if (String.IsNullOrEmpty(nomeArquivoBackup)) { 
                nomeArquivoBackup = dados.getNomeLog();
            }

            return caminhoTemporario + a.m.꼍() + nomeArquivoBackup;
        
        }

        /// <summary>
        /// The property prefix picks InteracaoUtilSyb16 or UtilSybase17, and both get matching
        /// options. The validation pass takes the database file and log with
        /// ibContinuarLog/SetRenameLocalLog. A validated final pass takes both with
        /// ibApagarLog/SetTruncateLog. A simple backup takes only the log with
        /// ibContinuarLog/SetRenameLocalLog.
        /// </summary>
        private bool ExecutarBackup(bool paraValidacao) {

            bool sucesso = false;

            if (paraValidacao) {

                RegistrarLog(a.m.껓꼀(), (int)TipoLog.Informacao);
                // The situation changes before the utility starts, so a pending cancellation stops
                // the run before any file is written.
                AlterarSituacao((int)SituacaoBackup.ExecutandoBackupValidacao);

            } else {

                RegistrarLog(a.m.껓꼎(), (int)TipoLog.Informacao);
                AlterarSituacao((int)SituacaoBackup.ExecutandoBackup);

            }

            if (dados.ObterPrefixoPropriedade(iConexao).Equals(a.m.껓꺚())) {

                InteracaoUtilSyb16.ConfiguracoesBackup parametros = new InteracaoUtilSyb16.ConfiguracoesBackup();
                parametros.isConexao = DadosAplicacao.isConexao;
                parametros.isUsuario = DadosAplicacao.USUARIO_BANCO;
                parametros.isSenha = DadosAplicacao.SENHA_BANCO;
                parametros.ibArquivoLog = true;

                if (paraValidacao) {
                    parametros.ibArquivoBanco = true;
                    parametros.ibContinuarLog = true;
                } else if (Backup.tipo == (int)TipoBackup.ComValidacao) {
                    parametros.ibArquivoBanco = true;
                    parametros.ibApagarLog = true;
                } else {
                    parametros.ibContinuarLog = true;
                }

                parametros.isDiretorioBackup = caminhoTemporario;

                // Utility messages go to RegistrarDepuracao, which logs them only while
                // ControleLog.ibGerarLogTxt is set.
                sucesso = InteracaoUtilSyb16.executarBackup(parametros, new InteracaoUtilSyb16.FuncaoCallback(RegistrarDepuracao));

            } else {

                UtilSybase17.BackupOptions parametros = new UtilSybase17.BackupOptions();
                parametros.SetServer(DadosAplicacao.isConexao);
                parametros.SetUser(DadosAplicacao.USUARIO_BANCO);
                parametros.SetPassword(DadosAplicacao.SENHA_BANCO);
                parametros.SetLogFile(true);

                if (paraValidacao) {
                    parametros.SetDatabaseFile(true);
                    parametros.SetRenameLocalLog(true);
                } else if (Backup.tipo == (int)TipoBackup.ComValidacao) {
                    parametros.SetDatabaseFile(true);
                    parametros.SetTruncateLog(true);
                } else {
                    parametros.SetRenameLocalLog(true);
                }

                parametros.SetDirectory(caminhoTemporario);

                sucesso = UtilSybase17.RunBackup(parametros, new UtilSybase17.Callback(RegistrarDepuracao));

            }

            if (paraValidacao) {

                RegistrarLog(a.m.껓껽(), (int)TipoLog.Informacao);

            } else {

                RegistrarLog(a.m.껓꼓(), (int)TipoLog.Informacao);

            }

            return sucesso;
        }

        /// <summary>
        /// Checks the copy at ArquivoValidacao(), capping memory only when limitarMemoriaValidacao
        /// is 1. Both branches set Validando before the utility runs, so a cancellation is caught
        /// first.
        /// </summary>
        private bool ValidarBackup() {

            bool validado = false;

            if (dados.ObterPrefixoPropriedade(iConexao).Equals(a.m.껓꺚())) {

                RegistrarLog(a.m.껓꺗(), (int)TipoLog.Informacao);
                AlterarSituacao((int)SituacaoBackup.Validando);

                InteracaoUtilSyb16.ConfiguracoesValida parametros = new InteracaoUtilSyb16.ConfiguracoesValida();
                parametros.isUsuario = DadosAplicacao.USUARIO_BANCO;
                parametros.isSenha = DadosAplicacao.SENHA_BANCO;
                parametros.ibLimitarMemoria = Configuracoes.limitarMemoriaValidacao == OPCAO_ATIVA;
                parametros.iiQuantidadeMemoria = Configuracoes.memoriaMaximaValidacao;
                parametros.isArquivoBanco = ArquivoValidacao();
                parametros.iiValidateComplete = 1;

                validado = InteracaoUtilSyb16.executarValida(parametros, new InteracaoUtilSyb16.FuncaoCallback(RegistrarDepuracao));

            } else {

                RegistrarLog(a.m.껓꺗(), (int)TipoLog.Informacao);
                AlterarSituacao((int)SituacaoBackup.Validando);

                UtilSybase17.ValidationOptions parametros = new UtilSybase17.ValidationOptions();
                parametros.SetUser(DadosAplicacao.USUARIO_BANCO);
                parametros.SetPassword(DadosAplicacao.SENHA_BANCO);
                parametros.SetLimitMemory(Configuracoes.limitarMemoriaValidacao == OPCAO_ATIVA);
                parametros.SetMemorySize(Configuracoes.memoriaMaximaValidacao);
                parametros.SetDatabaseFile(ArquivoValidacao());
                parametros.SetMode(1);

                validado = UtilSybase17.RunValidation(parametros, new UtilSybase17.Callback(RegistrarDepuracao));
            }

            RegistrarLog(a.m.껓껫(), (int)TipoLog.Informacao);

            return validado;
        }

        /// <summary>
        /// Collects the backup file, plus the database copy for validated backups, into one
        /// encrypted archive. The archive name is built from the client code, the scheduled
        /// date-time and a type-specific suffix. After encryption the size and hash are stored on
        /// Backup, the working files are deleted, and an optional local copy replaces any file with
        /// the same name.
        /// </summary>
        private bool CompactarArquivos() {

            bool sucesso = true;

            string nomeArquivo, caminhoArquivo, sufixo;

            List<string> arquivos = new List<string>();

            RegistrarLog(a.m.껓껬(), (int)TipoLog.Informacao);
            AlterarSituacao((int)SituacaoBackup.Compactando);

            caminhoArquivo = a.m.껫();
            nomeArquivo = a.m.껫();

            arquivos.Add(ArquivoBackup());

            sufixo = a.m.껙껴();

            // For type 2 the suffix changes and the validated copy joins the archive, so type 2
            // archives hold two files and type 1 archives hold one.
            if (sucesso && Backup.tipo == (int)TipoBackup.ComValidacao) {

                sufixo = a.m.껃();

                arquivos.Add(ArquivoValidacao());

            }

            if (sucesso) {

                nomeArquivo = DadosAplicacao.iiCodigoCliente.ToString() + a.m.껬() + Backup.dataHoraAgendada.ToString(a.m.껓껃()) + sufixo + a.m.꺗();
                caminhoArquivo = caminhoTemporario + a.m.꼍() + nomeArquivo;

                // The path is stored first because GerarHashArquivo reads it from Backup, and
                // OnError deletes it after a cancellation.
                Backup.caminhoArquivoResultado = caminhoArquivo;
                sucesso = GerarSenhaArquivo();

            }

            sucesso = ezEncrypt.Criptografar(arquivos, caminhoArquivo, Backup.senhaArquivoCompactado);

            if (sucesso) {

                Backup.tamanhoArquivo = new FileInfo(caminhoArquivo).Length;

                RegistrarLog(a.m.껓꺫(), (int)TipoLog.Informacao);

                sucesso = GerarHashArquivo();

            }

            if (sucesso) {

                // Cleanup and local-copy failures are only logged and do not change the result, so
                // the backup still ends as Concluido.
                try {

                    ExcluirArquivosTemporarios();

                    if (Configuracoes.salvarCopiaLocal == OPCAO_ATIVA) {

                        // The read-only flag is cleared first because File.Delete throws on a
                        // read-only file.
                        if (File.Exists(Configuracoes.caminhoCopiaLocal + a.m.꼍() + nomeArquivo)) {
                            
                            File.SetAttributes(Configuracoes.caminhoCopiaLocal + a.m.꼍() + nomeArquivo, FileAttributes.Normal);
                            File.Delete(Configuracoes.caminhoCopiaLocal + a.m.꼍() + nomeArquivo);

                        }

                        if (!Directory.Exists(Configuracoes.caminhoCopiaLocal)) {
                            Directory.CreateDirectory(Configuracoes.caminhoCopiaLocal);
                        }

                        File.Copy(caminhoArquivo, Configuracoes.caminhoCopiaLocal + a.m.꼍() + nomeArquivo);
                    
                    }

                } catch (Exception e) {

                    string mensagem = a.m.껓꼉();
                    string detalhes = a.m.껫();

                    ControleLog.detalharMensagemFormal(e, ref mensagem, ref detalhes);

                    RegistrarLog(detalhes, (int)TipoLog.Informacao);

                }
            
            }

            return sucesso;
        }

        /// <summary>
        /// Each row carries the backup's sequence and its current situation, so a row written
        /// inside AlterarSituacao records the situation before the change.
        /// </summary>
        void RegistrarLog(string mensagem, int tipo = (int)TipoLog.Informacao) {

            BackupNuvem.Banco.DadosLog log = new BackupNuvem.Banco.DadosLog();
            log.sequencialBackup = Backup.sequencial;
            log.situacaoBackup = Backup.situacao;
            log.mensagem = mensagem.Trim();
            log.tipo = tipo;

            inserirLogThread(log);

        }

        /// <summary>
        /// detalharMensagemFormal fills the details from the exception and the title; only the
        /// details are stored, at error level.
        /// </summary>
        void RegistrarErro(string mensagem, Exception e) {

            string titulo = mensagem;
            string detalhes = a.m.껫();

            BackupNuvem.Banco.DadosLog log = new BackupNuvem.Banco.DadosLog();
            log.sequencialBackup = Backup.sequencial;
            log.situacaoBackup = Backup.situacao;

            ControleLog.detalharMensagemFormal(e, ref titulo, ref detalhes);

            log.mensagem = detalhes;
            log.tipo = (int)TipoLog.Erro;
            inserirLogThread(log);

        }

        /// <summary>
        /// Overload matching the utility callbacks; it adds the numeric code to the message.
        /// </summary>
        void RegistrarDepuracao(string mensagem, short codigo) {

            if (ControleLog.ibGerarLogTxt)
                RegistrarLog(a.m.껓꼈() + mensagem + a.m.껓껆() + codigo.ToString() + a.m.껓꺸(), (int)TipoLog.Depuracao);

        }

        void RegistrarDepuracao(string mensagem) {

            if (ControleLog.ibGerarLogTxt)
                RegistrarLog(mensagem, (int)TipoLog.Depuracao);

        }

        /// <summary>
        /// Reads the stored record with a fresh ControleBanco before each change. When that record
        /// shows Cancelado, it sets the local situation to Cancelado and throws, so no later stage
        /// runs; OnError has a branch for that state. Otherwise it logs the new code and saves the
        /// record.
        /// </summary>
        void AlterarSituacao(int situacao) {

            if (!cancelado) {

                BackupNuvem.Banco.DadosBackup atual = new ControleBanco(iConexao).getDadosBackup(Backup.sequencial);
                cancelado = (atual.situacao == (int)SituacaoBackup.Cancelado);

            }

            if (cancelado) {

                Backup.situacao = (int)SituacaoBackup.Cancelado;
                throw new Exception();
            }
            
            RegistrarLog(a.m.껓껹() + situacao.ToString(), (int)TipoLog.Informacao);

            // The whole Backup object is saved, so the size, hash and password set during
            // compression are persisted with the following Concluido change.
            Backup.situacao = situacao;
            dados.salvarDadosBackup(Backup);

        }

        /// <summary>
        /// Succeeds only when calcularHashArquivoS3 returns a non-empty string, which is then
        /// stored on Backup.
        /// </summary>
        private bool GerarHashArquivo() {

            bool gerado = false;

            RegistrarLog(a.m.껓꺾(), (int)TipoLog.Informacao);

            string hash = Utils.calcularHashArquivoS3(Backup.caminhoArquivoResultado);

            if (!String.IsNullOrEmpty(hash)) {

                Backup.hashArquivoResultado = hash;
                gerado = true;

            }

            RegistrarLog(a.m.껓꺿(), (int)TipoLog.Informacao);

            return gerado;
        }

        /// <summary>
        /// Draws 16 bytes from the cryptographic generator, turns them into hex text with
        /// BitConverter.ToString, and lowercases the result; that string becomes the archive
        /// password.
        /// </summary>
        private bool GerarSenhaArquivo() {

            bool gerada = false;

            using (System.Security.Cryptography.RandomNumberGenerator gerador = System.Security.Cryptography.RandomNumberGenerator.Create()) {

                byte[] bytes = new byte[16];
                gerador.GetBytes(bytes);

                string hash = System.BitConverter.ToString(bytes).Replace(a.m.껙꼍(), a.m.껫()).ToLower();

                if (!String.IsNullOrEmpty(hash)) {

                    Backup.senhaArquivoCompactado = hash;
                    gerada = true;
                }

            }

            return gerada;
        
        }

        /// <summary>
        /// Deletes only the two working files, never the folder, clearing read-only flags first.
        /// The path helpers may query the database here if the names were not cached yet.
        /// </summary>
        private void ExcluirArquivosTemporarios() {

            if (Directory.Exists(caminhoTemporario)) {

                if (File.Exists(ArquivoValidacao())) {
                    File.SetAttributes(ArquivoValidacao(), FileAttributes.Normal);
                    File.Delete(ArquivoValidacao());
                }

                if (File.Exists(ArquivoBackup())) {
                    File.SetAttributes(ArquivoBackup(), FileAttributes.Normal);
                    File.Delete(ArquivoBackup());
                }

            }
        
        }

        #endregion

    }

}
