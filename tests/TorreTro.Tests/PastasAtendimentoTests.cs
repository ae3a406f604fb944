using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;
using Xunit;

// The rules of the service's own named folders that run without a hidden table, one group per
// folder. The rest of these folders (monitors, entitlement query, Reinf return, JSON adjusters)
// reads its SQL, names and addresses from the hidden tables and stops there (README, "043 TorreTro").

/// <summary>OrchestratorApiData: the schedule sent to the orchestration API and its comparison.</summary>
public class OrchestratorApiDataTests
{
    private static OrchestratorApiData.DadosAgendamento Dados()
    {
        return new OrchestratorApiData.DadosAgendamento
        {
            Id = Guid.NewGuid(),
            CodigoExecucao = 7,
            CodigoUsuario = 3,
            CodigoSistema = 2,
            Descricao = "Folha mensal",
            Periodicidade = 1,
            Dia = 5,
            Hora = "08:30",
            Data = new DateTime(2020, 1, 5, 8, 0, 0, DateTimeKind.Local),
            DiaSemana = 2,
            Semana2 = true,
            EnviarMensagemErro = true,
            EnderecoPara = "fiscal@escritorio",
            FiltrarEmpresasAtivas = true,
            QuantidadeDiasAnterioresFerias = 10
        };
    }

    [Fact]
    public void AgendamentoLevaOsDadosLocaisComDatasEmUtcSemDeslocamento()
    {
        Agendamento agendamento = OrchestratorApiData.AgendamentoMapper.ParaAgendamento(Dados(), "Y29uZXhhbw==");

        Assert.Equal("Y29uZXhhbw==", agendamento.Conexao);
        Assert.Equal(7, agendamento.CodigoExecucao);
        Assert.Equal(new DateTimeOffset(2020, 1, 5, 8, 0, 0, TimeSpan.Zero), agendamento.AgendamentoPeriodo.Data);
        Assert.Null(agendamento.AgendamentoPeriodo.ApartirDe);
        Assert.True(agendamento.AgendamentoPeriodo.AgendamentoSemanas.Semana2);
        Assert.Equal("fiscal@escritorio", agendamento.ConfiguracaoEmail.EnderecoPara);
        Assert.Equal(10, agendamento.ConfiguracaoFerias.QuantidadeDiasAnterioresFerias);
        Assert.Null(agendamento.S3BackupPath);
    }

    [Fact]
    public void SemDiaDaSemanaNaoHaBlocoDeSemanasEPeriodicidadeDesconhecidaViraPadrao()
    {
        OrchestratorApiData.DadosAgendamento dados = Dados();
        dados.DiaSemana = null;
        dados.Periodicidade = 9999;
        dados.Id = null;

        Agendamento agendamento = OrchestratorApiData.AgendamentoMapper.ParaAgendamento(dados, null);

        Assert.Null(agendamento.AgendamentoPeriodo.AgendamentoSemanas);
        Assert.Equal(default(Dominio.RotinasAutomaticas.Core.DomainModel.Models.PeriodicidadeAgendamento), agendamento.Periodicidade);
        Assert.Equal(Guid.Empty, agendamento.Id);
        Assert.Throws<ArgumentNullException>(() => OrchestratorApiData.AgendamentoMapper.ParaAgendamento(null, null));
    }

    [Fact]
    public void ComparacaoIgnoraOIdMasVeAsPartesPorValor()
    {
        Agendamento local = OrchestratorApiData.AgendamentoMapper.ParaAgendamento(Dados(), "c");
        Agendamento remoto = OrchestratorApiData.AgendamentoMapper.ParaAgendamento(Dados(), "c");
        remoto.Id = Guid.NewGuid();

        Assert.True(OrchestratorApiData.AgendamentoComparer.SaoIguais(local, remoto));

        remoto.AgendamentoPeriodo.AgendamentoSemanas.Semana4 = true;
        Assert.False(OrchestratorApiData.AgendamentoComparer.SaoIguais(local, remoto));
        Assert.True(OrchestratorApiData.AgendamentoComparer.SaoIguais(null, null));
        Assert.False(OrchestratorApiData.AgendamentoComparer.SaoIguais(local, null));
    }

    [Fact]
    public void ResultadoEhErroPeloPrimeiroItemDoResumo()
    {
        OrchestratorApiData.ResumoAgendamento resumo = new OrchestratorApiData.ResumoAgendamento();
        Guid id = Guid.NewGuid();
        resumo.Items.Add(new OrchestratorApiData.ItemResumoAgendamento { IDOperacao = "Insert", Mensagem = "duplicado", IDAgendamento = id });
        resumo.Items.Add(new OrchestratorApiData.ItemResumoAgendamento { IDOperacao = "Update", Mensagem = "outro" });

        OrchestratorApiData.ResultadoAgendamento comErro = OrchestratorApiData.ResultadoAgendamento.Criar(resumo, null);
        OrchestratorApiData.ResultadoAgendamento semItens = OrchestratorApiData.ResultadoAgendamento.Criar(new OrchestratorApiData.ResumoAgendamento(), null);
        OrchestratorApiData.ResultadoAgendamento comExcecao = OrchestratorApiData.ResultadoAgendamento.Criar(null, new InvalidOperationException("caiu"));

        Assert.Equal("Error", comErro.Resultado);
        Assert.Equal("Insert", comErro.Operacao);
        Assert.Equal(id, comErro.IdAgendamento);
        Assert.Equal("Success", semItens.Resultado);
        Assert.Null(semItens.Operacao);
        Assert.Equal("ExceptionOccurred", comExcecao.Operacao);
        Assert.Equal("caiu", comExcecao.Motivo);
    }
}

/// <summary>TorreTro.Acoes: the execution windows of the data collection.</summary>
public class JanelasTests
{
    [Fact]
    public void JanelaMensalTemMeioDiaEMadrugadaDoDia20Ao27()
    {
        TorreTro.Acoes.JanelaManutencaoMensal janela = new TorreTro.Acoes.JanelaManutencaoMensal();

        Assert.True(janela.EstaNaJanela(new DateTime(2024, 3, 20, 12, 30, 0)));
        Assert.False(janela.EstaNaJanela(new DateTime(2024, 3, 20, 13, 0, 0)));
        Assert.True(janela.EstaNaJanela(new DateTime(2024, 3, 27, 23, 0, 0)));
        Assert.True(janela.EstaNaJanela(new DateTime(2024, 3, 28, 4, 59, 0)));
        Assert.False(janela.EstaNaJanela(new DateTime(2024, 3, 28, 5, 0, 0)));
        Assert.False(janela.EstaNaJanela(new DateTime(2024, 3, 19, 23, 0, 0)));
    }

    [Fact]
    public void EsperaVaiAteOProximoInicioSemPassarDoMaximo()
    {
        TorreTro.Acoes.JanelaManutencaoMensal janela = new TorreTro.Acoes.JanelaManutencaoMensal();

        Assert.Equal(TimeSpan.FromHours(2), janela.ObterEspera(new DateTime(2024, 3, 20, 10, 0, 0), TimeSpan.FromHours(6)));
        Assert.Equal(TimeSpan.FromHours(1), janela.ObterEspera(new DateTime(2024, 3, 20, 10, 0, 0), TimeSpan.FromHours(1)));
        Assert.Equal(new DateTime(2024, 4, 20, 12, 0, 0), janela.ObterProximaExecucao(new DateTime(2024, 3, 28, 6, 0, 0), false));
        Assert.Equal(new DateTime(2024, 4, 20, 12, 0, 0), janela.ObterProximaExecucao(new DateTime(2024, 3, 20, 12, 10, 0), true));
    }

    [Fact]
    public void FasesDaLiberacaoContamOIntervaloEntreElasComoPeriodo()
    {
        TorreTro.Acoes.JanelaLiberacaoFases fases = new TorreTro.Acoes.JanelaLiberacaoFases(
            new DateTime(2026, 9, 4), new DateTime(2026, 9, 7), new DateTime(2026, 9, 8), new DateTime(2026, 9, 10));

        Assert.False(fases.EstaNoPeriodo(new DateTime(2026, 9, 3, 23, 59, 0)));
        Assert.True(fases.EstaNoPeriodo(new DateTime(2026, 9, 7, 12, 0, 0)));
        Assert.Equal(0, fases.ObterFase(new DateTime(2026, 9, 3, 12, 0, 0)));
        Assert.False(fases.PodeExecutar(new DateTime(2026, 9, 3, 12, 0, 0), "12345"));
    }
}

/// <summary>TorreTro.Vigencia: the retry tiers of the entitlement check and the answer it reads.</summary>
public class VigenciaTests
{
    [Fact]
    public void FalhasSeguidasAlongamOIntervaloEmDoisDegrausESucessoVolta()
    {
        TorreTro.Vigencia.DominioVigenciaPoliticaRetry politica = new TorreTro.Vigencia.DominioVigenciaPoliticaRetry(60, 3, 300, 6, 1440);
        List<int> intervalos = new List<int>();
        for (int i = 0; i < 7; i++)
        {
            intervalos.Add(politica.IntervaloAtual);
            politica.RegistrarFalha();
        }

        Assert.Equal(new[] { 60, 60, 60, 300, 300, 300, 1440 }, intervalos);
        politica.Reiniciar();
        Assert.True(politica.SemFalhas);
        Assert.Equal(60, politica.IntervaloAtual);
    }

    [Fact]
    public void RespostaSemPermiteAcessoNegaOAcesso()
    {
        XmlSerializer leitor = new XmlSerializer(typeof(TorreTro.Vigencia.DominioVigenciaModelo));
        TorreTro.Vigencia.DominioVigenciaModelo permitido = (TorreTro.Vigencia.DominioVigenciaModelo)leitor.Deserialize(
            new StringReader("<informacaoProduto><permiteAcesso>true</permiteAcesso><codigoCliente>42</codigoCliente></informacaoProduto>"));
        TorreTro.Vigencia.DominioVigenciaModelo semCampo = (TorreTro.Vigencia.DominioVigenciaModelo)leitor.Deserialize(
            new StringReader("<informacaoProduto><codigoCliente>42</codigoCliente></informacaoProduto>"));

        Assert.True(permitido.PermiteAcesso);
        Assert.False(semCampo.PermiteAcesso);
        Assert.Throws<InvalidOperationException>(() => leitor.Deserialize(new StringReader("<outroProduto/>")));
    }

    [Fact]
    public void ValorForaDoEnumDaComoDescricaoOProprioValor()
    {
        Assert.Equal("42", TorreTro.Vigencia.DescriptionExtension.ObterDescricao((DayOfWeek)42));
    }
}

/// <summary>TorreTro: the mono-user turns the service's jobs take (SequentialTaskRunner).</summary>
public class TurnosTests
{
    [Fact]
    public void UmTrabalhoPorVezNaOrdemDaListaAteUmPedirParada()
    {
        꽀.ControleDestino a = new 꽀.ControleDestino();
        꽀.ControleDestino b = new 꽀.ControleDestino();
        a.DefinirIntegracaoNotificada(true);
        b.DefinirIntegracaoNotificada(true);
        List<string> ordem = new List<string>();
        int simultaneos = 0, maximo = 0;
        bool fim = false;

        ThreadStart trabalhador(꽀.ControleDestino job, string nome) => () =>
        {
            while (!Volatile.Read(ref fim))
            {
                if (!job.IntegracaoNotificada())
                {
                    int agora = Interlocked.Increment(ref simultaneos);
                    lock (ordem) { ordem.Add(nome); maximo = Math.Max(maximo, agora); }
                    Thread.Sleep(30);
                    Interlocked.Decrement(ref simultaneos);
                    lock (ordem) { if (ordem.Count >= 4) a.DefinirParado(true); }
                    job.DefinirIntegracaoNotificada(true);
                }
                Thread.Sleep(5);
            }
        };
        Thread ta = new Thread(trabalhador(a, "A")), tb = new Thread(trabalhador(b, "B"));
        ta.Start();
        tb.Start();

        Thread runner = new Thread(new TorreTro.SequentialTaskRunner { Tasks = new List<꽀.ControleDestino> { a, b } }.Run);
        runner.Start();
        bool terminou = runner.Join(TimeSpan.FromSeconds(20));
        Volatile.Write(ref fim, true);
        ta.Join();
        tb.Join();

        Assert.True(terminou);
        Assert.Equal(new[] { "A", "B", "A", "B" }, ordem.ToArray());
        Assert.Equal(1, maximo);
    }
}

/// <summary>Dominio: how the eSocial ingestion client reads the status of an answer.</summary>
public class IngestaoESocialTests
{
    [Fact]
    public void SoDoisCentosEhSucessoE401ContaComoErroDoServidor()
    {
        Assert.True(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiStatus.Sucesso(System.Net.HttpStatusCode.Accepted));
        Assert.False(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiStatus.Sucesso(System.Net.HttpStatusCode.Found));
        Assert.True(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiStatus.ErroServidor(System.Net.HttpStatusCode.Unauthorized));
        Assert.True(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiStatus.ErroServidor(System.Net.HttpStatusCode.BadGateway));
        Assert.False(Dominio.AgenteDorleVex.Domain.ESocial.Api.ApiStatus.ErroServidor(System.Net.HttpStatusCode.BadRequest));
    }
}

/// <summary>atendimento.Auditoria.ExcluirAuditorias: the current deletion parameter read from its row.</summary>
public class ExcluirAuditoriasTests
{
    [Fact]
    public void PeriodoVemDaColunaDoPeriodoENaoDaMarcaDeAtual()
    {
        System.Data.DataTable tabela = new System.Data.DataTable();
        tabela.Columns.Add("SEQUENCIAL", typeof(int));
        tabela.Columns.Add("DATA", typeof(DateTime));
        tabela.Columns.Add("HORA", typeof(string));
        tabela.Columns.Add("USUARIO", typeof(string));
        tabela.Columns.Add("PERIODO_ATUAL", typeof(int));
        tabela.Columns.Add("EXCLUIR_DADOS_ANTERIORES_A", typeof(int));
        tabela.Rows.Add(5, new DateTime(2024, 5, 31), "14:30:00", "GERENTE", 1, 3);

        atendimento.Auditoria.ExcluirAuditorias.ModelAUHistoricoParametroExclusao parametro =
            atendimento.Auditoria.ExcluirAuditorias.ModelAUHistoricoParametroExclusao.FromDataRow(tabela.Rows[0]);

        Assert.Equal(atendimento.Transmissao.Threads.Auditoria.Models.ExclusaoAuditoriaPeriodo.CincoAnos, parametro.Periodo);
    }
}
