using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ServicoGerenciadorAtualizacao;
using Xunit;

// Starts the service under mono-service on a new database laid out by its own schema updater, with
// the update server (stubs/UpdateServer) and the SMTP server (stubs/SmtpSink) on 127.0.0.1. The
// notification mails stop at MailBee's licence check (stubs/MailBee refuses the placeholder key).
public class ServicoTests
{
    private static string Md5(byte[] dados) => BitConverter.ToString(MD5.Create().ComputeHash(dados)).Replace("-", "").ToLowerInvariant();

    private static void Grava(string tabela, params object[] valores)
    {
        var sbc = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
        sbc.Table.Add(tabela);
        for (int i = 0; i < valores.Length; i += 2)
            sbc.Values.Add(new ColumnValues { Column = (string)valores[i], Value = valores[i + 1] });
        Assert.Equal(1, ConexaoSQLite.ExecuteSQL(sbc));
    }

    private static List<string> Coluna(string sql) =>
        ConexaoSQLite.SelectSQL(sql).Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)).ToList();

    [Fact]
    public void BaixaAsAtualizacoesRegistraOProcessoEAvisoParaNaLicencaDoMailBee()
    {
        string pasta = Path.Combine(Path.GetTempPath(), "gerenciador-" + Guid.NewGuid().ToString("N"));
        string site = Path.Combine(pasta, "site"), destino = Path.Combine(pasta, "downloads"), bin = AppDomain.CurrentDomain.BaseDirectory;
        string sgd = Path.Combine(pasta, "reg", "LocalMachine", "software", "domínio sistemas ltda.", "sgd");
        Directory.CreateDirectory(Path.Combine(site, "api", "v2"));
        Directory.CreateDirectory(sgd);
        byte[] contabil = new byte[300000], cliente = new byte[1000];
        new Random(1).NextBytes(contabil);
        File.WriteAllBytes(Path.Combine(site, "contabil.exe"), contabil);
        File.WriteAllBytes(Path.Combine(site, "cliente.exe"), cliente);

        using (var smtp = new SmtpSink.Server())
        using (var servidor = new UpdateServer.Server(site))
        {
            string url = "http://127.0.0.1:" + servidor.Port;
            // Contábil and Cliente are watched, Ponto is not; Cliente's hash is wrong.
            File.WriteAllText(Path.Combine(site, "api", "v2", "atualizacao"),
                "a|1|10.1|2|" + url + "/contabil.exe|||" + Md5(contabil) + "\n" +
                "a|4|10.1|0|" + url + "/ponto.exe\n" +
                "a|5|10.1|0|" + url + "/cliente.exe|||" + Md5(contabil) + "\n");
            File.WriteAllText(Path.Combine(sgd, "values.xml"), "<values><value name=\"url\" type=\"string\">" + url + "</value></values>");

            string banco = Path.Combine(bin, "DadosUtilitarios.db3"), emailLog = Path.Combine(bin, "email.log");
            File.Delete(emailLog);
            File.WriteAllBytes(banco, new byte[0]);
            Assert.True(ConexaoSQLite.Conecta(banco));
            Grava("atualizacoes_configuracao", "verifica_contabil", 1, "verifica_cliente", 1, "download_iniciar", 1, "caminho_salvar_em", destino);
            Grava("atualizacoes_email", "notificar_iniciar_download", 1, "notificar_finalizar_download", 1, "smtp", "127.0.0.1", "port_smtp", smtp.Port,
                "aut_smtp", 0, "email", "gerenciador@example.com", "para", "ti@example.com", "cc", "", "senha", new Criptografia.Senha().Criptografa("x"));
            ConexaoSQLite.SQLiteConexao.Close();

            var info = new ProcessStartInfo("mono-service", "--no-daemon -l:" + Path.Combine(pasta, "lock") + " -d:" + bin + " ServicoGerenciadorAtualizacao.exe") { UseShellExecute = false };
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(pasta, "reg");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";   // the service builds its folders with '\'
            using (var servico = Process.Start(info))
            {
                for (int i = 0; i < 120 && (!File.Exists(emailLog) || File.ReadAllLines(emailLog).Length < 3); i++) Thread.Sleep(500);
                Thread.Sleep(3000);
                Process.Start("kill", servico.Id.ToString()).WaitForExit();
                if (!servico.WaitForExit(10000)) servico.Kill();
            }

            Assert.True(ConexaoSQLite.Conecta(banco));
            Assert.Equal(contabil, File.ReadAllBytes(Path.Combine(destino, "Contabil", "10.1", "contabil.exe")));
            Assert.False(Directory.Exists(Path.Combine(destino, "Ponto")));
            Assert.Empty(Directory.GetFiles(Path.Combine(destino, "Cliente", "10.1")));
            Assert.Equal(new[] { "1|10.1|2|1", "5|10.1|0|2" }, Coluna("select codigo_sistema, versao, atualizacao, status from atualizacoes_download_prox_downloads order by i_sequencial"));
            Assert.Equal(new[] { "Sistema Cliente|100" }, Coluna("select nome_sistema_download, porcentagem from atualizacoes_download_processo"));
            Assert.Equal(new[] { "0" }, Coluna("select velocidade from atualizacoes_download_velocidade"));
            var mensagens = Coluna("select descricao from atualizacoes_download_mensagens where tipo <> 1 order by i_sequencial");
            Assert.Equal("Serviço iniciado!", mensagens.First());
            Assert.Contains("Foram verificadas 2 novas atualizações.", mensagens);
            Assert.Contains("Sistema Contábil versão 10.1 atualização 02 - Fim do download. Arquivo: " + destino + @"\Contabil\10.1\contabil.exe", mensagens);
            Assert.Contains("Não foi possível realizar o download do arquivo. Verifique sua conexão com a internet.", mensagens);
            Assert.Equal("Serviço parado!", mensagens.Last());
            ConexaoSQLite.SQLiteConexao.Close();

            // start, end and warning notices: each refused by the licence check, none sent
            Assert.Equal(3, File.ReadAllLines(emailLog).Count(l => l.Contains("licence key not accepted")));
            Assert.Empty(smtp.Messages);
        }
        Directory.Delete(pasta, true);
    }
}
