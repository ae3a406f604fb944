namespace ServicoBackupNuvem
{
    using BackupNuvem;
    using BackupNuvem.Banco;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;

    /// <summary>
    /// Reads the stored password from the database and sends it to the cloud server for recovery.
    /// </summary>
    public class FuncaoRecuperarSenha
    {
        private MultiConexaoSybase conexao;
        private ConsultasBackup consultas;

        public FuncaoRecuperarSenha(MultiConexaoSybase conexaoBanco)
        {
            conexao = conexaoBanco;
            consultas = new ConsultasBackup(conexao);
        }

        /// <summary>
        /// Returns an empty string when the query yields no rows; otherwise the first row's value
        /// is passed through Cifra with mode 2 using the key from Credenciais.
        /// </summary>
        public string ObterSenha()
        {
            string senha = string.Empty;

            var chave = Credenciais.ObterChave();

            ODBCManager comando = new ODBCManager();
            comando.CommandModel = a.m.껺();

            using (var tabela = conexao.GetDataTable(comando, a.m.껕(), false))
            {
                if (tabela.Rows.Count > 0)
                {
                    senha = tabela.Rows[0][a.m.꼇()].ToString();
                    // The key is set on the static Cifra right before use, so it must not be
                    // shared with another thread using a different key.
                    Cifra.Chave = chave;
                    senha = Cifra.Processar(senha, 2);
                }
            }

            return senha;
        }

        public Retorno Executar()
        {
            Retorno retorno = new Retorno();
            try
            {
                string senha = this.ObterSenha();
                // With no stored password, no request is made and the result stays unsuccessful
                // with an explanatory message.
                if (!string.IsNullOrEmpty(senha))
                {
                    retorno = funcoesWeb.RecuperarSenha(senha);
                    if (!retorno.Sucesso)
                    {
                        Log.Registrar(conexao, a.m.꼁() + retorno.Mensagem);
                        // Only debug or test mode shows the server's own message; production gets
                        // a fixed message, and the server text is always logged either way.
                        if (Configuracao.ModoDepuracao() || Configuracao.ModoTeste())
                        {
                            retorno.Mensagem = a.m.꼀() + retorno.Mensagem;
                        }
                        else
                        {
                            retorno.Mensagem = a.m.꼎();
                        }
                    }
                }
                else
                {
                    retorno.Mensagem = a.m.꺚();
                }
            }
            catch (System.Net.WebException)
            {
                retorno = Log.Erro(conexao, a.m.껽());
                // Network failures carry ErroConexao so callers can tell them apart from other
                // errors.
                retorno.Codigo = funcoesWeb.ErroConexao;
            }
            catch (System.Exception)
            {
                retorno = Log.Erro(conexao, a.m.꼓());
            }

            return retorno;
        }
    }
}
