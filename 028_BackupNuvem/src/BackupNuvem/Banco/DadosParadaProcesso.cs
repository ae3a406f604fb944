/*
 * Holds one record of the process-stop table with two int columns, codigo and acaoProcesso. The
 * static _ar list drives the cached select text, loading from a DataRow and writing back through
 * montaDataRow. Objects created in code default codigo to 1, and the lt* constants name the values
 * the action code can take.
 */
using System;
using System.Data;
using BackupNuvem.BancoBase;
using System.Collections.Generic;

namespace BackupNuvem.Banco
{
    public class DadosParadaProcesso : Dados
    {
        public const string nomeTabela = "GEBACKUP_NUVEM_PARADA_PROCESSO";

        // variáveis estáticas
        public static String isSQL
        {
            get
            {
                // Built once from Textos.tabelaParadaProcesso() and the two pairs in _ar, then
                // reused; it is rebuilt only while null or empty.
                if (string.IsNullOrEmpty(_isSQL))
                    _isSQL = montaSQLSelect(Textos.tabelaParadaProcesso(), _ar);
                return _isSQL;
            }
        }
        private static String _isSQL;

        public DadosParadaProcesso()
        {
            // Objects created in code default codigo to 1; objects loaded from a row take codigo
            // from that row.
            this.codigo = 1;
        }

        public DadosParadaProcesso(DataRow pdr) : base(pdr, _ar)
        { }

        public override void alteraDataRow(DataRow pdr)
        {
            montaDataRow(this, _ar, pdr);
        }

        public override void criaDataRow(DataTable pdt)
        {
            DataRow dr = pdt.NewRow();
            // Fills the detached row before adding it, so it enters pdt already populated.
            this.alteraDataRow(dr);
            pdt.Rows.Add(dr);
        }
        #region variáveis privadas

        /// <summary>
        /// A new instance's acaoProcesso is 0, which equals ltIni.
        /// </summary>
        public const int ltIni = 0;
        public const int ltPara = 1;
        public const int ltParado = 2;
        public const int ltIniciou = 3;
        public const int ltJaIniciou = 4;
        public const int ltJaParou = 5;

        private int _codigo;
        private int _acaoProcesso;

        #endregion
        #region Atributos
        public int codigo
        {
            get => _codigo;
            set => _codigo = value;
        }

        public int acaoProcesso
        {
            get => _acaoProcesso;
            set => _acaoProcesso = value;
        }

        #endregion

        #region SQL Source
        /* usado na criação do objeto e na criação do select inicial e update */
        public static List<ParColunaPropriedade> _ar = new List<ParColunaPropriedade>()
        {
            new ParColunaPropriedade(Textos.colunaCodigo(), Textos.propriedadeCodigo()),
            new ParColunaPropriedade(Textos.colunaAcaoProcesso(), Textos.propriedadeAcaoProcesso())
        };
        #endregion
    }
}
