using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Threading;
using Xunit;

// Starts ServicoAgendador.exe under mono-service against schedules written to a registry folder of
// the test's own; the stand-in (stubs/AcoesADM) in place of the backup program writes the
// arguments it got to AGENTE_STUB_LOG.
public class ServicoAgendadorTests
{
    static void Chave(string registro, string caminho, params string[] valores)
    {
        string pasta = Path.Combine(registro, "LocalMachine", "software", "domínio sistemas ltda.", "domíniotools", caminho);
        Directory.CreateDirectory(pasta);
        string xml = "<values>";
        for (int i = 0; i < valores.Length; i += 2)
            xml += "<value name=\"" + valores[i] + "\" type=\"string\">" + SecurityElement.Escape(valores[i + 1]) + "</value>";
        File.WriteAllText(Path.Combine(pasta, "values.xml"), xml + "</values>");
    }

    [Fact]
    public void ExecutaOsBackupsDoMinutoCompletosPrimeiro()
    {
        string pasta = Path.Combine(Path.GetTempPath(), "agendador-" + Guid.NewGuid().ToString("N")), log = Path.Combine(pasta, "backup.log");
        string registro = Path.Combine(pasta, "reg"), bin = AppDomain.CurrentDomain.BaseDirectory;
        if (DateTime.Now.Second > 40) Thread.Sleep((61 - DateTime.Now.Second) * 1000);
        DateTime agora = DateTime.Now;
        string hora = agora.ToString("HH:mm"), outroDia = ((agora.Day % 28) + 1).ToString();
        Chave(registro, "backup", "Programa", Path.Combine(bin, "stub", "AcoesADM.exe"));
        Chave(registro, "agendador", "Conexao", "Contabil");
        Chave(registro, @"agendador/mensal", "Frequencia", "M", "Dia", agora.Day.ToString(), "Horario", hora, "Tipo_Backup", "M",
            "Dir_Backup", "/bkp/m", "Compacta", "N", "Dir_Compacta", "");
        Chave(registro, @"agendador/diario", "Frequencia", "D", "Horario", hora, "Tipo_Backup", "C", "Cache", "8", "Valida", "3",
            "Dir_Backup", "/bkp/c", "Compacta", "S", "Dir_Compacta", "/bkp/z");
        Chave(registro, @"agendador/outro", "Frequencia", "M", "Dia", outroDia, "Horario", hora, "Tipo_Backup", "C", "Dir_Backup", "/bkp/x");
        Chave(registro, @"agendador/depois", "Frequencia", "D", "Horario", agora.AddMinutes(5).ToString("HH:mm"), "Tipo_Backup", "C", "Dir_Backup", "/bkp/y");

        var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + Path.Combine(pasta, "lock") + " -d:" + bin + " ServicoAgendador.exe") { UseShellExecute = false };
        info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registro;
        info.EnvironmentVariables["AGENTE_STUB_LOG"] = log;
        string[] linhas = new string[0];
        using (var servico = Process.Start(info))
        {
            for (int i = 0; i < 60 && linhas.Length < 2; i++, Thread.Sleep(500))
                if (File.Exists(log)) linhas = File.ReadAllLines(log);
            Process.Start("kill", servico.Id.ToString()).WaitForExit();
            if (!servico.WaitForExit(10000)) servico.Kill();
        }
        Directory.Delete(pasta, true);
        Assert.Equal(new[] {
            "AcoesADM.exe: ®1.2#Contabil#Agendador#/bkp/c#S#N#S#/bkp/z#N#1440000#N#8#3#N#S",
            "AcoesADM.exe: ®1.2#Contabil#Agendador#/bkp/m#N#N#N##N#1440000#N#8#N#N#S" }, linhas);
    }

    class CicloRegistrado : ServicoAgendador.Thread_servico
    {
        public System.Collections.Generic.List<DateTime> Inicios = new System.Collections.Generic.List<DateTime>();
        public override long Executar_acao() { Inicios.Add(DateTime.Now); if (Inicios.Count == 3) SetParar(true); return 1; }
    }

    [Fact]
    public void CicloRecomecaNaViradaDoIntervaloSemSeDeslocar()
    {
        while (DateTime.Now.TimeOfDay.TotalSeconds % 3 < 1.5) Thread.Sleep(50);
        var ciclo = new CicloRegistrado();
        ciclo.SetSegundosAguardar(3);
        ciclo.Executar();
        // Started 1.5 s or more into an interval; each later cycle starts within a second of the next turn.
        Assert.All(ciclo.Inicios.GetRange(1, 2), inicio => Assert.True(inicio.TimeOfDay.TotalSeconds % 3 < 1.2, inicio.ToString("HH:mm:ss.fff")));
    }
}
