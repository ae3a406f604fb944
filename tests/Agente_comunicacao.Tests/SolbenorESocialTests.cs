using System;
using System.Xml.Linq;
using atendimento;
using atendimento.Enums;
using atendimento.Solbenor;
using ConexoesDBODBC;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

// The XML and JSON building of ControleXml against the Sybase stand-in, and the GarveLia addresses
// that SolbenorEnvironment reads from the Solbenor registry key.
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

    [Fact]
    public void AmbienteSemEnderecoDeSessaoUsaOEnderecoBaseDoRegistro()
    {
        // The environment reads the Solbenor key once per process: a base address (a closed port
        // of this machine), without a session address, is there at that first read and removed
        // after it.
        const string chave = @"SOFTWARE\Domínio Sistemas Ltda.\DorleVex\Solbenor", endereco = "http://127.0.0.1:9/";
        bool existia;
        using (var k = Registry.LocalMachine.OpenSubKey(chave))
            existia = k != null;
        using (var k = Registry.LocalMachine.CreateSubKey(chave))
            k.SetValue("baseAddress", endereco);
        try
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SolbenorEnvironment).TypeHandle);
        }
        finally
        {
            if (existia)
            {
                using (var k = Registry.LocalMachine.OpenSubKey(chave, true))
                    k.DeleteValue("baseAddress", false);
            }
            else
            {
                Registry.LocalMachine.DeleteSubKeyTree(chave, false);
            }
        }
        Assert.Equal(endereco, SolbenorEnvironment.baseAddress);
        Assert.Equal(endereco, SolbenorEnvironment.sessionBaseAddress);
    }
}
