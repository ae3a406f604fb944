// Example program for the libraries 053 ConexoesDBODBC and 006 DatabaseIntegration: runs their jobs
// against a database reached by ODBC DSN (here the Sybase stand-in of stubs/Sybase, ". stubs/env.sh").
// Usage: mono ConexoesDBODBC.Example.exe [dsn user password]
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Security;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Util;
using DatabaseIntegration;
using Nova = ConexoesDBODBC.Sybase.MultiConexaoSybase;
using Antiga = ConexoesDBODBC.MultiConexaoSybase;

[Table("GEEMPRE", Schema = "BETHADBA")]
public class Empresa
{
    [Key, Column("CODI_EMP")] public int Codigo { get; set; }
    [Column("NOME_EMP")] public string Nome { get; set; }
}

static class Program
{
    static ODBCManager Comando(string sql, params object[] valores)
    {
        var manager = new ODBCManager { CommandModel = sql, TableName = "GEEMPRE" };
        for (int i = 0; i < valores.Length; i++) manager.AddArgumentsValue("P" + i, valores[i]);
        return manager;
    }

    static string Nome(Nova conexao, int codigo)
    {
        var dt = conexao.GetDataTable(Comando("SELECT NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", codigo));
        return dt.Rows.Count > 0 ? dt.Rows[0]["NOME_EMP"].ToString() : "(nenhuma)";
    }

    static void Main(string[] args)
    {
        string dsn = args.Length > 2 ? args[0] : "Contabil", usuario = args.Length > 2 ? args[1] : "dba", senha = args.Length > 2 ? args[2] : "sql";
        var segura = new SecureString();
        foreach (char c in senha) segura.AppendChar(c);

        var conexao = new Nova(new ConnectionString(dsn, usuario, segura, "exemplo"));
        conexao.AlterouEstadoConexao = estado => Console.WriteLine("estado da conexão: " + estado);
        conexao.Conectar();
        conexao.ExecuteCommand(Comando("DELETE FROM BETHADBA.GEEMPRE WHERE CODI_EMP IN (?, ?)", 900, 901));
        Console.WriteLine("base número " + conexao.BDnumber + ", remota: " + conexao.IsConexaoRemota);
        foreach (DataRow r in conexao.GetDataTable(Comando("SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP < ? ORDER BY CODI_EMP", 900)).Rows)
            Console.WriteLine("empresa " + r["CODI_EMP"] + ": " + r["NOME_EMP"]);
        Console.WriteLine("incluídas: " + conexao.ExecuteCommand(Comando("INSERT INTO BETHADBA.GEEMPRE (CODI_EMP, NOME_EMP) VALUES (?, ?)", 900, "EXEMPLO")));
        var tabela = conexao.GetDataTable(Comando("SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", 900));
        tabela.Rows[0]["NOME_EMP"] = "EXEMPLO ALTERADO";
        conexao.UpdateDataTable(tabela, Comando("SELECT CODI_EMP, NOME_EMP FROM BETHADBA.GEEMPRE"));
        Console.WriteLine("após UpdateDataTable: " + Nome(conexao, 900));
        conexao.BeginTransaction();
        conexao.ExecuteCommand(Comando("UPDATE BETHADBA.GEEMPRE SET NOME_EMP = ? WHERE CODI_EMP = ?", "DESFEITO", 900), true);
        conexao.RollbackTransaction();
        Console.WriteLine("após RollbackTransaction: " + Nome(conexao, 900));
        conexao.BeginTransaction();
        conexao.ExecuteCommand(Comando("DELETE FROM BETHADBA.GEEMPRE WHERE CODI_EMP = ?", 900), true);
        conexao.CommitTransaction();
        Console.WriteLine("após CommitTransaction: " + Nome(conexao, 900));
        Console.WriteLine("conexões de " + usuario + ": " + conexao.QuantidadeConexoesUsuarioConectado(usuario));
        Console.WriteLine("tamanho da base: " + conexao.GetTamanhoBanco() + " bytes");
        conexao.Desconectar();
        var outra = new Nova();
        outra.Conectar(dsn, usuario, senha, "exemplo-2");
        Console.WriteLine("segunda conexão aberta: " + outra.IsConexaoAberta());
        outra.Desconectar();

        var antiga = new Antiga();
        antiga.conectar(dsn, usuario, senha, "exemplo-antiga");
        Console.WriteLine("classe antiga, empresas: " + antiga.getDadosSelect("SELECT CODI_EMP FROM BETHADBA.GEEMPRE", "GEEMPRE").Rows.Count);
        Console.WriteLine("classe antiga, executaSQL: " + antiga.executaSQL("UPDATE BETHADBA.GEEMPRE SET NOME_EMP = NOME_EMP WHERE CODI_EMP = 1"));
        var inicial = new Antiga.DadosGeInicial { isChave = "exemplo", isSecao = "execucao", isUsuario = usuario, isValor = DateTime.Now.ToString("s") };
        antiga.setInicial(inicial);
        Console.WriteLine("GEINICIAL exemplo/execucao: " + antiga.getInicial(inicial));
        antiga.desconectar();

        var contexto = new DbContext(dsn, usuario, segura, "exemplo-orm", false);
        contexto.ConnectDatabase();
        var empresas = new DbSet<Empresa>(contexto);
        empresas.InsertOrUpdate(new Empresa { Codigo = 901, Nome = "ORM" });
        empresas.InsertOrUpdate(new Empresa { Codigo = 901, Nome = "ORM ALTERADA" });
        Console.WriteLine("DbSet: " + empresas.Get(e => e.Codigo == 901).Count + " linha, primeira: " + empresas.GetFirstOrDefault(e => e.Codigo == 901).Nome);
        Console.WriteLine("DbSet.Delete: " + empresas.Delete(e => e.Codigo == 901));
        contexto.DisconnectDatabase();
    }
}
