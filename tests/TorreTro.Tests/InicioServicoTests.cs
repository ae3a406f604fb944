using System;
using System.Collections.Generic;
using System.Threading;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using Microsoft.Win32;
using Xunit;

// The service's start (installation check, its connection) and the worker base the
// manager starts its threads on, against the database stand-in. A test group and table of their
// own (codes 9001) keep them apart from the seeds other tests read; the group exists only while
// the test holds the stand-in's lock of the groups, which the tests reading every group take too.
[Collection("TorreTro")]
public class InicioServicoTests : IDisposable
{
    const int Grupo = 9001;
    readonly IDisposable grupos;

    public InicioServicoTests()
    {
        Ambiente.Iniciar();
        this.grupos = SybaseStandIn.Reservar("bethadba.geatendimentogrupoexecucao");
        Ambiente.Executar("DELETE FROM bethadba.geatendimentogrupoexecucao WHERE codigo = " + Grupo);
        Ambiente.Executar("DELETE FROM bethadba.geatendimentotabelastransferir WHERE codigo = " + Grupo);
        Ambiente.Executar("DELETE FROM bethadba.geatendimentocolunastransferir WHERE codigo_tabela = " + Grupo);
        Ambiente.Executar("INSERT INTO bethadba.geatendimentogrupoexecucao (codigo, descricao_grupo, tipo, minutos, tipo_destino, ativo, status) VALUES (" + Grupo + ", 'Teste', 1, 1, 1, 1, 0)");
        Ambiente.Executar("INSERT INTO bethadba.geatendimentotabelastransferir (codigo, grupo, tabela, criador, nome_xml, ordem) VALUES (" + Grupo + ", " + Grupo + ", 'GEEMPRE', 'BETHADBA', '', 1)");
        Ambiente.Executar("INSERT INTO bethadba.geatendimentocolunastransferir (codigo_tabela, alias, nome_xml, coluna_chave, coluna_filtro, valor_padrao) VALUES (" + Grupo + ", 'CODI_EMP', 'codigo', 1, 1, '1'), (" + Grupo + ", 'NOME_EMP', '', 0, 0, NULL)");
        Ambiente.Instalar(SybaseStandIn.Dsn);
    }

    public void Dispose()
    {
        Ambiente.Executar("DELETE FROM bethadba.geatendimentolog WHERE codigo_grupo = " + Grupo);
        Ambiente.Executar("DELETE FROM bethadba.geatendimentocolunastransferir WHERE codigo_tabela = " + Grupo);
        Ambiente.Executar("DELETE FROM bethadba.geatendimentotabelastransferir WHERE codigo = " + Grupo);
        Ambiente.Executar("DELETE FROM bethadba.geatendimentogrupoexecucao WHERE codigo = " + Grupo);
        Ambiente.Instalar(SybaseStandIn.Dsn);
        this.grupos.Dispose();
    }

    [Fact]
    public void VerificacaoDeInstalacaoPedeOAgenteSuaConexaoEAFonteDeDados()
    {
        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Domínio Sistemas Ltda.\AgenteDorleVex", false);
        Assert.Contains("não instalado", new 꽀.VerificacaoInstalacao().Verificar());

        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Domínio Sistemas Ltda.\AgenteDorleVex"))
            k.SetValue("Outro", "1");
        Assert.Contains("NomeConexao", new 꽀.VerificacaoInstalacao().Verificar());

        Ambiente.Instalar("SemFonte");
        Assert.Contains("'SemFonte'", new 꽀.VerificacaoInstalacao().Verificar());

        Ambiente.Instalar(SybaseStandIn.Dsn);
        Assert.Equal(string.Empty, new 꽀.VerificacaoInstalacao().Verificar());
        Assert.Equal(SybaseStandIn.Dsn, 꽀.FonteDadosServico.NomeConexao());
    }

    [Fact]
    public void ExecucaoDoServicoSemFonteDeDadosFalhaEFechaTudo()
    {
        Ambiente.Instalar("SemFonte");
        꽀.ExecucaoServico servico = new 꽀.ExecucaoServico();
        Assert.Equal(InitializationReturn.Error, servico.IniciarProcesso());
        Assert.False(servico.Conexao.IsConexaoAberta());
    }

    [Fact]
    public void TrabalhadorCarregaAsTabelasDoGrupoERodaAteSerParado()
    {
        Trabalhador trabalhador = new Trabalhador { PassesAteParar = 3 };
        꽀.ControleDestino job = Job(mono: false);
        Thread thread = new Thread(trabalhador.ExecutaThread);
        thread.Start(job);
        Assert.True(thread.Join(60000));

        Assert.Equal(3, trabalhador.Passes);
        Assert.Equal(Grupo.ToString(), trabalhador.Codigos);
        Assert.Equal("GEEMPRE", trabalhador.Tabela.NomeTabela());
        Assert.Equal(2, trabalhador.Tabela.Colunas.Count);
        Assert.Equal("CODI_EMP", trabalhador.Tabela.ColunaFiltro().NomeColuna());
        Assert.NotNull(trabalhador.Tabela.ColunaPorNome("nome_emp"));
        Assert.Equal("codigo", trabalhador.Tabela.ColunaPorNome("CODI_EMP").NomeNodeXml());
        Assert.False(job.IntegracaoEnviada());
        Assert.Equal((int)ExecutionGroupStatus.Stopped, Convert.ToInt32(Ambiente.Valor("SELECT status FROM bethadba.geatendimentogrupoexecucao WHERE codigo = " + Grupo)));
    }

    [Fact]
    public void FalhaDoTrabalhadorMarcaOGrupoComErroEGravaOLog()
    {
        Trabalhador trabalhador = new Trabalhador { Falha = new InvalidOperationException("falha do teste") };
        꽀.ControleDestino job = Job(mono: false);
        Thread thread = new Thread(trabalhador.ExecutaThread);
        thread.Start(job);
        Assert.True(thread.Join(60000));

        Assert.Equal((int)ExecutionGroupStatus.WithError, Convert.ToInt32(Ambiente.Valor("SELECT status FROM bethadba.geatendimentogrupoexecucao WHERE codigo = " + Grupo)));
        Assert.Contains("falha do teste", Convert.ToString(Ambiente.Valor("SELECT mensagem_log FROM bethadba.geatendimentolog WHERE codigo_grupo = " + Grupo)));
        Assert.False(job.IntegracaoEnviada());
    }

    [Fact]
    public void TrabalhadorSemConexaoNaoRoda()
    {
        DadosConexao.isSenha = "senha-errada";
        try
        {
            Trabalhador trabalhador = new Trabalhador();
            꽀.ControleDestino job = Job(mono: false);
            trabalhador.ExecutaThread(job);
            Assert.Equal(0, trabalhador.Passes);
            Assert.False(job.IntegracaoEnviada());
        }
        finally
        {
            DadosConexao.isSenha = SybaseStandIn.Senha;
        }
    }

    [Fact]
    public void NoModoMonousuarioCadaTrabalhadorRodaNaSuaVez()
    {
        Trabalhador primeiro = new Trabalhador { PassesAteParar = int.MaxValue };
        Trabalhador segundo = new Trabalhador { PassesAteParar = int.MaxValue };
        꽀.ControleDestino job1 = Job(mono: true);
        꽀.ControleDestino job2 = Job(mono: true);
        primeiro.Outro = job2;
        segundo.Outro = job1;
        global::TorreTro.SequentialTaskRunner vez = new global::TorreTro.SequentialTaskRunner { Tasks = new List<꽀.ControleDestino> { job1, job2 } };

        Thread t1 = new Thread(primeiro.ExecutaThread);
        Thread t2 = new Thread(segundo.ExecutaThread);
        Thread rodizio = new Thread(vez.Run);
        t1.Start(job1);
        t2.Start(job2);
        rodizio.Start();

        DateTime limite = DateTime.Now.AddSeconds(60);
        while ((primeiro.Passes < 2 || segundo.Passes < 2) && DateTime.Now < limite)
        {
            Thread.Sleep(100);
        }
        // The manager's stop: every job is flagged to stop.
        job1.DefinirParado(true);
        job2.DefinirParado(true);

        Assert.True(t1.Join(60000) && t2.Join(60000) && rodizio.Join(60000));
        Assert.True(primeiro.Passes >= 2 && segundo.Passes >= 2);
        // While one ran, the other was waiting for its turn.
        Assert.False(primeiro.RodouJuntoComOutro || segundo.RodouJuntoComOutro);
    }

    static 꽀.ControleDestino Job(bool mono)
    {
        꽀.ControleDestino job = new 꽀.ControleDestino();
        job.DefinirGrupoExecucao((ExecutionGroup)Grupo);
        job.DefinirTipoGrupoExecucao(ExecutionGroupType.send);
        job.DefinirIdGrupoExecucao(1);
        job.DefinirTipoDestino(DestinationType.DorleVex);
        job.DefinirDescricaoControle("Teste");
        job.DefinirParado(false);
        job.DefinirIntegracaoEnviada(true);
        job.DefinirIntegracaoNotificada(mono);
        job.DefinirControleFalha(mono);
        job.DefinirCancelamento(new CancellationTokenSource());
        return job;
    }

    /// <summary>A worker of the test group: counts its passes and stops its job after some.</summary>
    class Trabalhador : 꽫.ThreadAcaoBase
    {
        public int PassesAteParar = 1;
        public int Passes;
        public Exception Falha;
        public string Codigos;
        public 꽀.DadosTabelaServico Tabela;
        public 꽀.ControleDestino Outro;
        public bool RodouJuntoComOutro;

        protected override GeneralReturns NucleoProcessoThread()
        {
            if (this.Falha != null)
            {
                throw this.Falha;
            }
            if (this.Outro != null && !this.Outro.IntegracaoNotificada())
            {
                this.RodouJuntoComOutro = true;
            }
            this.Codigos = this.GetListaCodigosTabela();
            this.Tabela = this.GetDadosTabela((TransferTables)Grupo);
            this.Passes++;
            if (this.Passes >= this.PassesAteParar)
            {
                this.Argumento.DefinirParado(true);
            }
            return GeneralReturns.Success;
        }

        protected override void Aguardar()
        {
        }

        protected override void AguardarQuandoMono()
        {
            Thread.Sleep(100);
        }
    }
}
