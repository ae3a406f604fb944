using System.Collections.Generic;
using System.Data.Odbc;
using UteisExports472;
using Xunit;

/// <summary>Através do substituto do Sybase (stubs/Sybase).</summary>
public class TabelasExclusaoTests
{
    [Fact]
    public void RecriaTabelasDeExclusaoNoBanco()
    {
        SybaseStandIn.Start();
        Assert.Equal("Tabelas incluídas com sucesso", InterfaceDLL.SetTabelasExclusao(SybaseStandIn.Dsn));

        var tabelas = new List<string>();
        using (var conexao = new OdbcConnection("Dsn=" + SybaseStandIn.Dsn + ";UID=" + SybaseStandIn.Usuario + ";PWD=" + SybaseStandIn.Senha))
        {
            conexao.Open();
            using (var leitor = new OdbcCommand("SELECT TABELA FROM BETHADBA.GETABELAS_EXCLUSAO_EMPRESA ORDER BY ORDEM", conexao).ExecuteReader())
                while (leitor.Read()) tabelas.Add(leitor.GetString(0));
        }
        Assert.Equal("GEEMPRE", tabelas[0]);
        Assert.Contains("EFCLIENTES", tabelas);
        Assert.True(tabelas.IndexOf("FOEMPREGADOS") > 0 && tabelas.IndexOf("FOEMPREGADOS") < tabelas.IndexOf("FOAFASTAMENTOS"));
        Assert.Equal(tabelas.Count, new HashSet<string>(tabelas).Count);

        Assert.StartsWith("Error: ", InterfaceDLL.SetTabelasExclusao("DsnInexistente"));
    }

    [Fact]
    public void IncluiTabelaComCodiEmpECodiEmpDiferenca()
    {
        SybaseStandIn.Start();
        string tabela = "TESTE_" + System.Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
        using (var conexao = new OdbcConnection("Dsn=" + SybaseStandIn.Dsn + ";UID=" + SybaseStandIn.Usuario + ";PWD=" + SybaseStandIn.Senha))
        {
            conexao.Open();
            new OdbcCommand("CREATE TABLE BETHADBA." + tabela + " (CODI_EMP integer, CODI_EMP_DIFERENCA integer)", conexao).ExecuteNonQuery();
            try
            {
                Assert.Equal("Tabelas incluídas com sucesso", InterfaceDLL.SetTabelasExclusao(SybaseStandIn.Dsn));
                var comando = new OdbcCommand("SELECT COUNT(*) FROM BETHADBA.GETABELAS_EXCLUSAO_EMPRESA WHERE TABELA = ?", conexao);
                comando.Parameters.AddWithValue("tabela", tabela);
                Assert.Equal(1L, System.Convert.ToInt64(comando.ExecuteScalar()));
            }
            finally
            {
                new OdbcCommand("DROP TABLE BETHADBA." + tabela, conexao).ExecuteNonQuery();
                var limpeza = new OdbcCommand("DELETE FROM BETHADBA.GETABELAS_EXCLUSAO_EMPRESA WHERE TABELA = ?", conexao);
                limpeza.Parameters.AddWithValue("tabela", tabela);
                limpeza.ExecuteNonQuery();
            }
        }
    }
}
