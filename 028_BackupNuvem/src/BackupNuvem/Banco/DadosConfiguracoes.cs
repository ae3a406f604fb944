/*
 * Holds a general settings record of GEBACKUP_NUVEM_CONFIGURACOES: validation memory limit, send
 * speed limit, local copy, temporary path and network-path credentials. The isDadosMontagem list
 * links each column to a property. It is used by the cached SELECT in isSQL, the DataRow
 * constructor and alteraDataRow. The on/off options are ints, such as limitarMemoriaValidacao
 * beside memoriaMaximaValidacao and limitarVelocidadeEnvio beside velocidadeMaximaEnvio.
 */
using BackupNuvem.BancoBase;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;

namespace BackupNuvem.Banco
{
    public class DadosConfiguracoes : DadosRequisicao
    {
        /// <summary>
        /// Kind code 4, returned by the TIPO_DADO_ENVIO override.
        /// </summary>
        public const int CODIGO_TIPO_DADO_ENVIO = 4;
        public const string nomeTabela = "GEBACKUP_NUVEM_CONFIGURACOES";
        /// <summary>
        /// Cache for isSQL, private to this class.
        /// </summary>
        private static string isSQLAux;

        /// <summary>
        /// Public static and not const, so its value is read at run time and any caller may
        /// reassign it; none of the setters in this class apply it.
        /// </summary>
        public static int LIMITE_TAMANHO_STRING_SENHA_USUARIO_CAMINHO_REDE = 256;
        /// <summary>
        /// Least memory (MB) the validation may be limited to (060's settings screen). Its value is
        /// not in the checkout: 256 stands in for it.
        /// </summary>
        public const int MEMORIA_MINIMA_VALIDACAO = 256;
        public override int TIPO_DADO_ENVIO => CODIGO_TIPO_DADO_ENVIO;
        /// <summary>
        /// Builds the SELECT once on the first read and returns the cached string afterwards.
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

        private int _codigo;
        private int _limitarMemoriaValidacao;
        private int _memoriaMaximaValidacao;
        private int _limitarVelocidadeEnvio;
        private int _velocidadeMaximaEnvio;
        private int _salvarCopiaLocal;
        private int _tipoCaminhoCopiaLocal;
        private int _definirCaminhoTemporario;
        private string _caminhoTemporario;
        private string _caminhoCopiaLocal;
        private string _nomeUsuarioCaminhoRede;
        private string _senhaUsuarioCaminhoRede;

        public const int TIPO_VALIDACAO_CBINTEGRITY = 0;
        public const int TIPO_VALIDACAO_RESTORETOVALIDATE = 1;
        /// <summary>
        /// JsonIgnore keeps codigo out of JSON output, while its column stays in the mapping.
        /// </summary>
        [JsonIgnore]
        public int codigo { get => _codigo; set => _codigo = value; }
        /// <summary>
        /// Only codigo carries JsonIgnore, so Newtonsoft.Json serializes every public property from
        /// here down.
        /// </summary>
        public int limitarMemoriaValidacao { get => _limitarMemoriaValidacao; set => _limitarMemoriaValidacao = value; }
        /// <summary>
        /// Plain setter: no comparison with MEMORIA_MINIMA_VALIDACAO or any other bound happens
        /// here.
        /// </summary>
        public int memoriaMaximaValidacao { get => _memoriaMaximaValidacao; set => _memoriaMaximaValidacao = value; }
        public int limitarVelocidadeEnvio { get => _limitarVelocidadeEnvio; set => _limitarVelocidadeEnvio = value; }
        public int velocidadeMaximaEnvio { get => _velocidadeMaximaEnvio; set => _velocidadeMaximaEnvio = value; }
        public int salvarCopiaLocal { get => _salvarCopiaLocal; set => _salvarCopiaLocal = value; }
        public int tipoCaminhoCopiaLocal { get => _tipoCaminhoCopiaLocal; set => _tipoCaminhoCopiaLocal = value; }
        public int definirCaminhoTemporario { get => _definirCaminhoTemporario; set => _definirCaminhoTemporario = value; }
        /// <summary>
        /// Paths are stored as given, with no existence or format check in this class.
        /// </summary>
        public string caminhoTemporario { get => _caminhoTemporario; set => _caminhoTemporario = value; }
        public string caminhoCopiaLocal { get => _caminhoCopiaLocal; set => _caminhoCopiaLocal = value; }
        public string nomeUsuarioCaminhoRede { get => _nomeUsuarioCaminhoRede; set => _nomeUsuarioCaminhoRede = value; }
        /// <summary>
        /// Length is not checked here against LIMITE_TAMANHO_STRING_SENHA_USUARIO_CAMINHO_REDE.
        /// </summary>
        public string senhaUsuarioCaminhoRede { get => _senhaUsuarioCaminhoRede; set => _senhaUsuarioCaminhoRede = value; }
        #endregion

        #region construtores
        /// <summary>
        /// A new instance has codigo 1, the value written to the codigo column; every other field
        /// keeps its default, 0 or null.
        /// </summary>
        public DadosConfiguracoes()
        {
            this.codigo = 1;
        }

        /// <summary>
        /// Passes the row and isDadosMontagem to the DadosRequisicao constructor, which fills the
        /// properties.
        /// </summary>
        public DadosConfiguracoes(DataRow row) : base(row, isDadosMontagem)
        {
        }
        #endregion

        /// <summary>
        /// Writes this record into an existing row through the same mapping the DataRow constructor
        /// reads with.
        /// </summary>
        public override void alteraDataRow(DataRow row)
        {
            montaDataRow(this, isDadosMontagem, row);
        }

        /// <summary>
        /// Fills the row before Rows.Add, so the table's constraints are checked on the finished
        /// values.
        /// </summary>
        public override void criaDataRow(DataTable table)
        {
            DataRow row = table.NewRow();
            alteraDataRow(row);
            table.Rows.Add(row);
        }

        /// <summary>
        /// Twelve pairs, one per property above, shared by isSQL, the DataRow constructor and
        /// alteraDataRow; a column added here reaches all three.
        /// </summary>
        public static List<ParColunaPropriedade> isDadosMontagem = new List<ParColunaPropriedade>()
        {
            new ParColunaPropriedade(BR_CONFIGURACAO_CODIGO, MensagensRegistroDados.dado_generico_propriedade_codigo()),
            new ParColunaPropriedade(BR_CONFIGURACAO_LIMITAR_MEMORIA_VALIDACAO, MensagensRegistroDados.dado_generico_propriedade_limitarMemoriaValidacao()),
            new ParColunaPropriedade(BR_CONFIGURACAO_MEMORIA_MAXIMA_VALIDACAO, MensagensRegistroDados.dado_generico_propriedade_memoriaMaximaValidacao()),
            new ParColunaPropriedade(BR_CONFIGURACAO_LIMITAR_VELOCIDADE_ENVIO, MensagensRegistroDados.dado_generico_propriedade_limitarVelocidadeEnvio()),
            new ParColunaPropriedade(BR_CONFIGURACAO_VELOCIDADE_MAXIMA_ENVIO, MensagensRegistroDados.dado_generico_propriedade_velocidadeMaximaEnvio()),
            new ParColunaPropriedade(BR_CONFIGURACAO_SALVAR_COPIA_LOCAL, MensagensRegistroDados.dado_generico_propriedade_salvarCopiaLocal()),
            new ParColunaPropriedade(BR_CONFIGURACAO_TIPO_CAMINHO_COPIA_LOCAL, MensagensRegistroDados.dado_generico_propriedade_tipoCaminhoCopiaLocal()),
            new ParColunaPropriedade(BR_CONFIGURACAO_DEFINIR_CAMINHO_TEMPORARIO, MensagensRegistroDados.dado_generico_propriedade_definirCaminhoTemporario()),
            new ParColunaPropriedade(BR_CONFIGURACAO_CAMINHO_TEMPORARIO, MensagensRegistroDados.dado_generico_propriedade_caminhoTemporario()),
            new ParColunaPropriedade(BR_CONFIGURACAO_CAMINHO_COPIA_LOCAL, MensagensRegistroDados.dado_generico_propriedade_caminhoCopiaLocal()),
            new ParColunaPropriedade(BR_CONFIGURACAO_NOME_USUARIO_CAMINHO_REDE, MensagensRegistroDados.dado_generico_propriedade_nomeUsuarioCaminhoRede()),
            new ParColunaPropriedade(BR_CONFIGURACAO_SENHA_USUARIO_CAMINHO_REDE, MensagensRegistroDados.dado_generico_propriedade_senhaUsuarioCaminhoRede())
        };

    }


}
