using System;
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
