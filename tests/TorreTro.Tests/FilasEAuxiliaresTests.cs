using System;
using System.Collections.Generic;
using System.Data;
using atendimento.Transmissao.OnvioMessenger.DAO;
using Xunit;

// Namespaces 꼻, 꽫 and 꽋: rules of the queues and helpers written from their callers that
// run without a hidden table: the invoice-events service health (꼻.SaudeServicoEventos), the CBS queue walk
// (꼻.ProcessadorApuracaoCbs.Percorrer), the ordering of an imported table (꼻.OrdenacaoTabelaImportada), the chatbot
// cleanup row (꽫.TB_LIMPEZA_DADOS, on the columns of BETHADBA.GECHATBOT_LIMPEZA_DADOS) and the JSON
// field helpers of the Onvio models (꽋.MetodosBase).
[CollectionDefinition("SaudeEventos", DisableParallelization = true)]
public class SaudeEventosColecao { }

[Collection("SaudeEventos")]
public class SaudeEventosTests : IDisposable
{
    public SaudeEventosTests()
    {
        꼻.SaudeServicoEventos.꽀(10);
    }

    public void Dispose()
    {
        꼻.SaudeServicoEventos.꽀(10);
    }

    [Fact]
    public void TresFalhasSeguidasPausamOsEnvios()
    {
        Assert.True(꼻.SaudeServicoEventos.꽫());
        꼻.SaudeServicoEventos.꽀();
        꼻.SaudeServicoEventos.꽀();
        Assert.True(꼻.SaudeServicoEventos.꽫());
        꼻.SaudeServicoEventos.꽀();
        Assert.False(꼻.SaudeServicoEventos.꽫());
    }

    [Fact]
    public void UmEnvioRespondidoLiberaDeNovo()
    {
        꼻.SaudeServicoEventos.꽀();
        꼻.SaudeServicoEventos.꽀();
        꼻.SaudeServicoEventos.꽀();
        Assert.False(꼻.SaudeServicoEventos.꽫());
        꼻.SaudeServicoEventos.꽀(5);
        Assert.True(꼻.SaudeServicoEventos.꽫());
        Assert.Equal(5, 꼻.SaudeServicoEventos.UltimoPeso);
    }

    [Fact]
    public void UmaRespostaEntreFalhasRecomecaAContagem()
    {
        꼻.SaudeServicoEventos.꽀();
        꼻.SaudeServicoEventos.꽀();
        꼻.SaudeServicoEventos.꽀(10);
        꼻.SaudeServicoEventos.꽀();
        꼻.SaudeServicoEventos.꽀();
        Assert.True(꼻.SaudeServicoEventos.꽫());
    }
}

public class FilaApuracaoTests
{
    [Fact]
    public void PercorrerParaAntesDoItemQuandoPedido()
    {
        List<int> feitos = new List<int>();
        int n = 꼻.ProcessadorApuracaoCbs.Percorrer(new[] { 1, 2, 3, 4 }, () => feitos.Count == 2, i => feitos.Add(i));
        Assert.Equal(2, n);
        Assert.Equal(new[] { 1, 2 }, feitos);
    }

    [Fact]
    public void PercorrerSemParadaFazTodos()
    {
        List<int> feitos = new List<int>();
        Assert.Equal(3, 꼻.ProcessadorApuracaoCbs.Percorrer(new[] { 1, 2, 3 }, null, i => feitos.Add(i)));
        Assert.Equal(new[] { 1, 2, 3 }, feitos);
    }

    [Fact]
    public void OrdenacaoSegueAChavePrimaria()
    {
        DataSet ds = new DataSet();
        DataTable t = ds.Tables.Add("ITENS");
        DataColumn a = t.Columns.Add("CODI_EMP");
        DataColumn b = t.Columns.Add("CODIGO");
        t.Columns.Add("NOME");
        t.PrimaryKey = new[] { a, b };

        꼻.OrdenacaoTabelaImportada ordem = new 꼻.OrdenacaoTabelaImportada(ds, "ITENS");
        Assert.False(ordem.꽫());
        List<string> colunas = new List<string>();
        foreach (꽫.ColunaOrdenacao item in ordem.꽀())
        {
            colunas.Add(item.ToString());
        }
        Assert.Equal(new[] { "CODI_EMP", "CODIGO" }, colunas);

        ds.Tables.Add("SEM_CHAVE");
        Assert.True(new 꼻.OrdenacaoTabelaImportada(ds, "SEM_CHAVE").꽫());
    }
}

public class LimpezaDadosTests
{
    [Fact]
    public void SelectDaLinhaDeLimpezaPelaChave()
    {
        꽫.TB_LIMPEZA_DADOS linha = new 꽫.TB_LIMPEZA_DADOS { PARAM_COD = 1 };
        Assert.Equal("SELECT CHAVE, STATUS_LIMPEZA_DADOS, DATA_SOLICITACAO_LIMPEZA, DATA_ULTIMA_LIMPEZA FROM BETHADBA.GECHATBOT_LIMPEZA_DADOS WHERE CHAVE = ?", linha.GenerateSqlQuery(false));
    }

    [Fact]
    public void LinhaDaTabelaPreencheOsCampos()
    {
        DataTable t = new DataTable();
        t.Columns.Add("CHAVE", typeof(int));
        t.Columns.Add("STATUS_LIMPEZA_DADOS", typeof(int));
        t.Columns.Add("DATA_SOLICITACAO_LIMPEZA", typeof(DateTime));
        t.Columns.Add("DATA_ULTIMA_LIMPEZA", typeof(object));
        t.Rows.Add(1, 1, new DateTime(2024, 1, 31), DBNull.Value);

        꽫.TB_LIMPEZA_DADOS linha = new 꽫.TB_LIMPEZA_DADOS();
        linha.FillFromDataRow(t.Rows[0]);
        Assert.Equal(1, linha.PARAM_COD);
        Assert.Equal(StatusLimpezaDados.ExecutarLimpeza, linha.PARAM_VALOR);
        Assert.Equal(new DateTime(2024, 1, 31), linha.PARAM_ULT_DT);
        Assert.Null(linha.PARAM_DT_LIMPEZA);
    }
}

public class CamposJsonTests
{
    private class Modelo : 꽋.MetodosBase
    {
        public string Data(string s) => this.꾈(s);
        public string Fone(string s) => this.꼨(s);
        public List<string> Emails(string s) => this.꽫(s);
    }

    [Fact]
    public void AjudantesDosCamposDosModelos()
    {
        Modelo m = new Modelo();
        Assert.Equal("2024-03-05", m.Data(new DateTime(2024, 3, 5).ToString()));
        Assert.Equal(string.Empty, m.Data(" "));
        Assert.Equal("sem data", m.Data("sem data"));
        Assert.Equal("5548999990000", m.Fone("+55 (48) 99999-0000"));
        Assert.Equal(new[] { "a@x.com", "b@y.com" }, m.Emails("a@x.com; b@y.com,"));
        Assert.Empty(m.Emails(null));
    }
}

public class CertificadoEventosTests
{
    // The select returns only rows whose exclude flag is not 1, so a row with flag 0 goes on to the
    // certificate checks (here: no content stored) instead of being skipped as excluded.
    [Fact]
    public void LinhaNaoExcluidaSegueParaOCertificado()
    {
        DataTable tabela = new DataTable();
        tabela.Columns.Add("TPCOMPLEMENTOS_CHAVE", typeof(string));
        tabela.Columns.Add("TPCOMPLEMENTOS_XML", typeof(byte[]));
        tabela.Columns.Add("TPCOMPLEMENTOS_EXCLUIR", typeof(int));
        tabela.Rows.Add("chave", DBNull.Value, 0);
        List<string> mensagens = new List<string>();

        Assert.Null(꼻.CertificadoEventosLoader.Carregar(new ConexoesDBODBC.Sybase.MultiConexaoSybase(), 7, mensagens.Add, () => tabela));
        Assert.Equal(new[] { "[CERTIFICADO] Certificado não configurado para empresa 7" }, mensagens);
    }
}
