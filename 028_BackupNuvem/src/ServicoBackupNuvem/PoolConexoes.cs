namespace ServicoBackupNuvem
{
    using BackupNuvem;
    using ConexoesDBODBC;

    /// <summary>
    /// The database connection of a command-line send (written from its caller,
    /// FuncoesBanco.EnviarBackup): Criar connects to the DSN given as "conexao" with the service's
    /// user and makes it the process connection (ControleThreads).
    /// </summary>
    public class PoolConexoes
    {
        public void Criar()
        {
            MultiConexaoSybase loConexao = new MultiConexaoSybase();
            loConexao.conectar(DadosAplicacao.isConexao, DadosAplicacao.USUARIO_BANCO, DadosAplicacao.SENHA_BANCO, "Envio de arquivo");
            ControleThreads.inicializarConexao(loConexao);
        }
    }
}
