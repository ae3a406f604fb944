/*
 * Represents one log row for the backup process. The static _ar column/property list drives all
 * mapping: the cached select and insert SQL texts, loading from a DataRow, and writing back with
 * montaDataRow. Two sets of integer codes are declared as constants, one prefixed tle and one
 * prefixed tls. Objects built in code receive the current time when they are constructed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BackupNuvem.BancoBase;
using BackupNuvem.Comum;

namespace BackupNuvem.Banco
{
    public class DadosLog : Dados
    {
        /// <summary>
        /// Any int field left unset holds 0, which equals both tleComunicacao and tlsOK; tleSucesso
        /// is the only negative code.
        /// </summary>
        public const int tleSucesso = -1;
        public const int tleComunicacao = 0;
        public const int tleProcessamento = 1;
        public const int tlsOK = 0;
        public const int tlsFalha = 1;
        public const int tlsDesconsiderar = 2;
        public const int tlsReenviar = 3;
        public const int tlsDesconsideradoEG = 4;
        public const int tlsDesconsideradoTG = 5;

        #region variáveis estáticas

        public const string nomeTabela = "GEBACKUP_NUVEM_LOGS";

        // variáveis estáticas
        public static String isSQL
        {
            get
            {
                if (string.IsNullOrEmpty(_isSQL))
                    _isSQL = montaSQLSelect(Textos.tabelaLog(), _ar);
                return _isSQL;
            }
        }

        public static String isSQLInsert
        {
            get
            {
                // Built from the same _ar list as the select, so both statements always list the
                // same columns; it is cached separately in _isSQLInsert and rebuilt while null or
                // empty.
                if (string.IsNullOrEmpty(_isSQLInsert))
                    _isSQLInsert = montaSQLInsert(Textos.tabelaLog(), _ar);
                return _isSQLInsert;
            }
        }

        private static String _isSQL;
        private static String _isSQLInsert;
        #endregion

        #region construtores
        public DadosLog()
        {
            // Both explicit constructors stamp the current time from Utils.getDateTimeAtualMilisegundosTrucados. Rows loaded
            // from a DataRow keep the stored time.
            dataHora = Utils.getDateTimeAtualMilisegundosTrucados();

        }
        /// <summary>
        /// Used when only the message is known; all other fields keep their defaults, such as 0 for
        /// the int codes and Guid.Empty for sequencialBackup.
        /// </summary>
        public DadosLog(String psMensagem)
        {
            mensagem = psMensagem;
            dataHora = Utils.getDateTimeAtualMilisegundosTrucados();
        }

        /// <summary>
        /// Values come from pdr through _ar, including the stored dataHora.
        /// </summary>
        public DadosLog(DataRow pdr) : base(pdr, _ar)
        { }

        public override void alteraDataRow(DataRow pdr)
        {
            // Copies each property listed in _ar into its column of pdr.
            montaDataRow(this, _ar, pdr);
        }

        public override void criaDataRow(DataTable pdt)
        {
            // The row comes from pdt.NewRow so its columns match pdt, and it is filled before
            // Rows.Add.
            DataRow dr = pdt.NewRow();
            this.alteraDataRow(dr);
            pdt.Rows.Add(dr);
        }
        #endregion

        #region variáveis privadas

        private long _sequencial;
        /// <summary>
        /// Unlike sequencial, which is a long, this backup reference is a Guid.
        /// </summary>
        private Guid _sequencialBackup;
        private int _situacaoBackup;
        private DateTime _dataHora;
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private String _mensagem;
        private int _tipo;
        /// <summary>
        /// Same type as DadosEnvio.sequencial; _ar maps it to its own column.
        /// </summary>
        private long _sequencialDadoEnvio;
        private int _origem;

        #endregion

        #region Atributos

        public long sequencial
        {
            get => _sequencial;
            set => _sequencial = value;
        }

        public Guid sequencialBackup
        {
            get => _sequencialBackup;
            set => _sequencialBackup = value;
        }

        public int situacaoBackup
        {
            get => _situacaoBackup;
            set => _situacaoBackup = value;
        }

        public System.DateTime dataHora
        {
            get => _dataHora;
            set => _dataHora = value;
        }

        public string mensagem
        {
            get => _mensagem;
            set => _mensagem = value;
        }

        public int tipo
        {
            get => _tipo;
            set => _tipo = value;
        }

        public long sequencialDadoEnvio
        {
            get => _sequencialDadoEnvio;
            set => _sequencialDadoEnvio = value;
        }

        public int origem
        {
            get => _origem;
            set => _origem = value;
        }

        #endregion



        #region SQL Source

        /* usado na criação do objeto e na criação do select inicial e update */
        public static List<ParColunaPropriedade> _ar = new List<ParColunaPropriedade>()
        {
            new ParColunaPropriedade(Textos.colunaSequencial(), Textos.propriedadeSequencial(), true),
            new ParColunaPropriedade(Textos.colunaSequencialBackup(), Textos.propriedadeSequencialBackup()),
            new ParColunaPropriedade(Textos.colunaSituacaoBackup(), Textos.propriedadeSituacaoBackup()),
            new ParColunaPropriedade(Textos.colunaDataHora(), Textos.propriedadeDataHora()),
            new ParColunaPropriedade(Textos.colunaMensagem(), Textos.propriedadeMensagem()),
            new ParColunaPropriedade(Textos.colunaTipo(), Textos.propriedadeTipo()),
            new ParColunaPropriedade(Textos.colunaSequencialDadoEnvio(), Textos.propriedadeSequencialDadoEnvio()),
            new ParColunaPropriedade(Textos.colunaOrigem(), Textos.propriedadeOrigem()),
        };

        #endregion
    }
}
