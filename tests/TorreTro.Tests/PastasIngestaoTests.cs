using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Xml;
using ConexoesDBODBC.Sybase;
using ConsoleIntegracaoAppSegurador.DAO;
using ConsoleIntegracaoAppSegurador.Model;
using Xunit;

// The S-1200 ingestion, the eSocial routines, the MIDIS routines, the insurer-app console's DAOs and
// the tray's database monitor: the rules of these folders that run here, one group per folder.
// Their SQL, names and addresses are in hidden tables, where every other path stops (README,
// "043 TorreTro").

/// <summary>IngestaoS1200: the batch payload.</summary>
public class IngestaoS1200Tests
{
    [Fact]
    public void LoteVazioNaoTemClienteNemEventos()
    {
        foreach (IList<IngestaoS1200.S1200Evento> eventos in new[] { null, new List<IngestaoS1200.S1200Evento>() })
        {
            IngestaoS1200.Adesao lote = IngestaoS1200.S1200PayloadBuilder.MontarLote(eventos);
            Assert.Null(lote.Cliente);
            Assert.Empty(lote.Eventos);
        }
    }
}

/// <summary>atendimento (the ingestion's run summary): a run writes its summary row only when it counted something.</summary>
public class AtendimentoIngestaoTests
{
    [Fact]
    public void ResumoSoEGravadoQuandoAExecucaoContouAlgo()
    {
        MultiConexaoSybase conexao = new MultiConexaoSybase();
        Atendimento.ResumoIngestao resumo = new Atendimento.ResumoIngestao();
        resumo.RegistrarResumo(null);
        resumo.RegistrarResumo(conexao);

        // Zero or negative amounts are not counted, so there is still nothing to write.
        resumo.RegistrarNoturnoCancelado(0);
        resumo.RegistrarArrependimento(-2);
        resumo.RegistrarMonitorEnfileirado(0);
        resumo.RegistrarResumo(conexao);

        // One cancelled event makes a summary: it goes to write its row, whose names are hidden.
        resumo.RegistrarNoturnoCancelado(1);
        Assert.Throws<MissingManifestResourceException>(() => resumo.RegistrarResumo(conexao));

        // A latency sample counts even at 0 ms.
        Atendimento.ResumoIngestao latencia = new Atendimento.ResumoIngestao();
        latencia.RegistrarLatenciaMs(0);
        Assert.Throws<MissingManifestResourceException>(() => latencia.RegistrarResumo(conexao));
    }
}

/// <summary>ConsoleIntegracaoAppSegurador: the architecture answer and the XML read into the table's columns.</summary>
public class ConsoleIntegracaoAppSeguradorTests
{
    [Fact]
    public void ArquiteturaSaiDoTamanhoDoPonteiroSemODependenteX86()
    {
        // No VC++ x86 dependency key here (Mono's registry): the answer is the process's own.
        Assert.Equal(IntPtr.Size == 8 ? "amd64" : "x86", new DAOArchive().GetArchitectureOS());
    }

    [Fact]
    public void XmlLidoGanhaOsNomesDasColunasDoBanco()
    {
        ModelTable tabela = new ModelTable("BETHADBA", "SEGURADO", "SEGURADO", "segurado", "segurado", "CODIGO",
            new List<ModelColumn> { new ModelColumn("CODIGO", "codigo", true), new ModelColumn("NOME_SEGURADO", "nome", false) }, null);
        DAOEspecialista especialista = new DAOEspecialista { Model = new DAOModelBase(tabela, "1") };
        XmlDocument xml = new XmlDocument();
        xml.LoadXml("<arquivo><segurado><codigo>7</codigo><nome>Maria</nome><extra>x</extra></segurado></arquivo>");

        using (DataSet dados = especialista.ObterDadosXml(xml.DocumentElement.FirstChild))
        {
            DataTable lida = dados.Tables["segurado"];
            Assert.True(lida.Columns.Contains("CODIGO"));
            Assert.True(lida.Columns.Contains("NOME_SEGURADO"));
            Assert.True(lida.Columns.Contains("extra"));
            Assert.Equal("Maria", lida.Rows[0]["NOME_SEGURADO"]);
        }
    }
}

/// <summary>TrayDorleVex: the database health monitor's check cadence, probe failure and alert counting.</summary>
public class TrayDorleVexTests
{
    private sealed class SondaFalsa : 꽫.DatabaseProbe
    {
        public readonly List<bool> Detalhadas = new List<bool>();

        public Exception Falha;

        public 꽫.DatabaseProbeResult 꽀(bool comDiagnostico)
        {
            this.Detalhadas.Add(comDiagnostico);
            if (this.Falha != null)
            {
                throw this.Falha;
            }

            꽫.DatabaseProbeResult resultado = new 꽫.DatabaseProbeResult();
            resultado.꽀(atendimento.EstadoBanco.Ok);
            return resultado;
        }

        public void 꽀()
        {
        }
    }

    private static TrayDorleVex.DatabaseHealthMonitor Monitor(SondaFalsa sonda)
    {
        TrayDorleVex.DatabaseHealthMonitor monitor = new TrayDorleVex.DatabaseHealthMonitor(new System.Threading.CancellationTokenSource());
        monitor.probe = sonda;
        monitor.activeCheckCount = () => 0;
        return monitor;
    }

    [Fact]
    public void PrimeiraChecagemEACadaCincoSaoDetalhadas()
    {
        SondaFalsa sonda = new SondaFalsa();
        TrayDorleVex.DatabaseHealthMonitor monitor = Monitor(sonda);
        for (int i = 0; i < 6; i++)
        {
            monitor.RunCheck();
        }

        Assert.Equal(new[] { true, false, false, false, false, true }, sonda.Detalhadas);
    }

    [Fact]
    public void SondaQueFalhaDaIndisponivelComOErro()
    {
        InvalidOperationException erro = new InvalidOperationException("sem sessão");
        TrayDorleVex.DatabaseHealthMonitor monitor = Monitor(new SondaFalsa { Falha = erro });

        TrayDorleVex.DatabaseCheckResult resultado = monitor.CheckDatabase();

        Assert.Equal(atendimento.EstadoBanco.Indisponivel, resultado.Estado);
        Assert.Same(erro, resultado.Erro);
    }

    [Fact]
    public void FalhasSoContamSeguidasELentoContaComoSucesso()
    {
        TrayDorleVex.DatabaseHealthMonitor monitor = Monitor(new SondaFalsa());
        monitor.ProcessResult(atendimento.EstadoBanco.Indisponivel, 10, null);
        monitor.ProcessResult(atendimento.EstadoBanco.Travado, 10, null);
        Assert.Equal(2, monitor.consecutiveFailures);
        Assert.False(monitor.alertActive);

        monitor.ProcessResult(atendimento.EstadoBanco.Lento, 6000, null);
        Assert.Equal(0, monitor.consecutiveFailures);
        Assert.Equal(0, monitor.consecutiveSuccesses);
    }
}
