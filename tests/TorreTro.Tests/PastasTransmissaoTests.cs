using System;
using atendimento.Enums;
using Xunit;

// The rules of the service's socket orchestration, publication queue, universal transfer
// executor and message handlers that run here, one group per folder. Everything else in these
// folders reads its SQL, names and addresses from hidden tables and stops there (README, "043
// TorreTro").

/// <summary>Orchestration: WebSocketOrchestrator as the WebSocket groups' worker (꽋.GrupoExecucaoWebSocketThreadUnica) runs it.</summary>
public class WebSocketOrchestratorTests
{
    private sealed class Trabalhador : 꽋.GrupoExecucaoWebSocketThreadUnica
    {
        public GeneralReturns Passar(ExecutionGroup grupo, DestinationType destino)
        {
            global::꽀.ControleDestino tarefa = new global::꽀.ControleDestino();
            tarefa.DefinirGrupoExecucao(grupo);
            tarefa.DefinirTipoDestino(destino);
            this.Argumento = tarefa;
            return this.ExecutarLinhasAcoes();
        }
    }

    [Fact]
    public void SoOsDestinosWebSocketSaoOrquestrados()
    {
        // The destination is checked before the execution's settings are read: with none on the
        // thread, another destination still answers Error.
        OrchestrationCore.ExecutionSettings.SetCurrent(null);
        Assert.Equal(GeneralReturns.Error, new Orchestration.WebSocketOrchestrator().Execute(DestinationType.AtendimentoOnvio));
    }

    [Fact]
    public void GrupoAceitoSemRotinaTerminaComErroSemProcessar()
    {
        Trabalhador trabalhador = new Trabalhador();

        Assert.Equal(GeneralReturns.Error, trabalhador.Passar(ExecutionGroup.DadosAdicionaisEmpresa, DestinationType.IcebergWebSocket));
        Assert.Equal(ExecutionGroup.DadosAdicionaisEmpresa, OrchestrationCore.ExecutionSettings.Current().GetExecutionGroup());
    }
}

/// <summary>Publication: OnvioPublicationProcessor, the publication groups' worker (꽋.GrupoExecucaoPublicacao).</summary>
public class OnvioPublicationProcessorTests
{
    private static Transfer.PublicationRecord Registro(ExecutionGroup grupo)
    {
        global::꽀.DadosTabelaServico tabela = new global::꽀.DadosTabelaServico();
        tabela.DefinirGrupo(grupo);
        Transfer.PublicationRecord registro = new Transfer.PublicationRecord();
        registro.SetTable(new Transfer.TransferDefinition(tabela, new global::꽀.ControleDestino()));
        return registro;
    }

    [Fact]
    public void SoRegistrosDaPublicacaoGanhamErroDePublicacao()
    {
        꽋.GrupoExecucaoPublicacao processador = new 꽋.GrupoExecucaoPublicacao();

        // Outside the publication group the caller falls back to the plain error status; marking
        // the record would reset the sender and write the group's status.
        Assert.False(processador.MarkPublicationError(Registro(ExecutionGroup.OnvioPayroll)));
        Assert.False(processador.MarkPublicationError(new Transfer.PublicationRecord()));
        Assert.False(processador.MarkPublicationError(null));
    }
}

/// <summary>TransbordoUniversal: ExecutorProtocolo, the universal transfer's executor.</summary>
public class ExecutorProtocoloTests
{
    private sealed class Executor : TransbordoUniversal.ExecutorProtocolo
    {
        public Executor(TransbordoUniversal.Transbordo transbordo)
        {
            this.objTransbordo = transbordo;
            this.requisicaoPost = new ApiDominio.RequisicaoApi();
            this.servicoLog = new TransbordoUniversal.ServicoLog();
        }

        public bool PulaEnvio()
        {
            return this.hasControlSkeepSend();
        }
    }

    private static TransbordoUniversal.Pacote Pacote(ExecutionGroup grupo, TransferTables tabela)
    {
        TransbordoUniversal.Pacote pacote = new TransbordoUniversal.Pacote();
        pacote.tipoExecucao(grupo);
        pacote.tabelaTransferencia(tabela);
        return pacote;
    }

    [Fact]
    public void ParametrosDranenexDeFiliaisAPartirDaTerceiraEsperamTrintaMinutos()
    {
        ApiDominio.TransbordoParametrosDranenex transbordo = new ApiDominio.TransbordoParametrosDranenex();
        transbordo.tipoAcao(ActionType.InitialLoad);
        transbordo.branchId(3);
        transbordo.dataUltimaTentativa(DateTime.Now.AddMinutes(-29));
        transbordo.pacote(Pacote(ExecutionGroup.Global, TransferTables.CargaInicialParametrosDranenex));

        // Nothing is sent within the 30 minutes: the side table would be posted to Garvelia.
        Assert.Equal(GeneralReturns.DranenexParametrosErroServidor, new Executor(transbordo).DoAction(DestinationType.DorleVex));
    }

    [Fact]
    public void PacoteDoGrupoGlobalNaoEsperaTabelaPrioritaria()
    {
        TransbordoUniversal.Transbordo transbordo = new TransbordoUniversal.Transbordo();
        transbordo.pacote(Pacote(ExecutionGroup.Global, TransferTables.Indefinida));

        // The priority table is not even queried (the executor has no connection).
        Assert.False(new Executor(transbordo).PulaEnvio());
    }

    [Fact]
    public void PacoteDaPublicacaoNuncaLancaCreditoNaFranquia()
    {
        TransbordoUniversal.Transbordo transbordo = new TransbordoUniversal.Transbordo();
        transbordo.pacote(Pacote(ExecutionGroup.OnvioPublication, TransferTables.Indefinida));

        // An action the executor does not serve ends in Error; any other group would credit the
        // franchise for it (a write to the history table).
        Assert.Equal(GeneralReturns.Error, new Executor(transbordo).DoAction(DestinationType.DorleVex));
    }
}

/// <summary>Messages: the company-communication handler.</summary>
public class CompanyCommunicationHandlerTests
{
    [Fact]
    public void MensagemRecebidaComOServicoBloqueadoNaoEProcessada()
    {
        bool anterior = global::꽀.EstadoProcesso.SessaoRenovar();
        global::꽀.EstadoProcesso.DefinirSessaoRenovar(true);
        try
        {
            bool processada;
            // Handed to the receiver, this message would be read as a client request (and fail:
            // the test has no connection).
            new Messages.CompanyCommunicationHandler().ProcessMessage("{}", null, out processada);
            Assert.False(processada);
        }
        finally
        {
            global::꽀.EstadoProcesso.DefinirSessaoRenovar(anterior);
        }
    }
}
