using System.Text.RegularExpressions;
using ParserExports;
using Xunit;

// The exports keep static state, as the host's DLL does, so every test clears what it uses.
public class InterfaceDLLTests
{
    [Fact]
    public void SeparaAuditoriasPorDiagnosticoIgnorandoNivelAcessoria()
    {
        InterfaceDLL.limpaDados();
        string json = "[{\"auditoriaId\":10,\"nivel\":1,\"processoId\":100,\"diagnostico\":\"R\"},{\"auditoriaId\":11,\"nivel\":2,\"processoId\":101,\"diagnostico\":\"G\"},"
            + "{\"auditoriaId\":12,\"nivel\":5,\"processoId\":102,\"diagnostico\":\"R\"},{\"auditoriaId\":13,\"nivel\":1,\"diagnostico\":\"Y\"},{\"auditoriaId\":14,\"nivel\":1,\"diagnostico\":\"W\"}]";

        Assert.Equal(1, InterfaceDLL.deserializeObject(json));
        Assert.Equal(1, InterfaceDLL.getCountErro());
        Assert.Equal(1, InterfaceDLL.getCounntBeneficio());
        Assert.Equal(1, InterfaceDLL.getCountAdvertencia());
        Assert.Contains("\"auditoriaId\":10", InterfaceDLL.getAuditoriaErro());
        Assert.Contains("\"auditoriaId\":14", InterfaceDLL.getAuditoriaRelatorio());
        Assert.Equal("100 101 102   ", InterfaceDLL.getListaCodigoProcesso());
        Assert.Equal("10 11 12 13 14 ", InterfaceDLL.getListaCodigoDetalheAuditoria());
        Assert.Equal(-1, InterfaceDLL.deserializeObject("[{nao e json"));
        InterfaceDLL.limpaDados();
        Assert.Equal("[]", InterfaceDLL.getAuditoriaErro());
    }

    [Fact]
    public void TrocaCabecalhosPelosDadosInformados()
    {
        InterfaceDLL.limpaListaCabecalho();
        InterfaceDLL.setDadosCabecalho("cod", "Código");
        InterfaceDLL.setDadosCabecalho("nome", "Nome do cliente");

        string json = InterfaceDLL.replaceCabecalho("{\"cabecalho\":[\"cod\",\"nome\",\"x\"],\"dados\":[[1,\"a\"],[2,\"b\"]]}");

        Assert.Equal("{\"cabecalho\":[\"Código\",\"Nome do cliente\",\"x\"],\"dados\":[[1,\"a\"],[2,\"b\"]]}", json);
        InterfaceDLL.limpaListaCabecalho();
    }

    [Fact]
    public void ConcatenaValoresLongosAteLimpar()
    {
        InterfaceDLL.limpaValoresConcatenar();
        InterfaceDLL.setValorConcatenar(new string('a', 40000));
        InterfaceDLL.setValorConcatenar("fim");

        Assert.Equal(40003, InterfaceDLL.getValoresConcatenados().Length);
        InterfaceDLL.limpaValoresConcatenar();
        Assert.Equal("", InterfaceDLL.getValoresConcatenados());
    }

    [Fact]
    public void MontaWhereComInParaListasEIgualParaValorUnico()
    {
        string where = InterfaceDLL.getWhere("{\"clausula\":[{\"coluna\":\"codi_emp\",\"valor\":[1,2,3]},{\"coluna\":\"ano\",\"valor\":[2024]},{\"coluna\":\"nome\",\"valor\":\"'x'\"}]}");

        Assert.Equal("codi_emp in( 1, 2, 3 ) and ano = 2024 and nome = 'x'", Regex.Replace(where, @"\s+", " "));
        Assert.Equal("", InterfaceDLL.getWhere("{\"clausula\":[{\"coluna\":\"sem_valor\"}]}"));
    }

    [Fact]
    public void MontaWhereComTextoComoLiteralSqlESoColunasComoNome()
    {
        string where = InterfaceDLL.getWhere("{\"clausula\":[{\"coluna\":\"nome\",\"valor\":\"D'Avila\"},{\"coluna\":\"c.nome\",\"valor\":[\"Ana\",\"O'Neil\"]}]}");

        Assert.Equal("nome = 'D''Avila' and c.nome in( 'Ana', 'O''Neil' )", Regex.Replace(where, @"\s+", " "));
        Assert.Equal("", InterfaceDLL.getWhere("{\"clausula\":[{\"coluna\":\"codi emp\",\"valor\":1}]}"));
    }

    [Fact]
    public void GeraUrlsDoChromium()
    {
        Assert.Equal("file:///C:/temp/meu%20arquivo%231.html", InterfaceDLL.gerarUrlLocalChromium(@"C:\temp\meu arquivo#1.html"));
        Assert.Equal("http://127.0.0.1/a%20b%23c", InterfaceDLL.gerarUrlChromium("http://127.0.0.1/a b#c"));
        Assert.Equal("", InterfaceDLL.gerarUrlLocalChromium(null));
    }

    [Fact]
    public void LeVersaoDoArquivo()
    {
        Assert.Equal("1.0.0.0", InterfaceDLL.getFileVersion(typeof(InterfaceDLL).Assembly.Location));
        Assert.Equal("", InterfaceDLL.getFileVersion("/nao/existe.dll"));
    }
}
