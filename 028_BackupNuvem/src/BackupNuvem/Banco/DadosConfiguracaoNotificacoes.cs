/*
 * Moves a notification settings record of GEBACKUP_NUVEM_NOTIFICACOES_CONFIGURACAO between ADO.NET
 * rows and this object through the isDadosMontagem mapping. The same mapping builds the cached
 * SELECT behind isSQL. The record stores three int switches and two address strings; codigo
 * defaults to 1 and is left out of Newtonsoft.Json output.
 */
using BackupNuvem.BancoBase;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;

namespace BackupNuvem.Banco
{
    public class DadosConfiguracaoNotificacoes : DadosRequisicao
    {
        /// <summary>
        /// Kind code 5, returned by the TIPO_DADO_ENVIO override.
        /// </summary>
        public const int CODIGO_TIPO_DADO_ENVIO = 5;
        public const string nomeTabela = "GEBACKUP_NUVEM_NOTIFICACOES_CONFIGURACAO";
        /// <summary>
        /// Filled on the first read of isSQL and kept apart from the other record classes' caches.
        /// </summary>
        private static string isSQLAux;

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
        private int _backupSucesso;
        private int _backupErro;
        private int _envioErro;
        private string _emailsDestino;
        private string _emailsCopia;


        /// <summary>
        /// JsonIgnore drops codigo from JSON output, while the mapping still reads and writes its
        /// column.
        /// </summary>
        [JsonIgnore]
        public int codigo { get => _codigo; set => _codigo = value; }
        /// <summary>
        /// Stored as ints; no constants in this class name their allowed values.
        /// </summary>
        public int backupSucesso { get => _backupSucesso; set => _backupSucesso = value; }
        public int backupErro { get => _backupErro; set => _backupErro = value; }
        public int envioErro { get => _envioErro; set => _envioErro = value; }
        /// <summary>
        /// Address lists are held as single strings; nothing here splits or checks them.
        /// </summary>
        public string emailsDestino { get => _emailsDestino; set => _emailsDestino = value; }
        public string emailsCopia { get => _emailsCopia; set => _emailsCopia = value; }
        #endregion

        #region construtores
        /// <summary>
        /// A new instance has codigo 1, the value the mapping writes to the codigo column.
        /// </summary>
        public DadosConfiguracaoNotificacoes()
        {
            this.codigo = 1;
        }

        public DadosConfiguracaoNotificacoes(DataRow row) : base(row, isDadosMontagem)
        {
        }
        #endregion

        public override void alteraDataRow(DataRow row)
        {
            montaDataRow(this, isDadosMontagem, row);
        }

        /// <summary>
        /// Fills the row before Rows.Add, so constraints are checked on the finished row.
        /// </summary>
        public override void criaDataRow(DataTable table)
        {
            DataRow row = table.NewRow();
            alteraDataRow(row);
            table.Rows.Add(row);
        }

        /// <summary>
        /// Six pairs used by isSQL, the DataRow constructor and alteraDataRow; a column added here
        /// reaches all three.
        /// </summary>
        public static List<ParColunaPropriedade> isDadosMontagem = new List<ParColunaPropriedade>()
        {
            new ParColunaPropriedade(BR_CONFIGURACAO_NOTIFICACOES_CODIGO, MensagensRegistroDados.dado_generico_propriedade_codigo()),
            new ParColunaPropriedade(BR_CONFIGURACAO_NOTIFICACOES_BACKUP_SUCESSO, MensagensRegistroDados.dado_generico_propriedade_sucessoBackup()),
            new ParColunaPropriedade(BR_CONFIGURACAO_NOTIFICACOES_BACKUP_ERRO, MensagensRegistroDados.dado_generico_propriedade_erroBackup()),
            new ParColunaPropriedade(BR_CONFIGURACAO_NOTIFICACOES_ERRO_ENVIO, MensagensRegistroDados.dado_generico_propriedade_erroEnvio()),
            new ParColunaPropriedade(BR_CONFIGURACAO_NOTIFICACOES_EMAIL_DESTINO, MensagensRegistroDados.dado_generico_propriedade_emailsDestino()),
            new ParColunaPropriedade(BR_CONFIGURACAO_NOTIFICACOES_EMAIL_COPIA, MensagensRegistroDados.dado_generico_propriedade_emailsCopia())
        };

    }


}
