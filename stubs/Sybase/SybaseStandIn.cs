// Part of the Sybase SQL Anywhere stand-in (start.sh beside this file): lets a test start it and
// names its DSN and login. A test project that reaches the database compiles this file in:
//   <Compile Include="../../stubs/Sybase/SybaseStandIn.cs" />
// and calls SybaseStandIn.Start() first. The test run must have sourced stubs/env.sh (MONO_CONFIG).
using System;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

public static class SybaseStandIn
{
    public const string Dsn = "Contabil";
    public const string Usuario = "dba";
    public const string Senha = "sql";

    static readonly Lazy<bool> iniciado = new Lazy<bool>(Iniciar);

    public static void Start() { _ = iniciado.Value; }

    /// <summary>
    /// Holds the stand-in's lock of a table until disposed, waiting while a test of this or another
    /// assembly holds it: the tests that add rows to a table and those that read it whole (the
    /// execution groups, whose every row the agent's window and transmission read) take it, so that
    /// none of them sees the others' rows. A PostgreSQL session lock on a connection of its own.
    /// </summary>
    public static IDisposable Reservar(string tabela)
    {
        Start();
        var conexao = new OdbcConnection("DSN=" + Dsn + ";UID=" + Usuario + ";PWD=" + Senha);
        conexao.Open();
        using (var comando = new OdbcCommand("SELECT pg_advisory_lock(hashtext(?))", conexao) { CommandTimeout = 0 })
        {
            comando.Parameters.AddWithValue("tabela", tabela);
            comando.ExecuteNonQuery();
        }
        return conexao;
    }

    static string Pasta([CallerFilePath] string arquivo = "") { return Path.GetDirectoryName(arquivo); }

    static bool Iniciar()
    {
        var info = new ProcessStartInfo("bash", "\"" + Path.Combine(Pasta(), "start.sh") + "\"")
        {
            UseShellExecute = false,
            RedirectStandardError = true
        };
        using (var p = Process.Start(info))
        {
            string erros = p.StandardError.ReadToEnd();
            if (!p.WaitForExit(120000) || p.ExitCode != 0)
                throw new InvalidOperationException("stubs/Sybase/start.sh failed: " + erros);
        }
        return true;
    }
}
