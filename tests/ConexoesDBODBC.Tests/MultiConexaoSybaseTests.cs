using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Threading.Tasks;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Util;
using Xunit;
using Antiga = ConexoesDBODBC.MultiConexaoSybase;
using Nova = ConexoesDBODBC.Sybase.MultiConexaoSybase;

// Runs against the Sybase stand-in (stubs/Sybase); rows 9100-9199 of BETHADBA.GEEMPRE are these tests'.
public class MultiConexaoSybaseTests : IDisposable
{
    readonly Nova conexao;
    readonly List<int> estados = new List<int>();

    public MultiConexaoSybaseTests()
    {
        SybaseStandIn.Start();
        conexao = new Nova(new ConnectionString(SybaseStandIn.Dsn, SybaseStandIn.Usuario, Segura(SybaseStandIn.Senha), "testes"));
        conexao.AlterouEstadoConexao = estados.Add;
        conexao.Conectar();
        conexao.ExecuteCommand(Sql("DELETE FROM BETHADBA.GEEMPRE WHERE CODI_EMP BETWEEN ? AND ?", 9100, 9199));
    }

    public void Dispose() { conexao.Desconectar(); }

    static SecureString Segura(string texto)
    {
        var segura = new SecureString();
        foreach (char c in texto) segura.AppendChar(c);
        return segura;
    }

    static ODBCManager Sql(string sql, params object[] valores)
    {
        var manager = new ODBCManager { CommandModel = sql, TableName = "GEEMPRE" };
        foreach (object valor in valores) manager.AddArgumentsValue("P", valor);
        return manager;
    }

    string Nome(int codigo)
    {
        DataTable dt = conexao.GetDataTable(Sql("SELECT NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", codigo));
        return dt.Rows.Count > 0 ? (string)dt.Rows[0]["NOME_EMP"] : null;
    }

    static Antiga ConectarAntiga(List<int> estados)
    {
        var antiga = new Antiga { alterouEstadoConexao = estados.Add };
        antiga.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "testes-antiga");
        return antiga;
    }

    [Fact]
    public void Conectar_ComConnectionStringOuComOsQuatroValores_EDesconectar()
    {
        Assert.Equal(new[] { 1 }, estados);
        Assert.True(conexao.IsConexaoAberta());
        Assert.NotNull(conexao.BDnumber);
        Assert.False(conexao.IsConexaoRemota);

        var outra = new Nova();
        outra.Conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "testes-2");
        Assert.True(outra.IsConexaoAberta());
        outra.Desconectar();
        Assert.False(outra.IsConexaoAberta());
    }

    [Fact]
    public void Conectar_ConnectionStringInvalida_Recusa()
    {
        var semUsuario = new Nova(new ConnectionString(SybaseStandIn.Dsn, "", Segura(SybaseStandIn.Senha), "testes"));
        Assert.Equal("Conexão inválida, verifique os parâmetros fornecidos.", Assert.Throws<Exception>(() => semUsuario.Conectar()).Message);
    }

    [Fact]
    public void GetDataTable_E_GetDataSet_LigamOsParametrosPelaOrdem()
    {
        DataTable dt = conexao.GetDataTable(Sql("SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP BETWEEN ? AND ?", 2, 9));
        Assert.Equal(1, dt.Rows.Count);
        Assert.Equal("COMERCIO EXEMPLO SA", dt.Rows[0]["NOME_EMP"]);
        DataSet ds = conexao.GetDataSet(Sql("SELECT CODI_EMP FROM BETHADBA.GEEMPRE WHERE NOME_EMP = ?", "EMPRESA MODELO LTDA"));
        Assert.Equal(1, ds.Tables["GEEMPRE"].Rows[0]["CODI_EMP"]);
    }

    [Fact]
    public void ExecuteCommand_E_UpdateDataTable_GravamNaBase()
    {
        Assert.Equal(1, conexao.ExecuteCommand(Sql("INSERT INTO BETHADBA.GEEMPRE (CODI_EMP, NOME_EMP) VALUES (?, ?)", 9101, "NOVA")));
        DataTable dt = conexao.GetDataTable(Sql("SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", 9101));
        dt.Rows[0]["NOME_EMP"] = "ALTERADA";
        conexao.UpdateDataTable(dt, Sql("SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE"));
        Assert.Equal("ALTERADA", Nome(9101));
    }

    [Fact]
    public void Transacao_CommitGrava_RollbackDesfaz_SemTransacaoRecusa()
    {
        Assert.True(conexao.BeginTransaction());
        conexao.ExecuteCommand(Sql("INSERT INTO BETHADBA.GEEMPRE (CODI_EMP, NOME_EMP) VALUES (?, ?)", 9102, "COMMIT"), true);
        Assert.True(conexao.CommitTransaction());
        Assert.True(conexao.BeginTransaction());
        conexao.ExecuteCommand(Sql("UPDATE BETHADBA.GEEMPRE SET NOME_EMP = ? WHERE CODI_EMP = ?", "ROLLBACK", 9102), true);
        Assert.Equal("ROLLBACK", conexao.GetDataTable(Sql("SELECT NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", 9102), true).Rows[0][0]);
        Assert.True(conexao.RollbackTransaction());
        Assert.Equal("COMMIT", Nome(9102));

        Assert.False(conexao.IsTransactionValid());
        Assert.Throws<ESocialTransactionException>(() => conexao.ExecuteCommand(Sql("DELETE FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", 9102), true));
        Assert.Throws<ESocialTransactionException>(() => conexao.CommitTransaction());
        Assert.Equal("COMMIT", Nome(9102));
    }

    [Fact]
    public void ConexoesDoUsuario_ContaAsDeleNaBase()
    {
        var outra = new Nova();
        outra.Conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "testes-contagem");
        try
        {
            conexao.IsDataCenter = true;
            Assert.True(conexao.QuantidadeConexoesUsuarioConectado(SybaseStandIn.Usuario) >= 2);
            Assert.True(conexao.VerificaUsuarioConectado(SybaseStandIn.Usuario));
            Assert.False(conexao.VerificaUsuarioConectado("ninguem"));
        }
        finally
        {
            outra.Desconectar();
        }
    }

    [Fact]
    public void Tamanho_PaginasVezesTamanhoDaPagina()
    {
        long banco = conexao.GetTamanhoBanco();
        Assert.True(banco > 0 && banco % 8192 == 0);
        Assert.True(conexao.GetTamanhoTotal() > banco);
    }

    [Fact]
    public async Task ConexaoFechada_ReconectaERefazOComando()
    {
        conexao.Desconectar();
        estados.Clear();
        var comando = Task.Run(() => conexao.ExecuteCommand(Sql("UPDATE BETHADBA.GEEMPRE SET NOME_EMP = NOME_EMP WHERE CODI_EMP = ?", 1)));
        if (await Task.WhenAny(comando, Task.Delay(60000)) != comando)
        {
            conexao.IsAbortarReconexao = true;
            Assert.Fail("reconnect loop did not end");
        }
        Assert.Equal(1, await comando);
        Assert.Equal(new[] { 3, 1, 4 }, estados);
    }

    [Fact]
    public void ClasseAntiga_ConectaConsultaExecutaEGuardaInicial()
    {
        var estadosAntiga = new List<int>();
        Antiga antiga = ConectarAntiga(estadosAntiga);
        Assert.Equal(2, antiga.getDadosSelect("SELECT CODI_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP < 3", "GEEMPRE").Rows.Count);
        Assert.True(antiga.executaSQL("UPDATE BETHADBA.GEEMPRE SET NOME_EMP = NOME_EMP WHERE CODI_EMP = 1"));
        Assert.False(antiga.executaSQL("UPDATE BETHADBA.GEEMPRE SET NOME_EMP = NOME_EMP WHERE CODI_EMP = -1"));
        var inicial = new Antiga.DadosGeInicial { isChave = "testes", isSecao = "d'agua", isUsuario = SybaseStandIn.Usuario, isValor = "primeiro" };
        antiga.setInicial(inicial);
        inicial.isValor = "segundo";
        antiga.setInicial(inicial);
        Assert.Equal("segundo", antiga.getInicial(inicial));
        antiga.desconectar();
        Assert.Equal(new[] { 1, 2 }, estadosAntiga);
    }

    [Fact]
    public void ClasseAntiga_TransacaoEEsquema()
    {
        Antiga antiga = ConectarAntiga(new List<int>());
        Assert.True(antiga.BeginTransaction());
        antiga.executaSQLWithTransaction("INSERT INTO BETHADBA.GEEMPRE (CODI_EMP, NOME_EMP) VALUES (9103, 'ANTIGA')");
        Assert.True(antiga.isTransactionValid());
        Assert.Equal(1, antiga.getDadosSelectWithTransaction("SELECT CODI_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = 9103", "GEEMPRE").Rows.Count);
        Assert.True(antiga.RollbackTransaction());
        Assert.Equal(0, antiga.getDadosSelect("SELECT CODI_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = 9103", "GEEMPRE").Rows.Count);
        DataTable esquema = antiga.getSchemaSelect("SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE", "GEEMPRE").Tables["GEEMPRE"];
        Assert.Equal(0, esquema.Rows.Count);
        Assert.Equal(2, esquema.Columns.Count);
        antiga.desconectar();
    }

    [Fact]
    public async Task ClasseAntiga_SemReconexaoAutomatica_AvisaAPerdaERelanca()
    {
        var estadosAntiga = new List<int>();
        Antiga antiga = ConectarAntiga(estadosAntiga);
        antiga.desconectar();
        Assert.ThrowsAny<Exception>(() => antiga.executaSQL("UPDATE BETHADBA.GEEMPRE SET NOME_EMP = NOME_EMP WHERE CODI_EMP = 1"));
        var consulta = Task.Run(() => antiga.getDadosSelectWithTransaction("SELECT CODI_EMP FROM BETHADBA.GEEMPRE", "GEEMPRE"));
        Assert.Same(consulta, await Task.WhenAny(consulta, Task.Delay(60000)));
        await Assert.ThrowsAnyAsync<Exception>(() => consulta);
        Assert.Equal(new[] { 1, 2, 3, 3 }, estadosAntiga);
    }

    [Fact]
    public void VerificaTipoConexao_DsnDoUsuario_LeOTipoNaChaveDoUsuario()
    {
        string dsn = "TesteUsuario" + Guid.NewGuid().ToString("N");
        string chave = @"SOFTWARE\ODBC\ODBC.INI\" + dsn;
        using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(chave))
            k.SetValue("tipoConexao", "2");
        try
        {
            Assert.True(conexao.VerificaTipoConexao(dsn));
        }
        finally
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(chave);
        }
    }
}
