using System;
using System.Xml.Linq;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

// The XML and JSON building of ControleXml against the Sybase stand-in.
public class SolbenorESocialTests
{
    class ControleXmlTeste : ControleXml
    {
        public string Ajustar(JObject json, string sql) { return AjustarJsonBloco(json, sql); }
    }

    static ControleXmlTeste NovoControleXml(params DadosColuna[] colunas)
    {
        SybaseStandIn.Start();
        using (var k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources"))
            k.SetValue(SybaseStandIn.Dsn, "PostgreSQL Unicode");
        var conexao = new MultiConexaoSybase();
        conexao.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "SolbenorESocialTests");
        var tabela = new DadosTabela { isNomeXml = "tabela" };
        tabela.iListaColunas.AddRange(colunas);
        return new ControleXmlTeste { iConexao = conexao, iDadosAcao = new DadosAcao { iDadosTabela = tabela } };
    }

    [Fact]
    public void AjustarJsonBlocoNaoTrocaParteDeUmNomeMaiorPorUmNomeMenor()
    {
        var json = new JObject { { "COD", "1" }, { "CODIGO", "25" } };
        Assert.Equal("SELECT * FROM T WHERE CODIGO = 25 AND FILIAL = 1", new ControleXmlTeste().Ajustar(json, "SELECT * FROM T WHERE CODIGO = :CODIGO AND FILIAL = :COD"));
    }

    [Fact]
    public void MontarXmlFechaATagQuandoAPrimeiraColunaEElemento()
    {
        var xml = NovoControleXml(new DadosColuna { nomeColuna = "ATRIB", nomeNodeXml = "atrib", ibAtributoXml = true },
            new DadosColuna { nomeColuna = "ELEM", nomeNodeXml = "elem" });
        try
        {
            xml.MontarXml("SELECT 'texto' AS ELEM", out string retorno);
            Assert.Equal("texto", XDocument.Parse(retorno).Root.Element("tabela").Element("elem").Value);
        }
        finally { xml.iConexao.desconectar(); }
    }

    [Fact]
    public void MontarXmlAceitaColunaBinariaNula()
    {
        var xml = NovoControleXml(new DadosColuna { nomeColuna = "BIN", nomeNodeXml = "bin" });
        try
        {
            Assert.Equal(BuildXMLResult.HasRows, xml.MontarXml("SELECT CAST(NULL AS BYTEA) AS BIN", out string retorno));
            Assert.Equal("", XDocument.Parse(retorno).Root.Element("tabela").Element("bin").Value);
        }
        finally { xml.iConexao.desconectar(); }
    }
}
