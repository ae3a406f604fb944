using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Security;
using DatabaseIntegration;
using Xunit;

[Table("GEEMPRE", Schema = "BETHADBA")]
public class Empresa
{
    [Key, Column("CODI_EMP")] public int Codigo { get; set; }
    [Column("NOME_EMP")] public string Nome { get; set; }
}

// Runs against the Sybase stand-in (stubs/Sybase); rows 9200-9299 of BETHADBA.GEEMPRE are these tests'.
public class DbSetTests : IDisposable
{
    readonly DbContext contexto;
    readonly DbSet<Empresa> empresas;

    public DbSetTests()
    {
        SybaseStandIn.Start();
        var senha = new SecureString();
        foreach (char c in SybaseStandIn.Senha) senha.AppendChar(c);
        contexto = new DbContext(SybaseStandIn.Dsn, SybaseStandIn.Usuario, senha, "testes-orm", false);
        contexto.ConnectDatabase();
        empresas = new DbSet<Empresa>(contexto);
        empresas.Delete("CODI_EMP BETWEEN 9200 AND 9299");
    }

    public void Dispose() { contexto.DisconnectDatabase(); }

    [Fact]
    public void InsertOrUpdate_IncluiEDepoisAltera()
    {
        empresas.InsertOrUpdate(new Empresa { Codigo = 9201, Nome = "ORM" });
        empresas.InsertOrUpdate(new Empresa { Codigo = 9201, Nome = "ORM ALTERADA" });
        Assert.Equal("ORM ALTERADA", Assert.Single(empresas.Get(e => e.Codigo == 9201)).Nome);
    }

    [Fact]
    public void Get_E_GetFirstOrDefault_TraduzemOPredicado()
    {
        int codigo = 2;
        Assert.Equal("COMERCIO EXEMPLO SA", empresas.GetFirstOrDefault(e => e.Codigo == codigo).Nome);
        Assert.Equal(new[] { 2 }, empresas.Get(e => e.Codigo != 1 && e.Nome == "COMERCIO EXEMPLO SA").Select(e => e.Codigo));
        Assert.Null(empresas.GetFirstOrDefault(e => e.Nome == "D'AGUA"));
    }

    [Fact]
    public void Get_TraduzMaiorMenorNuloEPropriedadeDeObjeto()
    {
        empresas.InsertOrUpdate(new Empresa { Codigo = 9203, Nome = "COM NOME" });
        empresas.InsertOrUpdate(new Empresa { Codigo = 9204 });
        var modelo = new Empresa { Codigo = 9203 };
        Assert.Equal(new[] { 9203, 9204 }, empresas.Get(e => e.Codigo >= 9203 && e.Codigo < 9205).Select(e => e.Codigo).OrderBy(c => c));
        Assert.Equal(9204, Assert.Single(empresas.Get(e => e.Codigo >= 9203 && e.Codigo <= 9204 && e.Nome == null)).Codigo);
        Assert.Equal("COM NOME", empresas.GetFirstOrDefault(e => e.Codigo == modelo.Codigo).Nome);
    }

    [Fact]
    public void Delete_UmaLinhaDaTrue_NenhumaDaFalse()
    {
        empresas.InsertOrUpdate(new Empresa { Codigo = 9202, Nome = "APAGAR" });
        Assert.True(empresas.Delete(e => e.Codigo == 9202));
        Assert.False(empresas.Delete(e => e.Codigo == 9202));
    }
}
