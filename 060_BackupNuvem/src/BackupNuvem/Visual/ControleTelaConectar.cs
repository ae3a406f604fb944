using System;
using System.IO;
using Microsoft.Win32;
using BackupNuvem.Comum;
using BackupNuvem.Banco;
using Criptografia;
using ServicoBackupNuvem;
using 꺢;

namespace BackupNuvem.Visual
{
    /// <summary>
    /// Controle das operações da tela de conectar
    /// </summary>
    public class ControleTelaConectar
    {
        #region Propriedades
        /// <summary>
        /// Objeto da tela de conectar na base sybase
        /// </summary>
        public FormConectar iFormConectar;
        /// <summary>
        /// Objeto controle da aplicação
        /// </summary>
        private ControleAplicacao iControleAplicacao;
        #endregion Propriedades

        /// <summary>
        /// Construtor da classe
        /// </summary>
        public ControleTelaConectar(ControleAplicacao aControleAplicacao)
        {
            // Salva referencia controle aplicação
            iControleAplicacao = aControleAplicacao;

            // The form gets both controllers so its events can call back into the application and
            // this screen.
            iFormConectar = new FormConectar(aControleAplicacao, this);
        }
        /// <summary>
        /// Método responsável por finalizar os processamentos da tela
        /// </summary>
        public void finalizar()
        {
            // The last connection is saved before the form closes, while the combo text can still
            // be read.
            gravaUltimaConexao();
            
            iFormConectar.Close();
        }
        /// <summary>
        /// Método responsável por ler as conexões DSN do ODBC
        /// </summary>
        /// <returns>Retorno true-false</returns>
        public Retorno lerConexoes()
        {
            Retorno loRetorno = new Retorno(true);
            string[] lasConexoes = RegistroSistema.ObterFontesDados();

            // Without any ODBC data source, start-up fails here and no connection can be chosen.
            if (lasConexoes.Length > 0)
            {
                iFormConectar.cmbConexoes.Items.AddRange(lasConexoes);
                // Carrega a última conexão utilizada no Agente, caso exista
                string lsConexao = RegistroSistema.LerValor("conexao", 2);
                // Caso o primeiro registro não exista verifica se existe nas temporárias
                if (string.IsNullOrEmpty(lsConexao))
                    lsConexao = RegistroSistema.LerValor("conexao", 1);
                // Caso não exista no registro, verifica se alguma conexão foi utilizada nas aplicações de contabil/fiscal e carrega como padrão.
                if (string.IsNullOrEmpty(lsConexao))
                    lsConexao = lerConexaoINI();

                if (!string.IsNullOrEmpty(lsConexao))
                    loRetorno = iFormConectar.selecionarConexao(lsConexao);
                else
                    iFormConectar.cmbConexoes.SelectedIndex = 0;
            }
            else
                loRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Não há nenhuma conexão Sybase 16 de sistema cadastrada!");

            return loRetorno;
        }
        /// <summary>
        /// Método para gravar a última conexão utilizada, sem que seja necessário verificar se o login foi realizado
        /// </summary>
        public void gravaUltimaConexao() 
        {
            try 
            {
                // Grava última conexão utilizada, caso performe o login no mesmo instante em outro processo ele pode resetar esse valor para o nulo
                using (RegistryKey loReg = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Fornecedor Exemplo Ltda.\\BackupNuvem"))
                {
                    // This writes only the "conexao" name under the key, and whatever the combo
                    // shows is stored, even before a successful login.
                    loReg.SetValue("conexao", iFormConectar.cmbConexoes.Text);
                }
            }
            catch (Exception e)
            {
                ControleLog.inserirLogTXT("Erro ao gravar a conexão temporária: " + e.Message);
            }
        }
        /// <summary>
        /// Método para selecionar a conexão na combobox da tela de conexões
        /// </summary>
        /// <param name="asConexao"></param>
        /// <returns>Retorno</returns>
        public Retorno selecionarConexao(string asConexao)
        {
            return iFormConectar.selecionarConexao(asConexao);
        }
        /// <summary>
        /// Método que retorna o valor da conexão selecionada
        /// </summary>
        /// <returns>Uma string contendo o valor da conexão selecionada</returns>
        public string getConexaoSelecionada()
        {
            return iFormConectar.cmbConexoes.Text;
        }
        /// <summary>
        /// Método responsável por ler a conexão default do INI (como fallback)
        /// </summary>
        /// <returns>Conexão padrão utilizada pela última aplicação contabil/fiscal</returns>
        private string lerConexaoINI()
        {
            string path = "";
            string lsConexaoINI = "";

            // A missing INI returns an empty string, which the caller treats as "no saved
            // connection".
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Garrovio\contabil.ini";

            if (File.Exists(path))
            {
                ArquivoIni parser = new ArquivoIni(path);
                lsConexaoINI = parser.LeValor("Banco", "conectar");
            }

            return lsConexaoINI;
        }
        /// <summary>
        /// Abrir a tela de login do Agente
        /// </summary>
        public void abrirTela()
        {
            iFormConectar.Show();
            iFormConectar.Activate();
        }

        /// <summary>
        /// Método responsável por fazer o login do usuário no Agente
        /// </summary>
        /// <returns>Retorno true-false</returns>
        public Retorno login()
        {
            DadosAplicacao.isConexao = getConexaoSelecionada();
            // The connection is saved before the login checks, so it is kept even when the
            // password turns out to be wrong.
            gravaUltimaConexao();

            Retorno loRetorno = new Retorno();
            // After an automatic start the connection is already open and validated, so only the
            // manager password is checked.
            if (iControleAplicacao.ibIniciadoAutomatico)
            {
                loRetorno = verificarSenhaGerente();
            }
            else
            {

                // Verifica se o banco proporciona uma conexão com os parâmetros passados
                loRetorno = iControleAplicacao.conectar();

                // Verifica se a senha do usuário GERENTE está correta
                if (loRetorno.ibSucesso)
                    loRetorno = verificarSenhaGerente();

                // Verifica versões do servidor e banco de dados e verifica a estação atual está vinculada
                if (loRetorno.ibSucesso)
                    loRetorno = iControleAplicacao.validaConexao();

              
                

                // The update flags reset only runs after a fully validated login, so a failed
                // login leaves them untouched.
                if (loRetorno.ibSucesso)
                    loRetorno = iControleAplicacao.resetarPropriedadesAtualizacaoAutomatica();
            }
            return loRetorno;
        }

        /// <summary>
        /// Verifica se a senha do usuário GERENTE está correta para realizar a conexão com o banco de dados
        /// </summary>
        /// <returns>Retorno</returns>
        public Retorno verificarSenhaGerente()
        {
            Retorno loRetorno = new Retorno(true);

            try
            {
                int liRetorno;
                byte[] lUBytesCriptografia;
                string IsSenhaCriptografada;
                string IsSenha;

                IsSenha = iFormConectar.txtSenha.Text;
                // Poe a senha em caracteres minusculos
                IsSenha = IsSenha.ToLower();

                // Define uma chave para criptografar a senha
                lUBytesCriptografia = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
                IsSenhaCriptografada = CriptografiaPB.ajustaChaveUsuario(lUBytesCriptografia);

                IsSenha = CriptografiaAES.criptografarAESBase64(IsSenha, IsSenhaCriptografada, false);

                // Verifica se o gerente pode logar com a senha informada
                liRetorno = InteracaoGarrovio05.conectar(DadosAplicacao.isConexao, "GERENTE", IsSenha, 16);

                // A return of 1 means the login worked; that check connection is closed right away
                // because it only proves the password.
                if (liRetorno == 1)
                {
                    InteracaoGarrovio05.desconectar();
                    loRetorno.ibSucesso = true;
                }
                // Verifica se uma senha no formato antigo pode logar no Agente
                else
                {
                    // The legacy format uses the raw text padded to 40 spaces, lowercased,
                    // encrypted as windows-1252 and then with characters swapped.
                    IsSenha = iFormConectar.txtSenha.Text;
                    // This sets the same shared static key that the legacy encryption reads.
                    CriptografiaPB.ibytes = lUBytesCriptografia;
                    IsSenha = IsSenha.PadRight(40, ' ');
                    IsSenha = CriptografiaPB.criptografar(IsSenha.ToLower(), 1, "windows-1252");
                    IsSenha = CriptografiaPB.trocaCaracteres(IsSenha);

                    liRetorno = InteracaoGarrovio05.conectar(DadosAplicacao.isConexao, "GERENTE", IsSenha, 16);
                    if (liRetorno == 1)
                    {
                        InteracaoGarrovio05.desconectar();
                        loRetorno.ibSucesso = true;
                    }
                    else
                        loRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Senha inválida para o usuário 'GERENTE'.");
                }
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iControleAplicacao.iConexao, "Ocorreu um erro desconhecido ao verificar a senha do 'GERENTE'.", e);
            }

            return loRetorno;
        }

        /// <summary>
        /// Finalizar a aplicação, uma vez que no momento não ocorreu o login
        /// </summary>
        public void cancelar()
        {
            // After an automatic start, cancelling only hides the form because the agent keeps
            // running in the tray; otherwise the application is finished.
            if (iControleAplicacao.ibIniciadoAutomatico)
                iFormConectar.Hide();
            else
                finalizar();
        }

        /// <summary>
        /// Método utilizado para habilitar/desabilitar a combo através de outro objeto da aplicação
        /// </summary>
        /// <param name="abHabilita">True - Habilita, False - Desabilita</param>
        public void habilitaComboConexoes(bool abHabilita)
        {
            iFormConectar.cmbConexoes.Enabled = abHabilita;
        }
    }
}
