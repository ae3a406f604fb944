using System.Collections.Generic;
using System.Net;
using atendimento.Enums;
using Xunit;

// Namespace 꽇 (API clients, answer readers): how the answer of a send is read (LeitorRespostaApi) and
// how an error answer becomes the job's result (AtendimentoOnvioMethods's CheckServerResponse counterpart). Both run
// without the hidden table and without a server.
public class EscritoresXmlTests
{
    sealed class ClienteTeste : 꽇.AtendimentoOnvioMethods
    {
        public GeneralReturns Ler(HttpStatusCode status, string corpo)
        {
            global::꽀.ResultadoOperacao execucao = new global::꽀.ResultadoOperacao(true);
            this.CheckServerResponse(execucao, new global::꽀.RespostaRestServico(status, corpo, "mensagem", new Dictionary<string, object>()), null);
            Assert.False(execucao.Sucesso());
            return (GeneralReturns)(int)execucao.Codigo();
        }
    }

    [Fact]
    public void RespostaDeErroViraResultadoDoTrabalho()
    {
        ClienteTeste cliente = new ClienteTeste();
        Assert.Equal(GeneralReturns.RecordNotFound, cliente.Ler(HttpStatusCode.NotFound, ""));
        Assert.Equal(GeneralReturns.ConflictedInsertion, cliente.Ler(HttpStatusCode.Conflict, "{}"));
        Assert.Equal(GeneralReturns.RateLimitExceeded, cliente.Ler((HttpStatusCode)429, ""));
        Assert.Equal(GeneralReturns.Error, cliente.Ler(HttpStatusCode.InternalServerError, "falha"));
    }

    [Fact]
    public void LeitorDeRespostasGuardaAMensagem()
    {
        꽇.LeitorRespostaApi leitor = new 꽇.LeitorRespostaApi();

        Assert.True(leitor.LerResposta("{\"message\":\"processado\",\"id\":3}"));
        Assert.True(leitor.RespostaLida());
        Assert.Equal("processado", leitor.Mensagem());

        Assert.True(leitor.LerResposta("<retorno><message>ok xml</message></retorno>"));
        Assert.Equal("ok xml", leitor.Mensagem());

        // No answer (204) is nothing to read, and counts as read.
        Assert.True(leitor.LerResposta(""));
        Assert.Equal(string.Empty, leitor.Mensagem());
    }

    [Fact]
    public void RespostaIlegivelFalha()
    {
        꽇.LeitorRespostaApi leitor = new 꽇.LeitorRespostaApi();
        Assert.False(leitor.LerResposta("isto não é json {"));
        Assert.False(leitor.RespostaLida());
        Assert.Equal(string.Empty, leitor.Mensagem());
    }
}

/// <summary>
/// The ApiFolha worker (꽇.GrupoExecucaoApiFolha): each pass runs the payroll-entry import (PayrollEntryImporter.Import),
/// which stops at its first hidden-table read (its documents' query) and goes to the group's log.
/// </summary>
[Collection("TorreTro")]
public class ApiFolhaTests
{
    sealed class Trabalhador : 꽇.GrupoExecucaoApiFolha
    {
        public void Passar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, ExecutionGroup grupo)
        {
            global::꽀.ControleDestino tarefa = new global::꽀.ControleDestino();
            // Stop already asked: the interval wait after the pass ends at once.
            tarefa.DefinirParado(true);
            this.Argumento = tarefa;
            this.꽀(conexao);
            this.LogGeral.DefinirConexao(conexao);
            this.LogGeral.DefinirGrupo(grupo);
            this.ControleStatusGrupo.Conexao = conexao;
            this.ControleStatusGrupo.DefinirGrupo(grupo);
            this.NucleoProcessoThread();
        }
    }

    [Fact]
    public void PassadaImportaLancamentosAteATabelaOculta()
    {
        Ambiente.Iniciar();
        ConexoesDBODBC.Sybase.MultiConexaoSybase conexao = Ambiente.Conectar();
        try
        {
            new Trabalhador().Passar(conexao, (ExecutionGroup)9031);
            string esperada = Assert.Throws<System.Resources.MissingManifestResourceException>(() => a.gv.꽘꽠()).Message;
            Assert.Equal("DAT" + esperada, System.Convert.ToString(Ambiente.Valor("SELECT mensagem_log FROM bethadba.geatendimentolog WHERE codigo_grupo = 9031")));
        }
        finally
        {
            Ambiente.Executar("DELETE FROM bethadba.geatendimentolog WHERE codigo_grupo = 9031");
            conexao.Desconectar();
        }
    }
}
