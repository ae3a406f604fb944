/*
 * Holds a linked-station record of GEBACKUP_NUVEM_ESTACAO_VINCULADA: station name, start-up mode,
 * process state and a last-alive time. The isDadosMontagem list ties each column to a property and
 * serves the cached SELECT in isSQL, the DataRow constructor and alteraDataRow. codigo starts at 1
 * and is left out of JSON output.
 */
using BackupNuvem.BancoBase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace BackupNuvem.Banco
{
    public class DadosEstacaoVinculada : DadosRequisicao
    {
        /// <summary>
        /// Kind code 2, returned by the TIPO_DADO_ENVIO override.
        /// </summary>
        public const int CODIGO_TIPO_DADO_ENVIO = 2;
        public const string nomeTabela = "GEBACKUP_NUVEM_ESTACAO_VINCULADA";
        private static string isSQLAux;

        /// <summary>
        /// Two start-up values, 0 and 1; an int field defaults to 0, so an unset modoInicializacao
        /// equals TIPO_INICIALIZACAO_INICIAR.
        /// </summary>
        public const int TIPO_INICIALIZACAO_INICIAR = 0;
        public const int TIPO_INICIALIZACAO_FINALIZAR = 1;


        /// <summary>
        /// Process state 0 or 1; a new instance's situacaoProcesso is 0, the same value as
        /// SITUACAO_PROCESSO_SERVICE_WINDOWS_INATIVO.
        /// </summary>
        public const int SITUACAO_PROCESSO_SERVICE_WINDOWS_INATIVO = 0;
        public const int SITUACAO_PROCESSO_SERVICE_WINDOWS_ATIVO = 1;

        public override int TIPO_DADO_ENVIO => CODIGO_TIPO_DADO_ENVIO;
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

        private int _codigo;
        private string _nomeEstacao;
        private int _modoInicializacao;
        private int _situacaoProcesso;
        private DateTime _dataHoraAlive;

        [JsonIgnore]
        public int codigo { get => _codigo; set => _codigo = value; }
        public string nomeEstacao { get => _nomeEstacao; set => _nomeEstacao = value; }
        public int modoInicializacao { get => _modoInicializacao; set => _modoInicializacao = value; }
        public int situacaoProcesso { get => _situacaoProcesso; set => _situacaoProcesso = value; }
        /// <summary>
        /// Stays DateTime.MinValue until it is set; nothing in this class updates it.
        /// </summary>
        public DateTime dataHoraAlive { get => _dataHoraAlive; set => _dataHoraAlive = value; }
        #endregion

        #region construtores
        /// <summary>
        /// A new instance has codigo 1, the value written to the codigo column.
        /// </summary>
        public DadosEstacaoVinculada()
        {
            this.codigo = 1;
        }

        public DadosEstacaoVinculada(DataRow row) : base(row, isDadosMontagem)
        {
        }

        public override void alteraDataRow(DataRow row)
        {
            montaDataRow(this, isDadosMontagem, row);
        }

        /// <summary>
        /// Fills the row before Rows.Add, so constraints are checked on the finished values.
        /// </summary>
        public override void criaDataRow(DataTable table)
        {
            DataRow row = table.NewRow();
            alteraDataRow(row);
            table.Rows.Add(row);
        }
        #endregion

        /// <summary>
        /// Five pairs shared by isSQL, the DataRow constructor and alteraDataRow; a column added
        /// here reaches all three.
        /// </summary>
        public static List<ParColunaPropriedade> isDadosMontagem = new List<ParColunaPropriedade>()
        {
            new ParColunaPropriedade(BR_ESTACAO_VINCULADA_CODIGO, MensagensRegistroDados.dado_generico_propriedade_codigo()),
            new ParColunaPropriedade(BR_ESTACAO_VINCULADA_NOME_ESTACAO, MensagensRegistroDados.dado_generico_propriedade_nomeEstacao()),
            new ParColunaPropriedade(BR_ESTACAO_VINCULADA_MODO_INICIALIZACAO, MensagensRegistroDados.dado_generico_propriedade_modoInicializacao()),
            new ParColunaPropriedade(BR_ESTACAO_VINCULADA_SITUACAO_PROCESSO, MensagensRegistroDados.dado_generico_propriedade_situacaoProcesso()),
            new ParColunaPropriedade(BR_ESTACAO_VINCULADA_DATA_HORA_ALIVE, MensagensRegistroDados.dado_generico_propriedade_dataHoraAlive())
        };

    }


}
