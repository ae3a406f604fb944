/*
 * Reads a stored value from the database through the Sybase connection given to the constructor,
 * transforms it with krip.Dominios and posts it to the web service to recover a password. Executar
 * is the entry point: it calls ObterSenha, sends a non-empty result through
 * funcoesWeb.RecuperarSenha and turns every outcome into a Retorno. Server-side failures and
 * exceptions are logged in the database through that same connection.
 */
namespace ServicoBackupNuvem
{
    using BackupNuvem;
    using BackupNuvem.Banco;
    using BackupNuvem.Comum;
    using ConexoesDBODBC;
    using ConexoesDBODBC.Util;

    public class FuncaoRecuperarSenha
    {
        private MultiConexaoSybase conexao;
        private ControleBanco consultas;

        public FuncaoRecuperarSenha(MultiConexaoSybase conexaoBanco)
        {
            conexao = conexaoBanco;
            consultas = new ControleBanco(conexao);
        }

        /// <summary>
        /// Returns an empty string when the query yields no rows; otherwise the first row's value
        /// is passed through krip.Dominios with mode 2 using the key from krip.GeradorChave.
        /// </summary>
        public string ObterSenha()
        {
            string senha = string.Empty;

            // A key is generated on every call, even when the query returns no rows and the key is
            // never applied.
            var chave = krip.GeradorChave.gerarChave();

            ODBCManager comando = new ODBCManager();
            comando.CommandModel = a.m.껺();

            // The table is disposed when the block ends. Only the first row is read, so any extra
            // rows are ignored.
            using (var tabela = conexao.GetDataTable(comando, a.m.껕(), false))
            {
                if (tabela.Rows.Count > 0)
                {
                    senha = tabela.Rows[0][a.m.꼇()].ToString();
                    // The key is set on the static krip.Dominios right before use, so it must not be
                    // shared with another thread using a different key.
                    krip.Dominios.Chave = chave;
                    senha = krip.Dominios.Criptografar(senha, 2);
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
                // An empty result means the query found no rows, so no web call is made and only
                // the message is set on the returned Retorno.
                if (!string.IsNullOrEmpty(senha))
                {
                    retorno = funcoesWeb.RecuperarSenha(senha);
                    // On a reported failure the server's message is logged in full. The caller
                    // sees it only in development or test mode; otherwise a fixed message replaces
                    // it.
                    if (!retorno.ibSucesso)
                    {
                        ControleLog.inserirLogBanco(conexao, a.m.꼁() + retorno.isMensagemRetorno);
                        if (DadosAplicacao.isModoDesenv() || DadosAplicacao.isModoTeste())
                        {
                            retorno.isMensagemRetorno = a.m.꼀() + retorno.isMensagemRetorno;
                        }
                        else
                        {
                            retorno.isMensagemRetorno = a.m.꼎();
                        }
                    }
                }
                else
                {
                    retorno.isMensagemRetorno = a.m.꺚();
                }
            }
            catch (System.Net.WebException)
            {
                retorno = ControleLog.novoRetornoErroComLog(conexao, a.m.껽());
                retorno.iiCodigoAdicional = funcoesWeb.ErroConexao;
            }
            catch (System.Exception)
            {
                retorno = ControleLog.novoRetornoErroComLog(conexao, a.m.꼓());
            }

            return retorno;
        }
    }
}
