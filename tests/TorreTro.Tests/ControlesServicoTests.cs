using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json.Linq;
using Xunit;

// The rules of the service's controls written from their callers (the status of a group, the
// warnings, the machine's state, the login, the record select and callback), against the database
// stand-in.
[Collection("TorreTro")]
public class ControlesServicoTests : IDisposable
{
    readonly MultiConexaoSybase conexao;

    public ControlesServicoTests()
    {
        Ambiente.Iniciar();
        this.conexao = Ambiente.Conectar();
    }

    public void Dispose()
    {
        this.conexao.Desconectar();
    }

    [Fact]
    public void GrupoComErroPendenteEAguardandoReenvio()
    {
        꽀.StatusGruposServico status = new 꽀.StatusGruposServico { Conexao = this.conexao };
        status.DefinirDestino(DestinationType.Garvelia);
        status.DefinirGrupo(ExecutionGroup.Garvelia);
        Assert.True(status.GrupoPossuiErro());
        status.DefinirGrupo(ExecutionGroup.Processes);
        Assert.False(status.GrupoPossuiErro());

        // The test group exists only while the stand-in's lock of the groups is held (InicioServicoTests).
        using (SybaseStandIn.Reservar("bethadba.geatendimentogrupoexecucao"))
        {
            Ambiente.Executar("DELETE FROM bethadba.geatendimentogrupoexecucao WHERE codigo = 9002");
            Ambiente.Executar("INSERT INTO bethadba.geatendimentogrupoexecucao (codigo, descricao_grupo, status) VALUES (9002, 'Teste', 0)");
            try
            {
                status.DefinirGrupo((ExecutionGroup)9002);
                Assert.False(status.GrupoAguardaReenvio());
                status.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingResend);
                Assert.True(status.GrupoAguardaReenvio());
            }
            finally
            {
                Ambiente.Executar("DELETE FROM bethadba.geatendimentogrupoexecucao WHERE codigo = 9002");
            }
        }
    }

    [Fact]
    public void AvisoDaAcaoSegueOTipoDoRetorno()
    {
        꽀.DadosTabelaServico tabela = new 꽀.DadosTabelaServico();
        tabela.DefinirGrupo((ExecutionGroup)9003);
        tabela.DefinirTabela((TransferTables)9003);
        꽀.DadosAcaoServico acao = new 꽀.DadosAcaoServico();
        acao.DefinirTabela(tabela);
        acao.DefinirClausula("{\"clausula\":[{\"coluna\":\"CODI_EMP\",\"valor\":1}]}");
        acao.DefinirCodigoAcao(77L);
        acao.DefinirCodigoEmpresa(1L);
        꽀.InteracaoBancoServico avisos = new 꽀.InteracaoBancoServico(this.conexao) { Acao = acao };
        try
        {
            avisos.InserirAviso(DestinationType.DorleVex, WarningType.OnlyWarning, true, "erro", false);
            avisos.InserirAviso(DestinationType.DorleVex, WarningType.ResendInformation, false, "ignorada", true);
            avisos.InserirAviso(DestinationType.DorleVex, WarningType.OnlyWarning, false, "mensagem", true);
            avisos.InserirAviso(DestinationType.DorleVex, WarningType.ProxyError, false, "proxy", false);

            DataTable linhas = Ambiente.Consulta("SELECT tipo_aviso, mensagem_erro, codigo_acao, codi_emp, clausula_aviso FROM bethadba.geatendimentoacoes_avisos WHERE codigo_grupo = 9003 ORDER BY codigo");
            Assert.Equal(new[] { (int)WarningType.GeneratedFromError, (int)WarningType.AwaitingInformation, (int)WarningType.InformationSend, (int)WarningType.ProxyError },
                new[] { 0, 1, 2, 3 }.Select(i => Convert.ToInt32(linhas.Rows[i]["tipo_aviso"])).ToArray());
            Assert.Equal(new[] { "erro", "", "", "proxy" }, new[] { 0, 1, 2, 3 }.Select(i => Convert.ToString(linhas.Rows[i]["mensagem_erro"])).ToArray());
            Assert.Equal(77L, Convert.ToInt64(linhas.Rows[0]["codigo_acao"]));
            Assert.Equal(acao.Clausula(), Convert.ToString(linhas.Rows[0]["clausula_aviso"]));
        }
        finally
        {
            Ambiente.Executar("DELETE FROM bethadba.geatendimentoacoes_avisos WHERE codigo_grupo = 9003");
        }
    }

    [Fact]
    public void EstadoDaMaquinaEmUmaLinha()
    {
        꽀.StatusServicoMaquina estado = new 꽀.StatusServicoMaquina(this.conexao);
        // The agent's control thread (058's tests) rewrites the whole table: none runs while the lock is held.
        using (SybaseStandIn.Reservar("bethadba.geatendimento_status_servico"))
        try
        {
            estado.GravarStatus(new[] { 1 }, new[] { "1" }, "maquina-teste");
            estado.GravarStatus(new[] { 2, 1 }, new[] { "0", "0" }, "maquina-teste");
            DataTable linhas = Ambiente.Consulta("SELECT status_conectado, status_internet_atendimento, status_servico FROM bethadba.geatendimento_status_servico WHERE nome_maquina = 'maquina-teste'");
            Assert.Single(linhas.Rows);
            Assert.Equal(0, Convert.ToInt32(linhas.Rows[0]["status_conectado"]));
            Assert.Equal(0, Convert.ToInt32(linhas.Rows[0]["status_internet_atendimento"]));
            Assert.NotEqual(DBNull.Value, linhas.Rows[0]["status_servico"]);
        }
        finally
        {
            Ambiente.Executar("DELETE FROM bethadba.geatendimento_status_servico WHERE nome_maquina = 'maquina-teste'");
        }
    }

    [Fact]
    public void LoginCarregaOGerenteEDizQuemPodeLogar()
    {
        Assert.Equal(GeneralReturns.Success, 꽀.LoginServico.CarregarUsuarioSenhaDA(this.conexao));
        Assert.Equal("gerente", DadosSessao.isUsuario);
        Assert.False(string.IsNullOrEmpty(DadosSessao.isSenha));
        Assert.True(꽀.LoginServico.VerificarThreadPodeLogar(DestinationType.DorleVex, this.conexao));
        Assert.True(꽀.LoginServico.VerificarThreadPodeLogar(DestinationType.Garvelia, this.conexao));
        Assert.False(꽀.LoginServico.VerificarThreadPodeLogar(DestinationType.OnvioViaOperations, this.conexao));
        Assert.False(꽀.LoginServico.VerificarThreadPodeLogar(DestinationType.BankingPayroll, this.conexao));
    }

    [Fact]
    public void SelectDoRegistroSaiDaClausulaDaAcao()
    {
        꽀.DadosTabelaServico tabela = new 꽀.DadosTabelaServico();
        tabela.DefinirNomeTabela("GEEMPRE");
        tabela.DefinirCriador("BETHADBA");
        tabela.Colunas.Add(new 꽀.DadosColunaServico { nomeColuna = "CODI_EMP", nomeNodeXml = "codigo" });
        tabela.Colunas.Add(new 꽀.DadosColunaServico { nomeColuna = "NOME_EMP", nomeNodeXml = "" });
        꽀.DadosAcaoServico acao = new 꽀.DadosAcaoServico();
        acao.DefinirTabela(tabela);
        acao.DefinirClausula("{\"clausula\":[{\"coluna\":\"CODI_EMP\",\"valor\":1},{\"coluna\":\"NOME_EMP\",\"valor\":\"'Empresa Modelo Ltda'\"}]}");
        꽀.MontarSelectServico select = new 꽀.MontarSelectServico(this.conexao, acao);

        string sql = select.MontarSelect();
        Assert.Equal("SELECT \nCODI_EMP,NOME_EMP\n FROM BETHADBA.GEEMPRE WHERE CODI_EMP = 1 AND NOME_EMP = 'EMPRESA MODELO LTDA'", sql);
        Assert.Equal("EMPRESA MODELO LTDA", Convert.ToString(this.conexao.GetDataTable(new ODBCManager { CommandModel = sql, TableName = "T" }, false).Rows[0]["NOME_EMP"]));

        List<PredicateValue> parametros;
        Assert.Equal("CODI_EMP = ? AND NOME_EMP = ?", select.BuscarWhereComParametros(out parametros));
        Assert.Equal(2, parametros.Count);
    }

    [Fact]
    public void SelectDoPrimeiroRegistroEParametroDoFiltro()
    {
        꽀.DadosTabelaServico tabela = new 꽀.DadosTabelaServico();
        tabela.DefinirNomeTabela("GEEMPRE");
        tabela.DefinirCriador("BETHADBA");
        Assert.Equal(string.Empty, tabela.NomeParametroFiltro());
        tabela.Colunas.Add(new 꽀.DadosColunaServico { nomeColuna = "CODI_EMP", nomeNodeXml = "codigo" });
        tabela.Colunas.Add(new 꽀.DadosColunaServico { nomeColuna = "DATA_ALTERACAO", nomeNodeXml = "", ibColunaFiltro = true });
        꽀.DadosAcaoServico acao = new 꽀.DadosAcaoServico();
        acao.DefinirTabela(tabela);
        acao.DefinirClausula("{\"clausula\":[{\"coluna\":\"CODI_EMP\",\"valor\":1}]}");

        Assert.Equal("SELECT FIRST \nCODI_EMP,DATA_ALTERACAO\n FROM BETHADBA.GEEMPRE WHERE CODI_EMP = 1", new 꽀.MontarSelectServico(this.conexao, acao).MontarSelect(true, string.Empty));
        // The API query filters by the first filter column (its XML name, else its column name).
        Assert.Equal("DATA_ALTERACAO", tabela.NomeParametroFiltro());
        tabela.Colunas[1].nomeNodeXml = "dataAlteracao";
        Assert.Equal("dataAlteracao", tabela.NomeParametroFiltro());
    }

    [Fact]
    public void EmpresaComErroOnvioIgnoradoFicaUmaPorGuid()
    {
        Guid guid = Guid.NewGuid();
        꽷.DadosAcaoOnvioServico acaoOnvio = new 꽷.DadosAcaoOnvioServico();
        acaoOnvio.DefinirGuidContabil(guid);
        꽀.DadosAcaoServico acao = acaoOnvio;
        acao.DefinirCodigoAcao(81L);
        acao.DefinirCodigoEmpresa(9005L);
        acao.DefinirErro("cadastro recusado");
        꽀.InteracaoBancoServico banco = new 꽀.InteracaoBancoServico(this.conexao);
        try
        {
            Assert.True(banco.RegistrarEmpresaOnvioErroIgnorado(acaoOnvio));
            acao.DefinirCodigoAcao(82L);
            acao.DefinirErro("recusado de novo");
            Assert.True(banco.RegistrarEmpresaOnvioErroIgnorado(acaoOnvio));
            DataTable linhas = Ambiente.Consulta("SELECT codigo_acao, codi_emp, mensagem FROM bethadba.geatendimento_onvio_empresas_ignoradas WHERE guid_contabil = '" + guid + "'");
            Assert.Equal(1, linhas.Rows.Count);
            Assert.Equal(82L, Convert.ToInt64(linhas.Rows[0]["codigo_acao"]));
            Assert.Equal(9005L, Convert.ToInt64(linhas.Rows[0]["codi_emp"]));
            Assert.Equal("recusado de novo", Convert.ToString(linhas.Rows[0]["mensagem"]));

            // Outside Onvio attendance (the stand-in office) no company counts as using the portal.
            Ambiente.Executar("INSERT INTO bethadba.geempresas_moduloweb (codi_emp, usa_dominio_web) VALUES (9005, 1)");
            Assert.False(banco.EmpresaUsaPortalDoCliente(9005L));
        }
        finally
        {
            Ambiente.Executar("DELETE FROM bethadba.geatendimento_onvio_empresas_ignoradas WHERE guid_contabil = '" + guid + "'");
            Ambiente.Executar("DELETE FROM bethadba.geempresas_moduloweb WHERE codi_emp = 9005");
        }
    }

    [Fact]
    public void RetornoDoRegistroConverteDatasENaoLeClausulaVaziaOuInvalida()
    {
        string corpo;
        Assert.Equal(GeneralReturns.Success, new 꽀.MontadorCorpoCallback().MontarCorpo("{\"clausula\":[{\"coluna\":\"DATA\",\"valor\":\"31/12/2024\"},{\"coluna\":\"CODI_EMP\",\"valor\":7}]}", out corpo));
        JObject json = JObject.Parse(corpo);
        Assert.Equal("2024-12-31", (string)json["DATA"]);
        Assert.Equal(7, (int)json["CODI_EMP"]);
        Assert.Equal(GeneralReturns.RecordNotFound, new 꽀.MontadorCorpoCallback().MontarCorpo("{\"clausula\":[]}", out corpo));
        Assert.Equal(GeneralReturns.Error, new 꽀.MontadorCorpoCallback().MontarCorpo("{", out corpo));
    }

    [Fact]
    public void CaracteresEspeciaisSemAcento()
    {
        Dictionary<string, string> especiais = 꽀.CaracteresEspeciais.Equivalentes();
        Assert.Equal("a", especiais["ã"]);
        Assert.Equal("C", especiais["Ç"]);
        Assert.Equal("e", new 꽀.DicionarioEspeciais(Language.PT_BR).getEquivalentFrom("é"));
    }

    [Fact]
    public void OutroIdiomaNaoTemEquivalentes()
    {
        꽀.DicionarioEspeciais dicionario = new 꽀.DicionarioEspeciais(Language.EN);
        Assert.Equal(string.Empty, dicionario.getEquivalentFrom("é"));
        Assert.Equal(string.Empty, dicionario.getEquivalentTo("e"));
    }
}
