using System.Collections.Generic;
using System.Data;

namespace BackupNuvem.BancoBase
{
    /// <summary>
    /// A Dados row that the upload thread sends to the backend (written from its callers):
    /// TIPO_DADO_ENVIO names its kind in the send queue (DadosEnvio.tipoDado). Its rows name their
    /// columns through the BR_* constants below, and DadosBackup's states through the enums.
    /// </summary>
    public abstract class DadosRequisicao : Dados
    {
        public const string BR_BACKUP_SEQUENCIAL = "SEQUENCIAL";
        public const string BR_BACKUP_SITUACAO = "SITUACAO";
        public const string BR_BACKUP_DATA_HORA_AGENDADA = "DATA_HORA_AGENDADA";
        public const string BR_BACKUP_TIPO = "TIPO";
        public const string BR_BACKUP_PRAZO = "PRAZO";
        public const string BR_BACKUP_CAMINHO_ARQUIVO_RESULTADO = "CAMINHO_ARQUIVO_RESULTADO";
        public const string BR_BACKUP_TAMANHO_ARQUIVO = "TAMANHO_ARQUIVO";
        public const string BR_BACKUP_HASH_ARQUIVO_RESULTADO = "HASH_ARQUIVO_RESULTADO";
        public const string BR_BACKUP_SENHA_ARQUIVO_COMPACTADO = "SENHA_ARQUIVO_COMPACTADO";
        public const string BR_BACKUP_QUANTIDADE_TENTATIVA_REENVIO = "QUANTIDADE_TENTATIVA_REENVIO";
        public const string BR_BACKUP_DATA_HORA_ULTIMA_MUDANCA_SITUACAO = "DATA_HORA_ULTIMA_MUDANCA_SITUACAO";
        public const string BR_BACKUP_UPLOAD_ID = "UPLOAD_ID";
        public const string BR_BACKUP_HASH_ARQUIVO_S3 = "HASH_ARQUIVO_S3";
        public const string BR_BACKUP_ADAPTAR_UPLOAD_S3 = "ADAPTAR_UPLOAD_S3";

        public const string BR_CONFIGURACAO_CODIGO = "CODIGO";
        public const string BR_CONFIGURACAO_LIMITAR_MEMORIA_VALIDACAO = "LIMITAR_MEMORIA_VALIDACAO";
        public const string BR_CONFIGURACAO_MEMORIA_MAXIMA_VALIDACAO = "MEMORIA_MAXIMA_VALIDACAO";
        public const string BR_CONFIGURACAO_LIMITAR_VELOCIDADE_ENVIO = "LIMITAR_VELOCIDADE_ENVIO";
        public const string BR_CONFIGURACAO_VELOCIDADE_MAXIMA_ENVIO = "VELOCIDADE_MAXIMA_ENVIO";
        public const string BR_CONFIGURACAO_SALVAR_COPIA_LOCAL = "SALVAR_COPIA_LOCAL";
        public const string BR_CONFIGURACAO_TIPO_CAMINHO_COPIA_LOCAL = "TIPO_CAMINHO_COPIA_LOCAL";
        public const string BR_CONFIGURACAO_DEFINIR_CAMINHO_TEMPORARIO = "DEFINIR_CAMINHO_TEMPORARIO";
        public const string BR_CONFIGURACAO_CAMINHO_TEMPORARIO = "CAMINHO_TEMPORARIO";
        public const string BR_CONFIGURACAO_CAMINHO_COPIA_LOCAL = "CAMINHO_COPIA_LOCAL";
        public const string BR_CONFIGURACAO_NOME_USUARIO_CAMINHO_REDE = "NOME_USUARIO_CAMINHO_REDE";
        public const string BR_CONFIGURACAO_SENHA_USUARIO_CAMINHO_REDE = "SENHA_USUARIO_CAMINHO_REDE";

        public const string BR_CONFIGURACAO_NOTIFICACOES_CODIGO = "CODIGO";
        public const string BR_CONFIGURACAO_NOTIFICACOES_BACKUP_SUCESSO = "BACKUP_SUCESSO";
        public const string BR_CONFIGURACAO_NOTIFICACOES_BACKUP_ERRO = "BACKUP_ERRO";
        public const string BR_CONFIGURACAO_NOTIFICACOES_ERRO_ENVIO = "ERRO_ENVIO";
        public const string BR_CONFIGURACAO_NOTIFICACOES_EMAIL_DESTINO = "EMAIL_DESTINO";
        public const string BR_CONFIGURACAO_NOTIFICACOES_EMAIL_COPIA = "EMAIL_COPIA";

        public const string BR_ESTACAO_VINCULADA_CODIGO = "CODIGO";
        public const string BR_ESTACAO_VINCULADA_NOME_ESTACAO = "NOME_ESTACAO";
        public const string BR_ESTACAO_VINCULADA_MODO_INICIALIZACAO = "MODO_INICIALIZACAO";
        public const string BR_ESTACAO_VINCULADA_SITUACAO_PROCESSO = "SITUACAO_PROCESSO";
        public const string BR_ESTACAO_VINCULADA_DATA_HORA_ALIVE = "DATA_HORA_ALIVE";

        /// <summary>
        /// Backup kinds as stored in TIPO (the full backup is 2).
        /// </summary>
        public enum TipoBackup
        {
            Completo = 2
        }

        /// <summary>
        /// Backup states as stored in SITUACAO: running steps are positive, failures negative.
        /// </summary>
        public enum Situacao
        {
            EnvioCancelado = -8,
            ArquivoInexistente = -7,
            ErroEnvio = -6,
            ArquivoNaoEnviado = -3,
            ErroArquivoCorrompido = -2,
            Erro = -1,
            EmExecucao = 1,
            MaquinaDesligada = 2,
            Agendado = 3,
            IniciandoServicoBackup = 4,
            InformandoEnvio = 5
        }

        public abstract int TIPO_DADO_ENVIO { get; }

        public DadosRequisicao()
        {
        }

        public DadosRequisicao(DataRow adrLinha, List<ParColunaPropriedade> aLista) : base(adrLinha, aLista)
        {
        }
    }
}
