/*
 * Maps one backup record of the GEBACKUP_NUVEM_BACKUPS table to and from ADO.NET rows, and gives
 * display text for its codes. The static isDadosMontagem list pairs each column with a
 * MensagensRegistroDados value. That list is handed to three places: the SELECT builder behind
 * isSQL, the base constructor that reads a DataRow, and montaDataRow when a row is written back.
 * Integer and char constants encode the backup kind, send progress and errors, upload adaptation
 * and deadline; the converte methods turn the kind and progress codes into MensagensRetorno text.
 * Setting situacao also restamps dataHoraUltimaMudancaSituacao, so a state and its change time
 * move together.
 */
using BackupNuvem.BancoBase;
using BackupNuvem.Comum;
using System;
using System.Collections.Generic;
using System.Data;

namespace BackupNuvem.Banco
{
    /// <summary>
    /// Record of one backup run; an instance is built from a DataRow, from a known Guid, or new
    /// with a fresh Guid.
    /// </summary>
    public class DadosBackup : DadosRequisicao
    {
        /// <summary>
        /// Returned by the TIPO_DADO_ENVIO override, so 6 marks backup records among the
        /// DadosRequisicao kinds; the other classes here use 5, 4 and 2.
        /// </summary>
        public const int CODIGO_TIPO_DADO_ENVIO = 6;
        public const string nomeTabela = "GEBACKUP_NUVEM_BACKUPS";
        /// <summary>
        /// Cache for isSQL; it is private to this class, so each record class builds and keeps its
        /// own SELECT.
        /// </summary>
        private static string isSQLAux;

        /// <summary>
        /// Values for tipo; converteModoBackupAscII(int) maps 1 to the manual text and 2 to the
        /// scheduled text.
        /// </summary>
        public const int TIPO_BACKUP_MANUAL = 1;
        public const int TIPO_BACKUP_AGENDADA = 2;

        /// <summary>
        /// Read by the char overload of converteModoBackupAscII: 'M' gives the manual text and 'C'
        /// the scheduled text, so the char and int codes end in the same two messages.
        /// </summary>
        public const char BR_BACKUP_COMPLETO = 'M';
        public const char BR_BACKUP_COPIA = 'C';

        /// <summary>
        /// Progress codes for situacao, from 0 upward; converteSituacaoEnvio gives each of 0
        /// through 8 its own message.
        /// </summary>
        public const int SITUACAO_ENVIO_PENDENTE = 0;
        public const int SITUACAO_ENVIO_COMPRESSAO_FINALIZADA = 1;
        public const int SITUACAO_ENVIO_ENVIANDO = 2;
        public const int SITUACAO_ENVIO_FINALIZADA = 3;
        public const int SITUACAO_ENVIO_ETAPA_4 = 4;
        public const int SITUACAO_ENVIO_ETAPA_5 = 5;
        public const int SITUACAO_ENVIO_ETAPA_6 = 6;
        public const int SITUACAO_ENVIO_ETAPA_7 = 7;
        public const int SITUACAO_ENVIO_ETAPA_8 = 8;

        /// <summary>
        /// Error codes for situacao run from -1 to -9, and each has its own message in
        /// converteSituacaoEnvio.
        /// </summary>
        public const int SITUACAO_ENVIO_ERRO_COMPRESSAO = -1;
        public const int SITUACAO_ENVIO_ERRO_COMPACTAR_BIN = -2;
        public const int SITUACAO_ENVIO_ERRO_IR_BUSCAR_ARQUIVO = -3;
        public const int SITUACAO_ENVIO_ERRO_TRANSFORMAR_COPIA_BACKUP_EM_FULL_DATABASE = -4;
        public const int SITUACAO_ENVIO_ERRO_COMPRESSAO_AGENDAR_REENVIO = -5;
        public const int SITUACAO_ENVIO_ERRO_ENVIO_AGENDAR_REENVIO = -6;
        public const int SITUACAO_ENVIO_ERRO_FINALIZACAO_AGENDAR_REENVIO = -7;
        public const int SITUACAO_ENVIO_ERRO_ENVIO_SEM_PRAZO = -8;        
        public const int SITUACAO_ENVIO_ERRO_COMPRESSAO_SEM_PRAZO = -9;

        public const int SITUACAO_ENVIO_INDEFINIDA = -1;

        /// <summary>
        /// Named values 0, 1 and 3; no constant here takes 2.
        /// </summary>
        public const int ADAPTAR_UPLOAD_S3_NAO = 0;
        public const int ADAPTAR_UPLOAD_S3_SIM = 1;
        public const int ADAPTAR_UPLOAD_S3_CONCLUIDO = 3;

        /// <summary>
        /// Three deadline levels, 1 to 3; prazo is a plain int property, so nothing in this class
        /// limits it to these values.
        /// </summary>
        public const int PRAZO_CURTO = 1;
        public const int PRAZO_MEDIO = 2;
        public const int PRAZO_LONGO = 3;

        public override int TIPO_DADO_ENVIO => CODIGO_TIPO_DADO_ENVIO;
        /// <summary>
        /// Builds the SELECT from nomeTabela and isDadosMontagem on the first read, then serves the
        /// cached string; a null or empty result would be rebuilt on the next read.
        /// </summary>
        public static string isSQL
        {
            get
            {
                if (string.IsNullOrEmpty(isSQLAux))
                {
                    isSQLAux = Dados.montaSQLSelect(nomeTabela, isDadosMontagem);
                }
                return isSQLAux;
            }
        }

        #region Organizacao

        private int _situacao;

        public Guid sequencial { get; set; }
        public DateTime dataHoraAgendada { get; set; }
        public int tipo { get; set; }
        /// <summary>
        /// Every assignment, even of the same code, calls
        /// Utils.getDateTimeAtualMilisegundosTrucados and overwrites dataHoraUltimaMudancaSituacao,
        /// so set situacao before writing a timestamp you want to keep.
        /// </summary>
        public int situacao
        {
            get
            {
                return _situacao;
            }
            set
            {
                _situacao = value;
                dataHoraUltimaMudancaSituacao = Utils.getDateTimeAtualMilisegundosTrucados();
            }
        }
        public int prazo { get; set; }
        public string caminhoArquivoResultado { get; set; }
        public long tamanhoArquivo { get; set; }
        public string hashArquivoResultado { get; set; }
        public string senhaArquivoCompactado { get; set; }
        public int quantidadeTentativaReenvio { get; set; }
        public DateTime dataHoraUltimaMudancaSituacao { get; set; }
        public string uploadID { get; set; }


        public string hashArquivoS3 { get; set; }

        public int adaptarUploadS3 { get; set; }

        /// <summary>
        /// Starts from the generic error text and replaces it only for 1 or 2, so 0 or 3 returns
        /// mensagemGeralErro; a char argument binds to the char overload, not to this one.
        /// </summary>
        public static string converteModoBackupAscII(int codigo)
        {
            string retorno = MensagensRetorno.mensagemGeralErro();
            switch (codigo)
            {
                case TIPO_BACKUP_MANUAL:
                    retorno = MensagensRetorno.mensagemGeralBackupManual();
                    break;
                case TIPO_BACKUP_AGENDADA:
                    retorno = MensagensRetorno.mensagemGeralBackupAgendadoAutomaticamente();
                    break;
                default:
                    break;
            }
            return retorno;
        }

        /// <summary>
        /// Same pattern for char codes: 'C' maps to the scheduled text and 'M' to the manual text.
        /// Any other char keeps mensagemGeralErro, including lowercase 'm', because the switch is
        /// case-sensitive.
        /// </summary>
        public static string converteModoBackupAscII(char backupTipo)
        {
            string retorno = MensagensRetorno.mensagemGeralErro();
            switch (backupTipo)
            {
                case BR_BACKUP_COPIA:
                    retorno = MensagensRetorno.mensagemGeralBackupAgendadoAutomaticamente();
                    break;
                case BR_BACKUP_COMPLETO:
                    retorno = MensagensRetorno.mensagemGeralBackupManual();
                    break;
                default:
                    break;
            }
            return retorno;
        }





        /// <summary>
        /// Starts from mensagemGeralErro and switches on the code: each value from -9 to 8 has a
        /// case, and anything outside that range, such as 9 or -10, keeps the error text. A new
        /// state constant needs its own case here, or it will display as an error.
        /// </summary>
        public static string converteSituacaoEnvio(int codigo)
        {
            string retorno = MensagensRetorno.mensagemGeralErro();
            switch (codigo)
            {
                case SITUACAO_ENVIO_FINALIZADA:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoFinalizado();
                    break;
                case SITUACAO_ENVIO_ENVIANDO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoEnviando();
                    break;
                case SITUACAO_ENVIO_COMPRESSAO_FINALIZADA:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoAguardandoEnvioNuvem();
                    break;
                case SITUACAO_ENVIO_PENDENTE:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoPendente();
                    break;
                case SITUACAO_ENVIO_ERRO_COMPRESSAO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroCompactar();
                    break;
                case SITUACAO_ENVIO_ERRO_COMPACTAR_BIN:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroCompactarBackupPrimario();
                    break;
                case SITUACAO_ENVIO_ERRO_IR_BUSCAR_ARQUIVO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroLocalizarArquivoCompactacao();
                    break;
                case SITUACAO_ENVIO_ERRO_TRANSFORMAR_COPIA_BACKUP_EM_FULL_DATABASE:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroTransformarCopiaFullDatabase();
                    break;
                case SITUACAO_ENVIO_ERRO_ENVIO_SEM_PRAZO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroEnvioPrazoEsgotado();
                    break;
                case SITUACAO_ENVIO_ERRO_COMPRESSAO_AGENDAR_REENVIO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroCompactarAguardaNovaTentativa();
                    break;
                case SITUACAO_ENVIO_ERRO_ENVIO_AGENDAR_REENVIO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroEnviarAguardaNovaTentativa();
                    break;
                case SITUACAO_ENVIO_ERRO_FINALIZACAO_AGENDAR_REENVIO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroFinalizarAguardaNovaTentativa();
                    break;
                case SITUACAO_ENVIO_ERRO_COMPRESSAO_SEM_PRAZO:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoErroCompactarPrazoEsgotado();
                    break;
                case SITUACAO_ENVIO_ETAPA_4:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoEtapa4();
                    break;
                case SITUACAO_ENVIO_ETAPA_5:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoEtapa5();
                    break;
                case SITUACAO_ENVIO_ETAPA_6:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoEtapa6();
                    break;
                case SITUACAO_ENVIO_ETAPA_7:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoEtapa7();
                    break;
                case SITUACAO_ENVIO_ETAPA_8:
                    retorno = MensagensRetorno.mensagemGeralBackupSituacaoEtapa8();
                    break;
                default:
                    break;
            }
            return retorno;
        }
        #endregion

        #region construtores
        /// <summary>
        /// A new record gets a fresh Guid key and a change time, so it is complete before situacao
        /// is first set.
        /// </summary>
        public DadosBackup()
        {
            sequencial = Guid.NewGuid();
            dataHoraUltimaMudancaSituacao = Utils.getDateTimeAtualMilisegundosTrucados();
        }
        /// <summary>
        /// Keeps the given key and leaves every other property at its default, so
        /// dataHoraUltimaMudancaSituacao stays DateTime.MinValue until situacao is assigned.
        /// </summary>
        public DadosBackup(Guid Codigo)
        {
            sequencial = Codigo;
        }
        /// <summary>
        /// Passes the row and isDadosMontagem to the DadosRequisicao constructor, which fills the
        /// record; the body adds nothing.
        /// </summary>
        public DadosBackup(DataRow row) : base(row, isDadosMontagem)
        {
        }

        /// <summary>
        /// Writes this record's values into an existing row through the same mapping the DataRow
        /// constructor reads with.
        /// </summary>
        public override void alteraDataRow(DataRow row)
        {
            montaDataRow(this, isDadosMontagem, row);
        }

        /// <summary>
        /// Fills the new row before Rows.Add, so ADO.NET checks the table's constraints against the
        /// filled values rather than an empty row.
        /// </summary>
        public override void criaDataRow(DataTable table)
        {
            DataRow row = table.NewRow();
            alteraDataRow(row);
            table.Rows.Add(row);
        }
        #endregion

        /// <summary>
        /// Column-to-property map shared by isSQL, the DataRow constructor and alteraDataRow, so a
        /// column added here reaches all three. Only the sequencial pair passes the extra true
        /// argument. situacao is listed before dataHoraUltimaMudancaSituacao, so code that applies
        /// the list in order ends with the stored change time rather than the one the situacao
        /// setter stamps.
        /// </summary>
        public static List<ParColunaPropriedade> isDadosMontagem = new List<ParColunaPropriedade>()
        {
            new ParColunaPropriedade(BR_BACKUP_SEQUENCIAL, MensagensRegistroDados.dado_generico_propriedade_sequencial(), true),
            new ParColunaPropriedade(BR_BACKUP_SITUACAO, MensagensRegistroDados.dado_generico_propriedade_situacao()),
            new ParColunaPropriedade(BR_BACKUP_DATA_HORA_AGENDADA, MensagensRegistroDados.dado_generico_propriedade_dataHoraAgendada()),
            new ParColunaPropriedade(BR_BACKUP_TIPO, MensagensRegistroDados.dado_generico_propriedade_tipo()),
            new ParColunaPropriedade(BR_BACKUP_PRAZO, MensagensRegistroDados.dado_generico_propriedade_prazo()),
            new ParColunaPropriedade(BR_BACKUP_CAMINHO_ARQUIVO_RESULTADO, MensagensRegistroDados.dado_generico_propriedade_caminhoArquivoResultado()),
            new ParColunaPropriedade(BR_BACKUP_TAMANHO_ARQUIVO, MensagensRegistroDados.dado_generico_propriedade_tamanhoArquivo()),
            new ParColunaPropriedade(BR_BACKUP_HASH_ARQUIVO_RESULTADO, MensagensRegistroDados.dado_generico_propriedade_hashArquivoResultado()),
            new ParColunaPropriedade(BR_BACKUP_SENHA_ARQUIVO_COMPACTADO, MensagensRegistroDados.dado_generico_propriedade_senhaArquivoCompactado()),
            new ParColunaPropriedade(BR_BACKUP_QUANTIDADE_TENTATIVA_REENVIO, MensagensRegistroDados.dado_generico_propriedade_quantidadeTentativaReenvio()),
            new ParColunaPropriedade(BR_BACKUP_DATA_HORA_ULTIMA_MUDANCA_SITUACAO, MensagensRegistroDados.dado_generico_propriedade_dataHoraUltimaMudancaSituacao()),
            new ParColunaPropriedade(BR_BACKUP_UPLOAD_ID, MensagensRegistroDados.dado_generico_propriedade_uploadID()),
            new ParColunaPropriedade(BR_BACKUP_HASH_ARQUIVO_S3, MensagensRegistroDados.dado_generico_propriedade_hashArquivoS3()),
            new ParColunaPropriedade(BR_BACKUP_ADAPTAR_UPLOAD_S3, MensagensRegistroDados.dado_generico_propriedade_adaptarUploadS3())
        };

    }


}
