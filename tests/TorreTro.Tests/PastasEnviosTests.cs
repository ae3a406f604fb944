using System;
using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Xunit;

// The rules of the named folders of the automatic send, the note clients, Receita Integra and the
// DorleVex conversion (apiReceitaIntegra, EnvioAutomatico, EnvioNotas, DorleVex, paginaWebDranenex)
// that run here, one class per folder.
// Everything else in them reads its SQL, names and addresses from hidden tables and stops there
// (README, "043 TorreTro").

/// <summary>
/// apiReceitaIntegra: the LGPD message repository as the Receita Integra worker (꽋.ServicoCredenciaisReceitaIntegra) runs it,
/// against the database stand-in (dbserviconline tables, schema 094): the credential rows it closes
/// without calling the API, and the assessment without a CNPJ it closes with status 2.
/// </summary>
[Collection("TorreTro")]
public class ApiReceitaIntegraTests : IDisposable
{
    public ApiReceitaIntegraTests()
    {
        Ambiente.Iniciar();
        Limpar();
    }

    public void Dispose()
    {
        Limpar();
    }

    private static void Limpar()
    {
        Ambiente.Executar("DELETE FROM dbserviconline.ger_certificado_ncontri");
        Ambiente.Executar("DELETE FROM dbserviconline.gec_contab_apur_assist_acao");
        Ambiente.Executar("DELETE FROM bethadba.geatendimentolog WHERE mensagem_log LIKE '%Certificado Código%' OR mensagem_log LIKE '%APURAÇÃO ASSISTIDA%'");
    }

    /// <summary>The repository with what the worker hands its processor: connection, log and the action of one table.</summary>
    private static apiReceitaIntegra.Repository.Lgpd.ReceitaIntegraMessageLgpdRepository Repositorio(MultiConexaoSybase conexao, TransferTables tabela)
    {
        var repositorio = new apiReceitaIntegra.Repository.Lgpd.ReceitaIntegraMessageLgpdRepository();
        var log = new 꽀.LogGrupo();
        log.DefinirConexao(conexao);
        var dados = new 꽀.DadosTabelaServico();
        dados.DefinirTabela(tabela);
        repositorio.CriarAcaoPadrao();
        repositorio.Acao.DefinirTabela(dados);
        repositorio.Conexao = conexao;
        repositorio.Log = log;
        return repositorio;
    }

    private static int Situacao(long codigo)
    {
        return Convert.ToInt32(Ambiente.Valor("SELECT cer_ncr_situacao FROM dbserviconline.ger_certificado_ncontri WHERE cer_ncr_codigo = " + codigo));
    }

    [Fact]
    public void CredenciaisFechamSemChamarAApiQuandoOContabilistaNaoEstaHabilitadoOuFaltaOCertificado()
    {
        Ambiente.Executar("INSERT INTO dbserviconline.ger_certificado_ncontri VALUES (1, '123456', '11222333000181', 'QUJD', 'x', 0)");
        Ambiente.Executar("INSERT INTO dbserviconline.ger_certificado_ncontri VALUES (2, '000001', '11222333000181', NULL, 'x', 0)");
        // the accountant's return goes to the API: its body's field names are in the hidden table, so it stays pending
        Ambiente.Executar("INSERT INTO dbserviconline.ger_certificado_ncontri VALUES (3, '000000', '11222333000181', NULL, NULL, 0)");
        Ambiente.Executar("INSERT INTO dbserviconline.ger_certificado_ncontri VALUES (4, '123456', '11222333000181', NULL, NULL, 1)");
        MultiConexaoSybase conexao = Ambiente.Conectar();
        try
        {
            GeneralReturns retorno = Repositorio(conexao, TransferTables.CredenciaisReceitaIntegra).ProcessarRecebimento(DestinationType.ReceitaIntegra);

            Assert.Equal(GeneralReturns.Success, retorno);
            Assert.Equal(1, Situacao(1));
            Assert.Equal(1, Situacao(2));
            Assert.Equal(0, Situacao(3));
            DataTable log = Ambiente.Consulta("SELECT mensagem_log FROM bethadba.geatendimentolog WHERE mensagem_log LIKE '%Certificado Código%' ORDER BY codigo");
            Assert.Equal("Contabilista não habilitado para o Certificado Código: 1 do estabelecimento 123456.", log.Rows[0][0]);
            Assert.Equal("Certificado Código: 2 sem arquivo ou senha informados.", log.Rows[1][0]);
            Assert.StartsWith("Erro ao Atualizar o Certificado Código: 3 do estabelecimento 000000.", (string)log.Rows[2][0]);
            Assert.Equal(3, log.Rows.Count);
        }
        finally
        {
            conexao.Desconectar();
        }
    }

    [Fact]
    public void ApuracaoSemCnpjFechaComSituacao2ETabelaSemRotinaNaoProcessaNada()
    {
        Ambiente.Executar("INSERT INTO dbserviconline.gec_contab_apur_assist_acao VALUES (7, 1, '2024-03-01 10:00:00', '', 1, NULL, NULL)");
        Ambiente.Executar("INSERT INTO dbserviconline.gec_contab_apur_assist_acao VALUES (7, 2, '2024-03-01 10:00:00', '', 1, 'C-1', NULL)");
        MultiConexaoSybase conexao = Ambiente.Conectar();
        try
        {
            Assert.Equal(GeneralReturns.Error, Repositorio(conexao, TransferTables.EmpresaFolha).ProcessarRecebimento(DestinationType.ReceitaIntegra));
            Assert.Equal(1, Convert.ToInt32(Ambiente.Valor("SELECT contb_apur_assist_acao_cod_status FROM dbserviconline.gec_contab_apur_assist_acao WHERE contb_apur_assist_acao_parcela = 1")));

            GeneralReturns retorno = Repositorio(conexao, TransferTables.ApuracaoAssistidaAcao).ProcessarRecebimento(DestinationType.ReceitaIntegra);

            Assert.Equal(GeneralReturns.Success, retorno);
            Assert.Equal(2, Convert.ToInt32(Ambiente.Valor("SELECT contb_apur_assist_acao_cod_status FROM dbserviconline.gec_contab_apur_assist_acao WHERE contb_apur_assist_acao_parcela = 1")));
            // a request that already has its control number was sent: not pending, left as it is
            Assert.Equal(1, Convert.ToInt32(Ambiente.Valor("SELECT contb_apur_assist_acao_cod_status FROM dbserviconline.gec_contab_apur_assist_acao WHERE contb_apur_assist_acao_parcela = 2")));
            Assert.Equal("CNPJ NÃO INFORMADO NA APURAÇÃO ASSISTIDA COM SEQUENCIAL: 7 E PARCELA: 1.", Ambiente.Valor("SELECT mensagem_log FROM bethadba.geatendimentolog WHERE mensagem_log LIKE '%APURAÇÃO ASSISTIDA%'"));
        }
        finally
        {
            conexao.Desconectar();
        }
    }
}

/// <summary>Comum: the token the client reads from the authentication service's answer (ClienteToken).</summary>
public class ComumTests
{
    [Fact]
    public void TokenSoVemDeUmAccessTokenPreenchidoNumJsonValido()
    {
        Assert.Equal("abc.def", Comum.ClienteToken.ExtrairToken("{\"accessToken\":\"abc.def\",\"expiresIn\":300}"));
        Assert.Null(Comum.ClienteToken.ExtrairToken("   "));
        Assert.Null(Comum.ClienteToken.ExtrairToken("null"));
        Assert.Null(Comum.ClienteToken.ExtrairToken("{\"accessToken\":\"  \"}"));
        Assert.Null(Comum.ClienteToken.ExtrairToken("{\"token\":\"abc\"}"));
        Assert.Null(Comum.ClienteToken.ExtrairToken("<html>erro</html>"));
    }
}

/// <summary>
/// EnvioAutomatico: the run's attachments folder, where the messages' certificate files are written
/// and which is removed with them at the end of the run (ProcessadorAtendimento).
/// </summary>
public class EnvioAutomaticoTests
{
    [Fact]
    public void PastaDeAnexosECriadaRecebeOsArquivosESaiComEles()
    {
        string pasta = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "envio-automatico-" + Guid.NewGuid().ToString("N"), "anexos");
        var configuracao = new Configuracoes.ConfiguracaoAtendimento();
        configuracao.DefinirPastaAnexos(pasta);
        var processador = new EnvioAutomatico.ProcessadorAtendimento(null, null, configuracao, new EnvioAutomatico.ControleServico());

        Assert.True(processador.CriarPastaAnexos());
        Assert.True(processador.CriarPastaAnexos());
        string arquivo = System.IO.Path.Combine(pasta, "certificado.pfx");
        Assert.True(processador.GravarArquivo(arquivo, new byte[] { 0x30, 0x82, 0x01 }));
        Assert.Equal(new byte[] { 0x30, 0x82, 0x01 }, System.IO.File.ReadAllBytes(arquivo));

        Assert.True(processador.ExcluirPastaAnexos());
        Assert.False(System.IO.Directory.Exists(pasta));
        Assert.True(processador.ExcluirPastaAnexos());
        System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(pasta));
    }
}
