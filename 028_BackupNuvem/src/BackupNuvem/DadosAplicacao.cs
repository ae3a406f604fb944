using BackupNuvem.Comum;
using System;
using System.Reflection;

namespace BackupNuvem
{
    /// <summary>
    /// Informações sobre a aplicação 
    /// </summary>
    public static class DadosAplicacao
    {
        /// <summary>
        /// 2998 - Código de cliente de uso exclusivo.
        /// </summary>
        public const Int32 CODIGO_CLIENTE_USO_EXCLUSIVO_CYDAREL = 2998;

        /// <summary>
        /// Versão mínima permitida para o serviço.
        /// </summary>
        public const String VERSAO_MINIMA = "10.0A-05";

        /// <summary>
        /// Usuário para conexão com a base.
        /// </summary>
        public const String USUARIO_BANCO = "USUARIO_BACKUP_NUVEM";

        /// <summary>
        /// Senha para conexão com a base.
        /// </summary>
        public const String SENHA_BANCO = "<DB_PASSWORD>";

        /// <summary>
        /// Nome do arquivo instalador.
        /// </summary>
        public const String NOME_INSTALADOR = "InstalaAgenteBackup.exe";

        /// <summary>
        /// Parâmetro para iniciar aplicação minimizada.
        /// </summary>
        public const String PARAMETRO_INICIAR_MINIMIZADO = "iniciarMinimizado";

        /// <summary>
        /// Código de cliente que indica que não foi possível localizar o cliente.
        /// </summary>
        public const Int32 CODIGO_CLIENTE_DESCONHECIDO = -1;

        /// <summary>
        /// Diretório original da aplicação.
        /// </summary>
        public static String isDiretorioAplicacao { get; set; }

        /// <summary>
        /// Dados da string de conexão do banco.
        /// </summary>
        public static String isConexao { get; set; }

        /// <summary>
        /// Indica se o backup é realizado por serviço.
        /// </summary>
        public static Boolean ibModoServico { get; set; }

        /// <summary>
        /// Código do cliente que está ativo no backup.
        /// </summary>
        public static Int32 iiCodigoCliente { get; set; }

        /// <summary>
        /// Individica se o backup é realizado pelo web domínio.
        /// </summary>
        public static Boolean ibDominioWeb { get; set; }

        private static string nomeCliente;

        public static string NomeCliente
        {
            get
            {
                return nomeCliente;
            }
            set
            {
                nomeCliente = value;
            }
        }

        public static string InformacoesAgente
        {
            get
            {
                // Version? tolerates a missing version, but GetEntryAssembly returns null when
                // called from unmanaged hosts, which would throw here.
                return a.m.꼒() + Assembly.GetEntryAssembly().GetName().Version?.ToString() + a.m.껲() + Environment.OSVersion.ToString() + a.m.꼌() + Environment.MachineName + a.m.꼌() + iiCodigoCliente.ToString() + a.m.꼌() + NomeCliente + a.m.꼃();
            }
        }


        /// <summary>
        /// Verifica se a aplicação está no modo de desenvolvimento.
        /// </summary>
        public static Boolean isModoDesenv()
        {
            // A value of "sim" in the INI key turns the mode on; any other value or a missing key
            // leaves it off.
            String lsValor = Utils.getValorContabilINI("Desenvolvimento", "modo_desenv");

            Boolean lbModoDesenv = Utils.compararString(lsValor, "sim") == 0 ? true : false;

            return lbModoDesenv;
        }


        /// <summary>
        /// Verifica se a aplicação está no modo teste.
        /// </summary>
        public static Boolean isModoTeste()
        {
            String lsValor = Utils.getValorContabilINI("Teste", "modo_teste");

            // Same rule as modo_desenv, read from the Teste section instead.
            Boolean lbModoDesenv = Utils.compararString(lsValor, "sim") == 0 ? true : false;

            return lbModoDesenv;
        }


        /// <summary>
        /// Verifica se a aplicação está no modo de monitoria.
        /// </summary>
        public static Boolean isModoMonitoria()
        {
            // Unlike the other modes, monitoring mode is read from the registry rather than the
            // INI.
            String lsValor   = global::ServicoBackupNuvem.RegistroSistema.LerValor("monitoria", 1);
            Boolean lbModoDesenv = Utils.compararString(lsValor, "sim") == 0 ? true : false;

            return lbModoDesenv;
        }


        /// <summary>
        /// Retorna o texto da versão a ser exibdo nos forms.
        /// </summary>
        public static String getTextoVersao()
        {
            Boolean lbModoDesenv;
            Boolean lbModoTeste;

            lbModoDesenv = isModoDesenv();
            lbModoTeste = isModoTeste();


            /// Mensagens fixas
            String lsTexto = "Agente de Backup em Nuvem - Versão ";

            try
            {
                // Debug builds show the full four-part version and the server address in the form
                // titles.
                if (lbModoDesenv || lbModoTeste)
                {
                    /// Atualiza textos dos forms com versão completa e a url do servidor
                    lsTexto = lsTexto + getVersaoAtualCompleta() + " [DEBUG]";

                    String lsUrl = global::ServicoBackupNuvem.funcoesWeb.ObterUrlServidor();

                    if (!String.IsNullOrEmpty(lsUrl))
                    {
                        lsTexto = lsTexto + " " + lsUrl;
                    }
                }
                else
                {
                    lsTexto = lsTexto + getVersaoAtualSimples();
                }
            }
            catch
            {
                // If building the debug text fails, the short version is still shown so the title
                // is never left without a version.
                lsTexto = lsTexto + getVersaoAtualSimples();
            }

            return lsTexto;
        }


        /// <summary>
        /// Retorna a versão atual do assembly completa.
        /// </summary>
        public static String getVersaoAtualCompleta()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }
        

        /// <summary>
        /// Retorna a versão atual do assembly sem revisão e construção.
        /// </summary>
        public static String getVersaoAtualSimples()
        {
            // Only major.minor, for example "10.2", matching the format stored in the version
            // control table.
            Int32 liVersaoMajor = Assembly.GetEntryAssembly().GetName().Version.Major;

            return liVersaoMajor.ToString() + "." + Assembly.GetEntryAssembly().GetName().Version.Minor.ToString();
        }        
    }
}
