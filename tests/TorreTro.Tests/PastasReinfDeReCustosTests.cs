using System;
using System.Net;
using atendimento.AtendimentoOnvio.Comunicacao;
using atendimento.AtendimentoOnvio.Core;
using atendimento.AtendimentoOnvio.Custos.Banco;
using atendimento.AtendimentoOnvio.TAP;
using atendimento.Enums;
using Xunit;

// The rules of the Reinf and DeRE transmitters, the cost module's URL-short services and
// the Iceberg financial-account handler that run without a hidden table, one group per folder. The
// rest of these folders (the signing and envelope of a Reinf lot, the DeRE event file, the Reinf
// operation log, the daily cleanups, the Iceberg timeline rows) reads its SQL, names and addresses
// from the hidden tables and stops there (README, "043 TorreTro").

/// <summary>ReinfTransfer: the transfer handler the EfdReinf group's worker (꽇.GrupoExecucaoReinf) runs each action through.</summary>
public class ReinfTransferTests
{
    private static ReinfTransfer.ReinfTransferHandler Manipulador(TransferTables tabela, bool parado)
    {
        꽀.DadosTabelaServico definicao = new 꽀.DadosTabelaServico();
        definicao.DefinirTabela(tabela);
        꽀.DadosAcaoServico acao = new 꽀.DadosAcaoServico();
        acao.DefinirTabela(definicao);
        꽀.ControleDestino tarefa = new 꽀.ControleDestino();
        tarefa.DefinirParado(parado);
        return new ReinfTransfer.ReinfTransferHandler { Acao = acao, ControleDestino = tarefa, ClienteServico = new ReinfTransfer.ReinfTransmitter() };
    }

    [Fact]
    public void TrabalhoParadoPedeNovaTentativaSemEnviarNemConsultar()
    {
        // The worker calls the processor's 꽀(destination); a stopped job sends nothing and asks
        // for a retry, for the send and for the return query alike.
        Assert.Equal(GeneralReturns.RetryRequest, Manipulador(TransferTables.EfdReinfEnvioInformativo, true).ProcessarLinhaAcao(DestinationType.EfdReinf));
        Assert.Equal(GeneralReturns.RetryRequest, Manipulador(TransferTables.EfdReinfConsultaRetorno, true).ProcessarLinhaAcao(DestinationType.EfdReinf));
    }

    [Fact]
    public void TabelaQueNaoEDoReinfTerminaComErro()
    {
        Assert.Equal(GeneralReturns.Error, Manipulador(TransferTables.DeREEnvioInformativo, false).ProcessarLinhaAcao(DestinationType.EfdReinf));
    }
}

/// <summary>FrameworkTecnologia: the DeRE queue processor the DeRE group's worker (꽇.GrupoExecucaoDeRE) runs each action through.</summary>
public class TransmissaoDeReTests
{
    private static FrameworkTecnologia.TorreTro.Transmissao.DeRE.TransmissorBatchDeRE Processador(TransferTables tabela, bool doWorkflow)
    {
        꽀.DadosTabelaServico definicao = new 꽀.DadosTabelaServico();
        definicao.DefinirTabela(tabela);
        꽀.DadosAcaoServico acao = new 꽀.DadosAcaoServico();
        acao.DefinirTabela(definicao);
        꽀.ControleDestino tarefa = new 꽀.ControleDestino();
        tarefa.DefinirParado(doWorkflow);
        return new FrameworkTecnologia.TorreTro.Transmissao.DeRE.TransmissorBatchDeRE
        {
            Acao = acao,
            ControleDestino = tarefa,
            ClienteServico = new FrameworkTecnologia.TorreTro.Transmissao.DeRE.TransmissorDeREBase()
        };
    }

    [Fact]
    public void TrabalhoDoWorkflowVoltaParaAFila()
    {
        Assert.Equal(GeneralReturns.RetryRequest, Processador(TransferTables.DeREEnvioInformativo, true).ProcessarLinhaAcao(DestinationType.DeRE));
        Assert.Equal(GeneralReturns.RetryRequest, Processador(TransferTables.DeREConsultaRetorno, true).ProcessarLinhaAcao(DestinationType.DeRE));
    }

    [Fact]
    public void TabelaQueNaoEDoDeReTerminaComErro()
    {
        Assert.Equal(GeneralReturns.Error, Processador(TransferTables.EfdReinfEnvioInformativo, false).ProcessarLinhaAcao(DestinationType.DeRE));
    }
}

/// <summary>atendimento/AtendimentoOnvio: the cost module's sender and its answer handling (Costs group, 꽋.GrupoExecucaoCustosThreadUnica/GrupoExecucaoCustos).</summary>
public class CustosUrlShortTests
{
    private static AbstractPostInClearDatabase Postagem(bool registroCriado)
    {
        AbstractPostInClearDatabase postagem = new AbstractPostInClearDatabase();
        if (registroCriado)
        {
            postagem.SetEventId(Guid.NewGuid());
        }
        return postagem;
    }

    private static HTTPServiceResult Resposta(HttpStatusCode status)
    {
        return new HTTPServiceResult(new atendimento.RequisicaoRESTFulResposta(status, string.Empty, string.Empty));
    }

    [Fact]
    public void RecusaDaPlataformaViraOCodigoDoServico()
    {
        ClearDatabaseCore custos = new ClearDatabaseCore(null);
        ControlOBT obt = new ControlOBT(null);

        // A record not yet created that the platform does not find: the cost flow asks to insert
        // it again, the OBT flow reports the company as not found.
        WebRequestResult resultado = new WebRequestResult(true);
        Assert.True(custos.Treatment(resultado, Resposta(HttpStatusCode.NotFound), Postagem(false)));
        Assert.False(resultado.Success());
        Assert.Equal((long)GeneralReturns.ReinsertRecord, resultado.ErrorCode());

        resultado = new WebRequestResult(true);
        Assert.True(obt.Treatment(resultado, Resposta(HttpStatusCode.NotFound), Postagem(false)));
        Assert.Equal((long)GeneralReturns.CompanyNotFound, resultado.ErrorCode());

        // For a record that exists, NotFound is left to the general handling; Forbidden is always
        // the cost flow's (no access on the platform).
        resultado = new WebRequestResult(true);
        Assert.False(custos.Treatment(resultado, Resposta(HttpStatusCode.NotFound), Postagem(true)));
        resultado = new WebRequestResult(true);
        Assert.True(custos.Treatment(resultado, Resposta(HttpStatusCode.Forbidden), Postagem(true)));
        Assert.Equal((long)GeneralReturns.WithoutAccessOnOnvio, resultado.ErrorCode());
    }

    [Fact]
    public void ExclusaoSemEnderecoDoRegistroNaoVaiAPlataforma()
    {
        AbstractPostInClearDatabase postagem = Postagem(false);
        ((꽀.DadosAcaoServico)postagem).DefinirTipoAcao(ActionType.Delete);
        CPServicesEventsSend envio = new CPServicesEventsSend { Acao = postagem };

        Assert.Equal(GeneralReturns.RecordNotFound, envio.ProcessarLinhaAcao(DestinationType.AtendimentoOnvio));
    }
}

/// <summary>TorreTro: the Iceberg financial-account handler's contact digits written with the timeline.</summary>
public class ContaFinanceiraIcebergTests
{
    [Fact]
    public void DigitosDoContatoPerdemOsZerosAEsquerdaAntesDoRamal()
    {
        Assert.Equal("12-034", TorreTro.ContaFinanceiraIcebergHandler.CaptureDigits("0012-034"));
        Assert.Equal("4733221100", TorreTro.ContaFinanceiraIcebergHandler.CaptureDigits("004733221100"));
        Assert.Equal("0", TorreTro.ContaFinanceiraIcebergHandler.CaptureDigits("0000"));
        Assert.Null(TorreTro.ContaFinanceiraIcebergHandler.CaptureDigits(null));
    }
}
