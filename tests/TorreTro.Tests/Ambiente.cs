using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using atendimento;
using ConexoesDBODBC.Sybase;
using Microsoft.Win32;

// What the service's tests share: a registry of their own (Mono's file registry in a folder of this
// run, so no other test assembly sees the keys written here), the database stand-in with the agent
// logging in as the stand-in's user, and the agent's registry set to its data source.
public static class Ambiente
{
    public static readonly string Registro = Path.Combine(Path.GetTempPath(), "torretro-tests-registry-" + Guid.NewGuid().ToString("N"));

    static Ambiente()
    {
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Registro);
        SybaseStandIn.Start();
        DadosConexao.isUsuario = SybaseStandIn.Usuario;
        DadosConexao.isSenha = SybaseStandIn.Senha;
        Instalar(SybaseStandIn.Dsn);
    }

    public static void Iniciar() { }

    /// <summary>The agent's key naming the connection, and that data source among the ODBC ones.</summary>
    public static void Instalar(string conexao)
    {
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources"))
            k.SetValue(SybaseStandIn.Dsn, "PostgreSQL Unicode");
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\AgenteDorleVex"))
            k.SetValue("NomeConexao", conexao);
    }

    public static MultiConexaoSybase Conectar()
    {
        MultiConexaoSybase conexao = new MultiConexaoSybase();
        conexao.Conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "TorreTro.Tests");
        return conexao;
    }

    public static DataTable Consulta(string sql)
    {
        using (OdbcConnection c = new OdbcConnection("DSN=" + SybaseStandIn.Dsn + ";UID=" + SybaseStandIn.Usuario + ";PWD=" + SybaseStandIn.Senha))
        using (OdbcDataAdapter a = new OdbcDataAdapter(sql, c))
        {
            DataTable t = new DataTable();
            a.Fill(t);
            return t;
        }
    }

    public static object Valor(string sql)
    {
        DataTable t = Consulta(sql);
        return t.Rows.Count == 0 ? null : t.Rows[0][0];
    }

    public static void Executar(string sql)
    {
        using (OdbcConnection c = new OdbcConnection("DSN=" + SybaseStandIn.Dsn + ";UID=" + SybaseStandIn.Usuario + ";PWD=" + SybaseStandIn.Senha))
        using (OdbcCommand cmd = new OdbcCommand(sql, c))
        {
            c.Open();
            cmd.ExecuteNonQuery();
        }
    }
}
