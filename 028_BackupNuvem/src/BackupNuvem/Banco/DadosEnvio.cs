/*
 * Holds one row of the send-data table as typed properties. The static _ar list pairs each column
 * with a property, and the base Dados helpers use it in three ways: montaSQLSelect builds the
 * cached isSQL text, the DataRow constructor fills the object, and montaDataRow copies it back
 * into a row. New instances get their insertion time when they are created, while instances read
 * from a row keep the stored time.
 */
using System;
using System.Data;
using BackupNuvem.BancoBase;
using BackupNuvem.Comum;
using System.Collections.Generic;

namespace BackupNuvem.Banco
{
    public class DadosEnvio : Dados
    {
        #region variáveis estáticas

        /// <summary>
        /// isSQL takes its table name from Textos.tabelaEnvio(), not from this constant.
        /// </summary>
        public const string nomeTabela = "GEBACKUP_NUVEM_DADOS_ENVIO";

        // variáveis estáticas
        public static String isSQL
        {
            get
            {
                // The SQL is built on first access and reused afterwards; a null or empty cached
                // value is rebuilt, so an empty result from montaSQLSelect would be rebuilt on
                // every access.
                if (string.IsNullOrEmpty(_isSQL))
                    _isSQL = montaSQLSelect(Textos.tabelaEnvio(), _ar);
                return _isSQL;
            }
        }
        private static String _isSQL;
        #endregion

        // construtor
        public DadosEnvio()
        {
            // Only objects created in code are stamped; the DataRow constructor leaves
            // dataInsercao to whatever the base fills from the row.
            this.dataInsercao = Utils.getDateTimeAtualMilisegundosTrucados();
        }

        /// <summary>
        /// The base constructor reads the row's columns into properties through the same _ar pairs
        /// that alteraDataRow writes back.
        /// </summary>
        public DadosEnvio(DataRow pdr) : base(pdr, _ar)
        { }

        public override void alteraDataRow(DataRow pdr)
        {
            // Writes every property listed in _ar into the matching column of pdr, so a property
            // left out of _ar is never persisted.
            montaDataRow(this, _ar, pdr);
        }

        public override void criaDataRow(DataTable pdt)
        {
            // NewRow gives a detached row with pdt's schema; it is filled before Add so it enters
            // the table already populated, and Add throws if the filled row breaks one of pdt's
            // constraints.
            DataRow dr = pdt.NewRow();
            this.alteraDataRow(dr);
            pdt.Rows.Add(dr);
        }

        #region variáveis privadas

        // constantes para as ações do registro
        public const int envIni = 0;
        /// <summary>
        /// envEnvia and envOK share the value 1.
        /// </summary>
        public const int envEnvia = 1;
        public const int envOK = 1;
        public const int envFalha = 2;

        /// <summary>
        /// Only the sequencial pair in _ar passes the extra true argument.
        /// </summary>
        private long _sequencial;
        private int _tipoDado;
        private int _acao;
        /// <summary>
        /// Both key forms, the Int64 here and the Guid below, are mapped as separate columns in
        /// _ar, so a record can carry either or both.
        /// </summary>
        private Int64 _valorChavePrimaria;
        private Guid _valorChavePrimariaGuid;
        private int _enviarAntes;
        private int _situacao;
        private DateTime _dataInsercao;
        /// <summary>
        /// Unless set or loaded from a row, this stays at DateTime.MinValue.
        /// </summary>
        private DateTime _dataEnvio;

        #endregion

        #region Atributos

        public long sequencial
        {
            get => _sequencial;
            set => _sequencial = value;
        }
        public int tipoDado
        {
            get => _tipoDado;
            set => _tipoDado = value;
        }
        public int acao
        {
            get => _acao;
            set => _acao = value;
        }
        public Int64 valorChavePrimaria
        {
            get => _valorChavePrimaria;
            set => _valorChavePrimaria = value;
        }
        public Guid valorChavePrimariaGuid
        {
            get => _valorChavePrimariaGuid;
            set => _valorChavePrimariaGuid = value;
        }
        public int enviarAntes
        {
            get => _enviarAntes;
            set => _enviarAntes = value;
        }
        public int situacao
        {
            get => _situacao;
            set => _situacao = value;
        }

        public System.DateTime dataInsercao
        {
            get => _dataInsercao;
            set => _dataInsercao = value;
        }

        public DateTime dataEnvio
        {
            get => _dataEnvio;
            set => _dataEnvio = value;
        }

        #endregion

        #region SQL Source

        /* usado na criação do objeto e na criação do select inicial e update */
        public static List<ParColunaPropriedade> _ar = new List<ParColunaPropriedade>()
        {
            new ParColunaPropriedade(Textos.colunaSequencial(), Textos.propriedadeSequencial(), true),
            new ParColunaPropriedade(Textos.colunaTipoDado(), Textos.propriedadeTipoDado()),
            new ParColunaPropriedade(Textos.colunaAcao(), Textos.propriedadeAcao()),
            new ParColunaPropriedade(Textos.colunaValorChavePrimaria(), Textos.propriedadeValorChavePrimaria()),
            new ParColunaPropriedade(Textos.colunaValorChavePrimariaGuid(), Textos.propriedadeValorChavePrimariaGuid()),
            new ParColunaPropriedade(Textos.colunaEnviarAntes(), Textos.propriedadeEnviarAntes()),
            new ParColunaPropriedade(Textos.colunaSituacao(), Textos.propriedadeSituacao()),
            new ParColunaPropriedade(Textos.colunaDataInsercao(), Textos.propriedadeDataInsercao()),
            new ParColunaPropriedade(Textos.colunaDataEnvio(), Textos.propriedadeDataEnvio()),
        };
        #endregion
    }
}
