using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using Xunit;

// The cloud backup service (028) through its own classes. Its start and most of its work read the
// hidden string tables (a.m, Textos, ...) first: those jobs are checked to stop there plainly.
// The backup through the native helper runs against the database stand-in and the stand-in of
// UtilSyb16.dll (stubs/UtilSyb, mapped by the Mono config of stubs/env.sh).
public class ServicoBackupNuvemTests
{
    static string Exe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServicoBackupNuvem.exe");

    static string Pasta()
    {
        string pasta = Path.Combine(Path.GetTempPath(), "backupnuvem-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(pasta);
        return pasta;
    }

    [Fact]
    public void EnvioPelaLinhaDeComando_ParaNaTabelaDeTextos()
    {
        string arquivo = Path.Combine(Pasta(), "1_20250101_0200M.zip");
        File.WriteAllText(arquivo, "backup");
        var info = new ProcessStartInfo("mono", "\"" + Exe + "\" cliente=1 conexao=Contabil acao=3 arquivo_banco=\"" + arquivo + "\"")
        { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
        using (var p = Process.Start(info))
        {
            string erro = p.StandardError.ReadToEnd();
            p.WaitForExit();
            Assert.NotEqual(0, p.ExitCode);
            Assert.Contains("Tabela de textos a.m", erro);
            Assert.Contains("FuncoesBanco.ValidarParametros", erro);
        }
    }

    [Fact]
    public void CicloDoServico_ParaNaTabelaDeTextosSemIniciarThreads()
    {
        var servico = new BackupNuvem.ServicoBackupNuvem();
        MethodInfo teste = typeof(BackupNuvem.ServicoBackupNuvem).GetMethod("IniciarServicoTeste", BindingFlags.NonPublic | BindingFlags.Instance);
        var e = Assert.Throws<TargetInvocationException>(() => teste.Invoke(servico, new object[] { new string[0] }));
        Assert.IsType<TypeInitializationException>(e.InnerException);
        Assert.Contains("Tabela de textos BackupNuvem.Banco.Textos", e.InnerException.InnerException.Message);
        Assert.Contains("ControleThreads.conectar", e.InnerException.StackTrace);
        Assert.False(ControleThreads.ibProcessoIniciado);
    }

    [Fact]
    public void ParadaDoProcesso_SemConexaoDeixaOProcessoParado()
    {
        // a run started in-process whose database connection is already closed
        ControleThreads.iConexao = null;
        ControleThreads.ibProcessoIniciado = true;
        Assert.True(ControleThreads.interromperProcesso().ibSucesso);
        Assert.False(ControleThreads.ibProcessoIniciado);
    }

    [Fact]
    public void ParadaDaThreadAuxiliar_AntesDaPrimeiraConexao()
    {
        // the daily helper makes its download object only at its first connection
        var auxiliar = new BackupNuvem.Threads.ThreadAuxiliar("auxiliar");
        auxiliar.Stop();
        Assert.True(auxiliar.GetStopRequested());
    }

    [Fact]
    public void AgendaEnvioEParada_ConectamComOProprioLoginEParamNaTabelaDeTextos()
    {
        SybaseStandIn.Start();
        DadosAplicacao.isConexao = SybaseStandIn.Dsn;
        // the start of the thread's Run: OnStart, then conectar
        MethodInfo conectar = typeof(ThreadBaseConexao).GetMethod("conectar", BindingFlags.NonPublic | BindingFlags.Instance);
        PropertyInfo conexao = typeof(ThreadBaseConexao).GetProperty("iConexao", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (ThreadBaseConexao thread in new ThreadBaseConexao[] { new 꺢.ThreadGerenciaBackups("agenda"), new 꺢.ThreadEnvio("envio"), new BackupNuvem.Threads.ThreadParadaProcesso("parada") })
        {
            thread.OnStart();
            // the log line of the thread's connection (a DadosLog row) names its columns from Textos
            var e = Assert.Throws<TargetInvocationException>(() => conectar.Invoke(thread, null));
            Assert.Contains("Tabela de textos BackupNuvem.Banco.Textos", e.InnerException.InnerException.Message);
            var aberta = (ConexoesDBODBC.MultiConexaoSybase)conexao.GetValue(thread);
            Assert.True(aberta.ibConectada, thread.GetType().Name);
            aberta.desconectar();
        }
    }

    [Fact]
    public void BackupPelaDllNativa_GeraEValidaOsArquivosQueOJobProcura()
    {
        SybaseStandIn.Start();
        string pasta = Pasta();
        var conexao = new ConexoesDBODBC.MultiConexaoSybase();
        conexao.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "teste");
        var banco = new ControleBanco(conexao);
        string arquivoBanco = Path.Combine(pasta, banco.getNomeBanco()), arquivoLog = Path.Combine(pasta, banco.getNomeLog());
        conexao.desconectar();
        var mensagens = new List<string>();
        InteracaoUtilSyb16.FuncaoCallback callback = m => mensagens.Add(m);

        // the job's own login (꺢.ThreadExecucaoBackup)
        var backup = new InteracaoUtilSyb16.ConfiguracoesBackup
        {
            isConexao = SybaseStandIn.Dsn, isUsuario = DadosAplicacao.USUARIO_BANCO, isSenha = DadosAplicacao.SENHA_BANCO,
            isDiretorioBackup = pasta, ibArquivoBanco = true, ibArquivoLog = true, ibApagarLog = true
        };
        Assert.True(InteracaoUtilSyb16.executarBackup(backup, callback));
        Assert.True(new FileInfo(arquivoBanco).Length > 0);
        Assert.Contains("GEBACKUP_NUVEM_CONFIGURACOES", File.ReadAllText(arquivoLog), StringComparison.OrdinalIgnoreCase);
        Assert.Contains(arquivoBanco, mensagens);

        var valida = new InteracaoUtilSyb16.ConfiguracoesValida
        {
            isArquivoBanco = arquivoBanco, isUsuario = DadosAplicacao.USUARIO_BANCO, isSenha = DadosAplicacao.SENHA_BANCO,
            iiValidateComplete = InteracaoUtilSyb16.ConfiguracoesValida.TIPO_VALIDACAO_COMPLETE
        };
        Assert.True(InteracaoUtilSyb16.executarValida(valida, callback));

        // a damaged copy fails validation; a refused login fails the backup and keeps the last copy
        string danificado = Path.Combine(pasta, "danificado.db");
        File.WriteAllBytes(danificado, File.ReadAllBytes(arquivoBanco).Take(200).ToArray());
        valida.isArquivoBanco = danificado;
        Assert.False(InteracaoUtilSyb16.executarValida(valida, callback));
        long tamanho = new FileInfo(arquivoBanco).Length;
        backup.isUsuario = SybaseStandIn.Usuario;
        backup.isSenha = "outra";
        Assert.False(InteracaoUtilSyb16.executarBackup(backup, callback));
        Assert.Equal(tamanho, new FileInfo(arquivoBanco).Length);
    }

    [Fact]
    public void PausaPedidaPeloContabil_AuditoriaSoComAConexaoDelaAberta()
    {
        SybaseStandIn.Start();
        var conexao = new ConexoesDBODBC.MultiConexaoSybase();
        conexao.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "teste");
        var banco = new ControleBanco(conexao);
        try
        {
            conexao.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 0");
            Assert.False(banco.isAuditoriaProcessando());

            string propria = conexao.getDadosSelect("SELECT pg_backend_pid() AS N", "n").Rows[0]["N"].ToString();
            conexao.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 1, USUARIO = 'dba', CONNECTION_ID = " + propria);
            Assert.True(banco.isAuditoriaProcessando());

            // the audit's connection is gone: not processing, and the stale flag is cleared
            conexao.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 1, USUARIO = 'dba', CONNECTION_ID = 99999999");
            Assert.False(banco.isAuditoriaProcessando());
            Assert.Equal("0", conexao.getDadosSelect("SELECT SITUACAO FROM BETHADBA.AUSITUACAO_INICIALIZACAO", "s").Rows[0][0].ToString());

            // an unknown connection (-1) counts as processing
            conexao.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 1, CONNECTION_ID = -1");
            Assert.True(banco.isAuditoriaProcessando());
        }
        finally
        {
            conexao.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 0, USUARIO = NULL, CONNECTION_ID = NULL");
            conexao.desconectar();
        }
    }

    static List<꺢.ParteArquivo> PartesPendentes(long tamanho, Dictionary<int, long> enviadas, out bool recomecar)
    {
        MethodInfo metodo = typeof(꺢.ThreadEnvio).GetMethod("BuildPendingParts", BindingFlags.NonPublic | BindingFlags.Static);
        object[] args = { tamanho, enviadas, false };
        var partes = (List<꺢.ParteArquivo>)metodo.Invoke(null, args);
        recomecar = (bool)args[2];
        return partes;
    }

    [Fact]
    public void EnvioEmPartes_TamanhoDasPartesEORetomar()
    {
        const int MB = 1024 * 1024;
        Assert.Equal(5 * MB, Utils.getTamanhoPartes(12L * MB));
        long grande = 100_000L * MB;
        int parte = Utils.getTamanhoPartes(grande);
        Assert.True(parte > 5 * MB && Math.Ceiling((double)grande / parte) <= 10000);

        bool recomecar;
        var partes = PartesPendentes(12L * MB, new Dictionary<int, long>(), out recomecar);
        Assert.False(recomecar);
        Assert.Equal(new[] { 1, 2, 3 }, partes.Select(p => p.Numero()));
        Assert.Equal(new[] { 0L, 5L * MB, 10L * MB }, partes.Select(p => p.Inicio()));
        Assert.Equal(new[] { 5 * MB, 5 * MB, 2 * MB }, partes.Select(p => p.Tamanho()));

        // a part already sent with its full length is not sent again; a short one is
        partes = PartesPendentes(12L * MB, new Dictionary<int, long> { { 1, 5 * MB }, { 2, 100 } }, out recomecar);
        Assert.Equal(new[] { 2, 3 }, partes.Select(p => p.Numero()));

        // a part beyond the file's count means another file: the upload starts over
        partes = PartesPendentes(12L * MB, new Dictionary<int, long> { { 4, 5 * MB } }, out recomecar);
        Assert.True(recomecar);
        Assert.Empty(partes);
    }

    [Fact]
    public void ReenvioDaParte_SoComErroDoServidorOuDeRede()
    {
        MethodInfo repete = typeof(꺢.ThreadEnvio).GetMethod("IsRetryable", BindingFlags.NonPublic | BindingFlags.Static);
        Func<int, bool> comCodigo = c => (bool)repete.Invoke(null, new object[] { new Retorno(false) { iiCodigoAdicional = c } });
        Assert.True(comCodigo(500));
        Assert.True(comCodigo(503));
        Assert.False(comCodigo(400));
        Assert.False(comCodigo(404));
        Assert.True(comCodigo(-1));
    }

    [Fact]
    public void HashDoArquivo_ComoOEtagDeUmEnvioEmPartes()
    {
        const int MB = 1024 * 1024;
        string arquivo = Path.Combine(Pasta(), "backup.zip");
        var bytes = new byte[12 * MB];
        new Random(7).NextBytes(bytes);
        File.WriteAllBytes(arquivo, bytes);
        string esperado;
        using (var md5 = MD5.Create())
        {
            var partes = new List<byte>();
            for (int i = 0; i < bytes.Length; i += 5 * MB)
                partes.AddRange(md5.ComputeHash(bytes, i, Math.Min(5 * MB, bytes.Length - i)));
            esperado = BitConverter.ToString(md5.ComputeHash(partes.ToArray())).Replace("-", "").ToLower() + "-3";
        }
        Assert.Equal(esperado, Utils.calcularHashArquivoS3(arquivo));
    }
}
