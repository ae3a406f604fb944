using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using atendimento;
using Microsoft.Win32;
using Xunit;

// The agent's request and version controllers, run in this process against a local listener and the
// Sybase stand-in (stubs/Sybase).
public class ControleTests
{
    static ControleTests()
    {
        SybaseStandIn.Start();
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\" + SybaseStandIn.Dsn).Close();
    }

    // Answers one request with HTTP 500 and gives back the body it received.
    static async Task<string> ReceberUmPost(TcpListener ouvinte)
    {
        using (var cliente = await ouvinte.AcceptTcpClientAsync())
        using (var fluxo = cliente.GetStream())
        {
            var recebido = new MemoryStream();
            var buffer = new byte[8192];
            int fimCabecalho = -1, tamanho = 0;
            while (fimCabecalho < 0 || recebido.Length < fimCabecalho + tamanho)
            {
                int lidos = await fluxo.ReadAsync(buffer, 0, buffer.Length);
                if (lidos == 0) break;
                recebido.Write(buffer, 0, lidos);
                string texto = Encoding.ASCII.GetString(recebido.ToArray());
                if (fimCabecalho < 0 && (fimCabecalho = texto.IndexOf("\r\n\r\n")) >= 0)
                {
                    fimCabecalho += 4;
                    var linha = texto.Substring(0, fimCabecalho).Split('\n').First(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                    tamanho = int.Parse(linha.Substring(linha.IndexOf(':') + 1).Trim());
                }
            }
            var resposta = Encoding.ASCII.GetBytes("HTTP/1.1 500 Erro\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
            await fluxo.WriteAsync(resposta, 0, resposta.Length);
            return Encoding.ASCII.GetString(recebido.ToArray(), fimCabecalho, tamanho);
        }
    }

    [Fact]
    public void RequisicaoEnviaOXmlInteiroNoFormulario()
    {
        const string xml = "<root><EMPRESA nome=\"Silva &amp; Filhos\" capital=\"10+5\"/></root>";
        var ouvinte = new TcpListener(IPAddress.Loopback, 0);
        ouvinte.Start();
        try
        {
            var corpo = ReceberUmPost(ouvinte);
            DadosSessao.isUrlAtendimento = "http://127.0.0.1:" + ((IPEndPoint)ouvinte.LocalEndpoint).Port + "/";
            DadosSessao.isSessionID = "";
            var requisicao = new ControleRequisicao { iGravaLog = new GravaLog(), iDadosAcao = new DadosAcao() };
            var argumentos = new object[] { xml, null, null };
            typeof(ControleRequisicao).GetMethod("realizarRequisicao", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(requisicao, argumentos);
            Assert.True(corpo.Wait(10000));
            // The form decoding the server does: fields split at '&', '+' is a space, %XX a byte.
            string campo = corpo.Result.Split('&').Single(c => c.StartsWith("ps_xml="));
            Assert.Equal(xml, Uri.UnescapeDataString(campo.Substring("ps_xml=".Length).Replace('+', ' ')));
        }
        finally
        {
            ouvinte.Stop();
        }
    }

    [Fact]
    public void PingComUrlDaSessaoVaziaUsaOEnderecoPadrao()
    {
        // The thread's default address is an outside server; here it points at a listener that
        // answers 200.
        var ouvinte = new TcpListener(IPAddress.Loopback, 0);
        ouvinte.Start();
        var conexao = new ConexoesDBODBC.MultiConexaoSybase();
        conexao.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "ControleTests");
        try
        {
            Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                    using (var cliente = ouvinte.AcceptTcpClient())
                    {
                        var fluxo = cliente.GetStream();
                        var leitor = new StreamReader(fluxo, Encoding.ASCII);
                        while (!string.IsNullOrEmpty(leitor.ReadLine())) { }
                        var resposta = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        fluxo.Write(resposta, 0, resposta.Length);
                    }
            });
            Type tipo = typeof(DadosSessao).Assembly.GetType("atendimento.ThreadControleExecucao");
            // An empty setting, and none at all (nothing has set it yet).
            foreach (string url in new[] { "", null })
            {
                DadosSessao.isUrlAtendimento = url;
                object controle = Activator.CreateInstance(tipo);
                tipo.GetField("isUrlAtendimento", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controle, "http://127.0.0.1:" + ((IPEndPoint)ouvinte.LocalEndpoint).Port + "/login.html");
                tipo.GetField("iInteracaoBanco", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controle, new InteracaoBanco(conexao));
                Assert.Equal(1L, tipo.GetMethod("verificaStatusInternetDorleVex", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controle, null));
            }
        }
        finally
        {
            ouvinte.Stop();
            conexao.desconectar();
        }
    }

    [Fact]
    public void SessaoSiegComConexaoPerdidaNaoEncerraOControle()
    {
        // The control thread's connection is lost: the session check fails on its database query
        // and returns to the loop.
        var conexao = new ConexoesDBODBC.MultiConexaoSybase();
        conexao.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "ControleTests");
        conexao.desconectar();
        Type tipo = typeof(DadosSessao).Assembly.GetType("atendimento.ThreadControleExecucao");
        object controle = Activator.CreateInstance(tipo);
        tipo.GetField("iConexao", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controle, conexao);
        tipo.GetMethod("verificaStatusSessaoSieg", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controle, null);
    }

    [Fact]
    public void ClausulaWhereEscreveTextoComoLiteral()
    {
        var clausulas = new ControleClausulas { iGravaLog = new GravaLog(), iDadosTabela = new DadosTabela() };
        Assert.Equal(atendimento.Enums.GeneralReturns.Success, clausulas.getClausulaWhere("{\"clausula\":[{\"coluna\":\"CODI_EMP\",\"valor\":1},{\"coluna\":\"NOME_EMP\",\"valor\":\"'Empresa Modelo Ltda'\"},{\"coluna\":\"APELIDO\",\"valor\":\"D'Avila\"}]}", out string where));
        Assert.Equal("CODI_EMP = 1 and NOME_EMP = 'Empresa Modelo Ltda' and APELIDO = 'D''Avila'", where);
    }

    [Fact]
    public void VersaoDesejadaDezEhMaisNovaQueAAtual()
    {
        var conexao = new ConexoesDBODBC.MultiConexaoSybase();
        conexao.conectar(SybaseStandIn.Dsn, SybaseStandIn.Usuario, SybaseStandIn.Senha, "ControleTests");
        // The version row is shared: it is changed inside a transaction that is rolled back, so no
        // other session sees it.
        conexao.executaSQL("BEGIN");
        try
        {
            conexao.executaSQL("UPDATE bethadba.geversao_agente SET versao_desejada = '10.0' WHERE codigo = 1");
            Assert.Equal(ControleVersao.ERRO_VERSAO_DESATUALIZADA_AGENTE, new ControleVersao(conexao).realizaVerificacoesVersaoAgente(false, out _));
        }
        finally
        {
            conexao.executaSQL("ROLLBACK");
            conexao.desconectar();
        }
    }
}
