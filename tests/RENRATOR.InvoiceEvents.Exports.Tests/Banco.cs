using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rows of the database stand-in (stubs/Sybase, DSN Contabil) for one test company, test
/// certificates, and the SOAP stand-in (stubs/SefazEventos) that the events are sent to.
/// </summary>
public sealed class Banco : IDisposable
{
    public const string Dsn = "Contabil", Usuario = "dba", Senha = "sql";
    public readonly SefazEventos.Server Sefaz = new SefazEventos.Server();
    public static readonly string Certificado = CertificadoTeste.Arquivo(CertificadoTeste.Pfx("EMPRESA TESTE", "1234", DateTime.Now.AddDays(-1), DateTime.Now.AddYears(1)));
    public static readonly string CertificadoVencido = CertificadoTeste.Arquivo(CertificadoTeste.Pfx("EMPRESA TESTE", "1234", DateTime.Now.AddYears(-2), DateTime.Now.AddDays(-1)));

    public Banco()
    {
        if ((Environment.GetEnvironmentVariable("MONO_CONFIG") ?? "").IndexOf("Sybase", StringComparison.Ordinal) < 0)
            throw new InvalidOperationException("The database stand-in is not set up: source stubs/env.sh first.");
        Environment.SetEnvironmentVariable("INVOICEEVENTS_HOMOLOGATION_URL", Sefaz.Url + "homologacao/recepcaoevento4.asmx");
    }

    public void Dispose() => Sefaz.Dispose();

    public static bool Saida(int idEvento) => new[] { 112140, 112130, 112150, 112110 }.Contains(idEvento);

    /// <summary>An access key of note <paramref name="nota"/> with a right check digit.</summary>
    public static string Chave(int nota)
    {
        string corpo = "432510" + "11222333000181" + "55001" + nota.ToString("D9") + "1" + nota.ToString("D8");
        int soma = 0;
        for (int i = 42, peso = 2; i >= 0; i--, peso = peso == 9 ? 2 : peso + 1)
            soma += (corpo[i] - '0') * peso;
        return corpo + (soma % 11 < 2 ? 0 : 11 - soma % 11);
    }

    public static int Executar(string sql, params object[] valores)
    {
        using (var conexao = new OdbcConnection($"Dsn={Dsn};UID={Usuario};PWD={Senha}"))
        using (var comando = new OdbcCommand(sql, conexao))
        {
            conexao.Open();
            foreach (object valor in valores)
                comando.Parameters.AddWithValue("p" + comando.Parameters.Count, valor);
            return comando.ExecuteNonQuery();
        }
    }

    public static object Valor(string sql, params object[] valores)
    {
        using (var conexao = new OdbcConnection($"Dsn={Dsn};UID={Usuario};PWD={Senha}"))
        using (var comando = new OdbcCommand(sql, conexao))
        {
            conexao.Open();
            foreach (object valor in valores)
                comando.Parameters.AddWithValue("p" + comando.Parameters.Count, valor);
            return comando.ExecuteScalar();
        }
    }

    public static int Situacao(int emp, int envio, int idEvento) =>
        Convert.ToInt32(Valor("SELECT situacao FROM bethadba.efeventos_envio_arquivos WHERE codi_emp = ? AND i_envio = ? AND id_evento = ?", emp, envio, idEvento));

    /// <summary>A company with its tax number, state, homologation environment, supplier and client
    /// (companies 9300-9499 are these tests': other assemblies own 9100-9299 of GEEMPRE).</summary>
    public static void Empresa(int emp)
    {
        foreach (string tabela in new[] { "efeventos_envio_arquivos", "efeventos_envio_arquivos_detalhamento", "efeventos_envio_arquivos_xml",
            "efeventos_envio_arquivos_mensagem", "efentradas", "efsaidas", "effornece", "efclientes", "efparametro", "efsdoimp", "geempre" })
            Executar("DELETE FROM bethadba." + tabela + " WHERE codi_emp = ?", emp);
        Executar("INSERT INTO bethadba.geempre (codi_emp, nome_emp, cgce_emp, esta_emp) VALUES (?, 'EMPRESA TESTE', '11.222.333/0001-81', 'RS')", emp);
        Executar("INSERT INTO bethadba.efparametro (codi_emp, tipo_ambiente_eventos_nfe) VALUES (?, 1)", emp);
        Executar("INSERT INTO bethadba.effornece (codi_emp, codi_for, nome_for) VALUES (?, 7, 'FORNECEDOR TESTE')", emp);
        Executar("INSERT INTO bethadba.efclientes (codi_emp, codi_cli, nome_cli) VALUES (?, 7, 'CLIENTE TESTE')", emp);
    }

    /// <summary>
    /// A pending event with one item on an entry or output note (by event type) whose key is
    /// <paramref name="chave"/>; a cancellation points at its origin.
    /// </summary>
    public static void Evento(int emp, int envio, int idEvento, int nota, string chave, int envioOrigem = 0, int eventoOrigem = 0)
    {
        string tipo = Saida(eventoOrigem == 0 ? idEvento : eventoOrigem) ? "S" : "E";
        if (Valor("SELECT count(*) FROM bethadba.efentradas WHERE codi_emp = ? AND codi_ent = ?", emp, nota).ToString() == "0")
        {
            Executar("INSERT INTO bethadba.efentradas (codi_emp, codi_ent, chave_nfe_ent) VALUES (?, ?, ?)", emp, nota, chave);
            Executar("INSERT INTO bethadba.efsaidas (codi_emp, codi_sai, chave_nfe_sai, data_entrega) VALUES (?, ?, ?, '2025-10-20')", emp, nota, chave);
        }
        Executar("INSERT INTO bethadba.efeventos_envio_arquivos (codi_emp, i_envio, id_evento, codi_nota, situacao, tipo_ambiente, competencia, i_envio_origem, id_evento_origem) " +
            "VALUES (?, ?, ?, ?, 1, 1, '2025-10-01', ?, ?)", emp, envio, idEvento, nota, envioOrigem, eventoOrigem);
        Executar("INSERT INTO bethadba.efeventos_envio_arquivos_detalhamento (codi_emp, i_envio, id_evento, codi_nota, sequencial_evento, sequencial_item, tipo_nota, " +
            "qtde, unidade, valor_ibs, valor_cbs, valor_proporcional_ibs, valor_proporcional_cbs, numero_documento, codi_for_cli) " +
            "VALUES (?, ?, ?, ?, 1, 1, ?, 2, 'UN', 10.5, 20.25, 5.25, 10.1, 123, 7)", emp, envio, idEvento, nota, tipo);
    }
}
