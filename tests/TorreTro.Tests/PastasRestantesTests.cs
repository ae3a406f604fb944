using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using atendimento.Enums;
using Newtonsoft.Json.Linq;
using TorreTro.Commons;
using Xunit;

// The Onvio integration, the robotics engine, the plain service start, the JSON writers and the
// database probe: the rules of those named folders that run without a hidden table, one group per
// folder. Their other paths (the login client's settings, the error logs
// and flags of AcessoDadosDB, the upload of ServicoOnvioHook, the plain service start) read their SQL,
// names and addresses from hidden tables and stop there.

/// <summary>TorreTro: the JSON form writer's single key.</summary>
public class FormatadorJsonTests
{
    [Fact]
    public void ChaveUnicaLevaCadaColunaDoRegistroComSeuValorComoTexto()
    {
        TorreTro.FormatadorJson formatador = new TorreTro.FormatadorJson();

        GeneralReturns retorno = formatador.MontarChaveUnica("{\"Colunas\":[{\"coluna\":\"CODI_EMP\",\"valor\":12},{\"coluna\":\"NOME\",\"valor\":\"Loja\"}]}", out string chave);

        Assert.Equal(GeneralReturns.Success, retorno);
        JObject objeto = JObject.Parse(chave);
        Assert.Equal(JTokenType.String, objeto["CODI_EMP"].Type);
        Assert.Equal("12", (string)objeto["CODI_EMP"]);
        Assert.Equal("Loja", (string)objeto["NOME"]);
    }
}

/// <summary>TorreTro/BusinessRules: the authentication request of the robotics API.</summary>
public class AuthenticationBusinessRuleTests
{
    [Fact]
    public void SoAPrimeiraColunaSelecionadaFechaOTipoClienteEOTextoSaiEmMaiusculas()
    {
        RoutineConfig rotina = new RoutineConfig
        {
            ApiGetInformation = "<hash>h1</hash>",
            Routine = "rotina",
            ExecutionType = "2",
            Username = "ana",
            TransferTable = "<tabela>t</tabela>"
        };
        rotina.Columns.Add(new DataColumnTable { nomeColuna = "codi_emp", ibColunaChave = true });
        rotina.Columns.Add(new DataColumnTable { nomeColuna = "nome", ibColunaOdbc = true, isValorPadrao = "sh" });
        rotina.Columns.Add(new DataColumnTable { nomeColuna = "ignorada" });
        TorreTro.BusinessRules.AuthenticationBusinessRule regra = new TorreTro.BusinessRules.AuthenticationBusinessRule { GeneralConfig = new GeneralConfig(rotina) };

        Assert.Equal("<POSTENVIO><HASH>H1</HASH></POSTENVIO><REQUISICAO>ROTINA</REQUISICAO><TIPOCLIENTE>2ANA</TIPOCLIENTE><BANCO>CODI_EMP</BANCO>"
            + "<BANCO>NOME</BANCO><SOFTWAREHOUSE>SH<TABELA>T</TABELA>", regra.UrlRequest());
    }

    [Fact]
    public void SemColunaChaveOuOdbcOTipoClienteEFechadoAntesDaTabela()
    {
        RoutineConfig rotina = new RoutineConfig
        {
            ApiGetInformation = "<hash>h1</hash>",
            Routine = "rotina",
            ExecutionType = "2",
            Username = "ana",
            TransferTable = "<tabela>t</tabela>"
        };
        rotina.Columns.Add(new DataColumnTable { nomeColuna = "ignorada" });
        TorreTro.BusinessRules.AuthenticationBusinessRule regra = new TorreTro.BusinessRules.AuthenticationBusinessRule { GeneralConfig = new GeneralConfig(rotina) };

        Assert.Equal("<POSTENVIO><HASH>H1</HASH></POSTENVIO><REQUISICAO>ROTINA</REQUISICAO><TIPOCLIENTE>2ANA</TIPOCLIENTE><TABELA>T</TABELA>", regra.UrlRequest());
    }
}

/// <summary>TorreTro/Execution: the robotics API's post (hash in the address, filtered message).</summary>
public class CommunicationEngineTests
{
    private sealed class Servidor : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Endereco;
        public readonly List<string> Pedidos = new List<string>();

        public Servidor()
        {
            TcpListener livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            int porta = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            this.Endereco = "http://127.0.0.1:" + porta + "/api/";
            this.listener.Prefixes.Add(this.Endereco);
            this.listener.Start();
            Task.Run(() =>
            {
                while (this.listener.IsListening)
                {
                    HttpListenerContext contexto;
                    try { contexto = this.listener.GetContext(); } catch { return; }
                    using (StreamReader leitor = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                    {
                        lock (this.Pedidos) this.Pedidos.Add(contexto.Request.Url.Query + "|" + leitor.ReadToEnd());
                    }
                    byte[] corpo = Encoding.UTF8.GetBytes("<ok/>");
                    contexto.Response.OutputStream.Write(corpo, 0, corpo.Length);
                    contexto.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            this.listener.Close();
        }
    }

    [Fact]
    public void PostLevaOHashSoForaDoLoginETiraIgualMaiorEMarcadorDoTexto()
    {
        string hashAnterior = ServiceConfig.Hash;
        try
        {
            using (Servidor servidor = new Servidor())
            {
                TorreTro.Execution.CommunicationEngine motor = new TorreTro.Execution.CommunicationEngine();
                ServiceConfig.Hash = "abc";

                Assert.Equal("<ok/>", motor.Post(servidor.Endereco, "<a>x=1</a>[0x]ação", false, false));
                Assert.False(ServiceStatus.IsConnectionError());
                Assert.Equal("<ok/>", motor.Post(servidor.Endereco, "<b>y</b>", false, true));

                Assert.Equal(new[] { "?hash=abc|xml=<ax1</aa%E7%E3o", "|xml=<by</b" }, servidor.Pedidos.ToArray());
            }
        }
        finally
        {
            ServiceConfig.Hash = hashAnterior;
        }
    }
}

/// <summary>Onvio/Transmissao/OnvioServiceMessengerAction: the chatbot transfer's choice by table.</summary>
public class ChatbotActionTransferTests
{
    public ChatbotActionTransferTests()
    {
        Ambiente.Iniciar();
    }

    private static global::꽀.DadosTabelaServico Tabela(TransferTables tipo)
    {
        global::꽀.DadosTabelaServico tabela = new global::꽀.DadosTabelaServico();
        tabela.DefinirTabela(tipo);
        tabela.DefinirNomeTabela("APICALLS");
        return tabela;
    }

    [Fact]
    public void SoAsTabelasDoChatbotComLinhasSaoEnviadasAsOutrasTerminamSemEnvio()
    {
        ConexoesDBODBC.Sybase.MultiConexaoSybase conexao = Ambiente.Conectar();
        try
        {
            Onvio.Transmissao.OnvioServiceMessengerAction.ChatbotActionTransfer transferencia = new Onvio.Transmissao.OnvioServiceMessengerAction.ChatbotActionTransfer(conexao);

            // A table the chatbot does not send, with rows; a chatbot table without rows: neither
            // reaches the send (whose first step would read the hidden table).
            Assert.Equal(GeneralReturns.Success, transferencia.TransferTable("SELECT 1 AS X", Tabela(TransferTables.EmpresaFolha)));
            Assert.Equal(GeneralReturns.Success, transferencia.TransferTable("SELECT 1 AS X WHERE 1 = 0", Tabela(TransferTables.ChatbotResposta)));
            Assert.ThrowsAny<Exception>(() => transferencia.TransferTable("SELECT 1 AS X", Tabela(TransferTables.ChatbotResposta)));
        }
        finally
        {
            conexao.Desconectar();
        }
    }
}

/// <summary>BancoDados: the database probe's wait after failures and its pre-flight of the server's port.</summary>
public class MonitorSessaoBancoTests
{
    [Fact]
    public void EsperaDobraAPartirDaSegundaFalhaAteCincoMinutos()
    {
        Assert.Equal(TimeSpan.Zero, BancoDados.MonitorSessaoBanco.CalcularBackoff(0));
        Assert.Equal(TimeSpan.Zero, BancoDados.MonitorSessaoBanco.CalcularBackoff(1));
        Assert.Equal(TimeSpan.FromMinutes(1), BancoDados.MonitorSessaoBanco.CalcularBackoff(2));
        Assert.Equal(TimeSpan.FromMinutes(2), BancoDados.MonitorSessaoBanco.CalcularBackoff(3));
        Assert.Equal(TimeSpan.FromMinutes(4), BancoDados.MonitorSessaoBanco.CalcularBackoff(4));
        Assert.Equal(TimeSpan.FromMinutes(5), BancoDados.MonitorSessaoBanco.CalcularBackoff(5));
        Assert.Equal(TimeSpan.FromMinutes(5), BancoDados.MonitorSessaoBanco.CalcularBackoff(1000));
    }

    [Fact]
    public void PortaSoContaComoAcessivelQuandoAConexaoAbre()
    {
        TcpListener aberta = new TcpListener(IPAddress.Loopback, 0);
        aberta.Start();
        int portaAberta = ((IPEndPoint)aberta.LocalEndpoint).Port;
        TcpListener fechada = new TcpListener(IPAddress.Loopback, 0);
        fechada.Start();
        int portaFechada = ((IPEndPoint)fechada.LocalEndpoint).Port;
        fechada.Stop();
        try
        {
            Assert.True(BancoDados.MonitorSessaoBanco.PortaAcessivel("127.0.0.1", portaAberta, TimeSpan.FromSeconds(3)));
            Assert.False(BancoDados.MonitorSessaoBanco.PortaAcessivel("127.0.0.1", portaFechada, TimeSpan.FromSeconds(3)));
        }
        finally
        {
            aberta.Stop();
        }
    }
}

/// <summary>TorreTro/Sincronizadores/Garvelia: the checkpoints of each invoice feed kept on a company's row.</summary>
public class UltimaConsultaImportacaoTests
{
    [Fact]
    public void ConsultaDeNotasDeServicoFicaNoMarcoDasNotasDeServico()
    {
        var marcos = new TorreTro.Sincronizadores.Garvelia._3.UltimaConsultaImportacao.Entidades.ContabilUltimaConsultaImportacaoEntity();
        marcos.UltimaConsultaNotasSaida = "2024-01-02 03:04:05.000";

        marcos.DefinirUltimaConsultaNotasServico("2024-05-06 07:08:09.000");

        Assert.Equal("2024-05-06 07:08:09.000", marcos.UltimaConsultaNotasServico);
        Assert.Equal("2024-01-02 03:04:05.000", marcos.UltimaConsultaNotasSaida);
    }
}
