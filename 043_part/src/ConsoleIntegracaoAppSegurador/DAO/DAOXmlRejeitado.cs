namespace ConsoleIntegracaoAppSegurador.DAO
{
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using ConsoleIntegracaoAppSegurador.Historico;

    /// <summary>
    /// Stores an XML the import could not save (DAOEspecialista.GravarXml), with its time, for
    /// later handling. The command is in TextosFiltro (not in the project); the values are bound as parameters.
    /// </summary>
    public class DAOXmlRejeitado
    {
        private readonly MultiConexaoSybase conexao;

        public DAOXmlRejeitado(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void Gravar(XmlRejeitado rejeitado)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosFiltro.SqlGravarXmlRejeitado(), TableName = TextosFiltro.TabelaXmlRejeitado() };
            comando.AddArgumentsValue(TextosFiltro.ParametroData(), rejeitado.Data);
            comando.AddArgumentsValue(TextosFiltro.ParametroXml(), rejeitado.Xml);
            this.conexao.ExecuteCommand(comando, false);
        }
    }
}
