using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using atendimento;
using Xunit;

// The window's own helpers, in the test process: they change the process's environment and the
// static log settings, so they run alone, after the other tests.
[CollectionDefinition("Janela", DisableParallelization = true)]
public class JanelaColecao { }

[Collection("Janela")]
public class JanelaTests
{
    [Fact]
    public void LogDoControleDoServicoUsaAOrigemDoAgente()
    {
        string pasta = Path.Combine(Path.GetTempPath(), "agente-eventos-" + Guid.NewGuid().ToString("N"));
        string mensagem = "teste " + Guid.NewGuid().ToString("N");
        string log = ControleEventLog.NomePastaLog, origem = ControleEventLog.NomeServico;
        string tipo = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + pasta);
        try
        {
            new GenericEventLog().of_write_log(mensagem);
            var entrada = new EventLog(log).Entries.Cast<EventLogEntry>().Single(e => e.Message == mensagem);
            Assert.Equal(origem, entrada.Source);
        }
        finally
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", tipo);
            if (Directory.Exists(pasta))
                Directory.Delete(pasta, true);
        }
    }

    [Fact]
    public void CaminhoDeLogNaRedeMantemAsBarrasIniciais()
    {
        var tipo = typeof(w_main).Assembly.GetType("atendimento.ControlApp");
        object app = Activator.CreateInstance(tipo, true);
        object regedit = tipo.GetField("Regedit").GetValue(app);
        regedit.GetType().GetField("ibDataCenter").SetValue(regedit, true);
        regedit.GetType().GetField("isCaminhoLog").SetValue(regedit, @"\\servidor\logs");
        string caminho = ControleEventLog.CaminhoLog, conexao = ControleEventLog.NomeConexao;
        bool dataCenter = ControleEventLog.ibDataCenter;
        try
        {
            tipo.GetMethod("of_load_Data").Invoke(app, null);
            Assert.Equal(@"\\servidor\logs\", ControleEventLog.CaminhoLog);
        }
        finally
        {
            ControleEventLog.CaminhoLog = caminho;
            ControleEventLog.NomeConexao = conexao;
            ControleEventLog.ibDataCenter = dataCenter;
        }
    }
}
