using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using RENRATOR.InvoiceEvents.Exports;
using Xunit;

public class PowerBuilderExportsTests : IClassFixture<Banco>
{
    public PowerBuilderExportsTests()
    {
        ContainerFactory.Reset();
        PowerBuilderExports.InvoiceEvents_InitDbAuth(Banco.Dsn, Banco.Usuario, Banco.Senha);
    }

    private static string Enviar(int emp, int envio, int idEvento, int nota, string certificado = null)
    {
        string xml = PowerBuilderExports.GetOrAssembleEventXml(emp, envio, idEvento, nota);
        Assert.StartsWith("<envEvento", xml);
        return PowerBuilderExports.SendEvent(emp, envio, nota, idEvento, 1, xml, certificado ?? Banco.Certificado, "1234");
    }

    private static object Arquivos(int emp, int envio, int idEvento) => Banco.Valor(
        "SELECT string_agg(tipo_arquivo, '' ORDER BY tipo_arquivo) FROM bethadba.efeventos_envio_arquivos_xml WHERE codi_emp = ? AND i_envio = ? AND id_evento = ?", emp, envio, idEvento);

    [Fact]
    public void Ping_e_GetVersion()
    {
        Assert.Equal(1, PowerBuilderExports.Ping());
        Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", PowerBuilderExports.GetVersion());
    }

    [Theory]
    [InlineData(211124)]
    [InlineData(211150)]
    [InlineData(211130)]
    [InlineData(112120)]
    [InlineData(112140)]
    [InlineData(112130)]
    [InlineData(112150)]
    [InlineData(112110)]
    public void SendEvent_assina_envia_e_grava_o_retorno(int idEvento)
    {
        const int emp = 9301;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, idEvento, 100, Banco.Chave(100));

        string xml = PowerBuilderExports.GetOrAssembleEventXml(emp, 1, idEvento, 100);
        Assert.Contains("<tpEvento>" + idEvento + "</tpEvento>", xml);
        Assert.Equal(xml, PowerBuilderExports.GetOrAssembleEventXml(emp, 1, idEvento, 100));

        Assert.Matches(@"^OK\|135\|Evento registrado e vinculado a NF-e\|143\d{12}\|2$", PowerBuilderExports.SendEvent(emp, 1, 100, idEvento, 1, xml, Banco.Certificado, "1234"));
        Assert.Equal(2, Banco.Situacao(emp, 1, idEvento));
        Assert.Equal(135, Banco.Valor("SELECT codigo_mensagem FROM bethadba.efeventos_envio_arquivos_mensagem WHERE codi_emp = ? AND id_evento = ?", emp, idEvento));
        Assert.Equal("ER", Arquivos(emp, 1, idEvento));
        Assert.StartsWith("SKIP|", PowerBuilderExports.SendEvent(emp, 1, 100, idEvento, 1, xml, Banco.Certificado, "1234"));
    }

    [Fact]
    public void Cancelamento_cancela_o_evento_de_origem()
    {
        const int emp = 9302;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));
        string origem = Enviar(emp, 1, 211124, emp);
        Banco.Evento(emp, 2, 110001, emp, Banco.Chave(emp), 1, 211124);

        string xml = PowerBuilderExports.GetOrAssembleEventXml(emp, 2, 110001, emp);
        Assert.Contains("<tpEventoAut>211124</tpEventoAut><nProtEvento>" + origem.Split('|')[3] + "</nProtEvento>", xml);
        Assert.StartsWith("OK|135|", PowerBuilderExports.SendEvent(emp, 2, emp, 110001, 1, xml, Banco.Certificado, "1234"));
        Assert.Equal(7, Banco.Situacao(emp, 1, 211124));
        Assert.Equal(2, Banco.Valor("SELECT i_envio_cancelamento FROM bethadba.efeventos_envio_arquivos WHERE codi_emp = ? AND i_envio = 1", emp));
    }

    [Fact]
    public void SendEvent_de_evento_rejeitado_grava_a_rejeicao()
    {
        const int emp = 9303;
        Banco.Empresa(emp);
        string chave = Banco.Chave(emp);
        Banco.Evento(emp, 1, 211124, emp, chave.Substring(0, 43) + (chave[43] == '9' ? '0' : (char)(chave[43] + 1)));

        Assert.Equal("OK|236|Rejeicao: Chave de Acesso com digito verificador invalido||4", Enviar(emp, 1, 211124, emp));
        Assert.Equal(4, Banco.Situacao(emp, 1, 211124));
        Assert.Equal(236, Banco.Valor("SELECT codigo_mensagem FROM bethadba.efeventos_envio_arquivos_mensagem WHERE codi_emp = ?", emp));
    }

    [Fact]
    public void SendEvent_com_certificado_vencido_devolve_o_evento_para_envio()
    {
        const int emp = 9304;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));

        Assert.StartsWith("ERROR|Certificado expirado em ", Enviar(emp, 1, 211124, emp, Banco.CertificadoVencido));
        Assert.Equal(1, Banco.Situacao(emp, 1, 211124));
        Assert.Equal("E", Arquivos(emp, 1, 211124));
    }

    [Fact]
    public void SendEvent_sem_XML_envia_o_XML_gravado_do_evento()
    {
        const int emp = 9308;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));
        Assert.StartsWith("<envEvento", PowerBuilderExports.GetOrAssembleEventXml(emp, 1, 211124, emp));

        Assert.StartsWith("OK|135|", PowerBuilderExports.SendEvent(emp, 1, emp, 211124, 1, "", Banco.Certificado, "1234"));
        Assert.Equal(2, Banco.Situacao(emp, 1, 211124));
    }

    [Fact]
    public void SendEvent_que_falha_ao_assinar_devolve_o_evento_para_envio()
    {
        const int emp = 9309;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));

        Assert.StartsWith("ERROR|", PowerBuilderExports.SendEvent(emp, 1, emp, 211124, 1, "", Banco.Certificado, "1234"));
        Assert.Equal(1, Banco.Situacao(emp, 1, 211124));
    }

    [Fact]
    public void InitDb_sem_credenciais_nao_conecta()
    {
        ContainerFactory.Reset();
        PowerBuilderExports.InvoiceEvents_InitDb(Banco.Dsn);
        Assert.Equal("ERROR|Conexão inválida, verifique os parâmetros fornecidos.", PowerBuilderExports.GetOrAssembleEventXml(9105, 1, 211124, 9105));
    }

    [Fact]
    public void InitDbHandle_usa_a_conexao_ODBC_do_host()
    {
        const int emp = 9306;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211150, emp, Banco.Chave(emp));
        Assert.Equal(0, Odbc.SQLAllocHandle(1, IntPtr.Zero, out IntPtr ambiente));
        Odbc.SQLSetEnvAttr(ambiente, 200, new IntPtr(3), 0);
        Assert.Equal(0, Odbc.SQLAllocHandle(2, ambiente, out IntPtr hdbc));
        Assert.True(Odbc.SQLConnect(hdbc, Banco.Dsn, -3, Banco.Usuario, -3, Banco.Senha, -3) >= 0);
        try
        {
            ContainerFactory.Reset();
            PowerBuilderExports.InvoiceEvents_InitDbHandle(hdbc);
            Assert.StartsWith("OK|135|", Enviar(emp, 1, 211150, emp));
            Assert.Equal(2, Banco.Situacao(emp, 1, 211150));
            Assert.Equal("ER", Arquivos(emp, 1, 211150));
        }
        finally
        {
            ContainerFactory.Reset();
            Odbc.SQLDisconnect(hdbc);
            Odbc.SQLFreeHandle(2, hdbc);
            Odbc.SQLFreeHandle(1, ambiente);
        }
    }

    [Fact]
    public void InitProxy_envia_pelo_proxy()
    {
        const int emp = 9307;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        string pedido = null;
        proxy.BeginAcceptTcpClient(r =>
        {
            using (TcpClient cliente = proxy.EndAcceptTcpClient(r))
            {
                var fluxo = cliente.GetStream();
                pedido = new StreamReader(fluxo).ReadLine();
                byte[] resposta = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                fluxo.Write(resposta, 0, resposta.Length);
            }
        }, null);
        string url = Environment.GetEnvironmentVariable("INVOICEEVENTS_HOMOLOGATION_URL");
        Environment.SetEnvironmentVariable("INVOICEEVENTS_HOMOLOGATION_URL", "http://sefaz.invalid/ws/recepcaoevento4.asmx");
        try
        {
            PowerBuilderExports.InvoiceEvents_InitProxy(1, "127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port, "", "");
            Assert.StartsWith("ERROR|", Enviar(emp, 1, 211124, emp));
            Assert.Equal("POST http://sefaz.invalid/ws/recepcaoevento4.asmx HTTP/1.1", pedido);
            Assert.Equal(1, Banco.Situacao(emp, 1, 211124));
        }
        finally
        {
            Environment.SetEnvironmentVariable("INVOICEEVENTS_HOMOLOGATION_URL", url);
            proxy.Stop();
        }
    }

    /// <summary>The host's own ODBC connection (unixODBC here).</summary>
    private static class Odbc
    {
        [DllImport("odbc32.dll")] public static extern short SQLAllocHandle(short tipo, IntPtr entrada, out IntPtr saida);
        [DllImport("odbc32.dll")] public static extern short SQLSetEnvAttr(IntPtr ambiente, int atributo, IntPtr valor, int tamanho);
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)] public static extern short SQLConnect(IntPtr hdbc, string dsn, short t1, string usuario, short t2, string senha, short t3);
        [DllImport("odbc32.dll")] public static extern short SQLDisconnect(IntPtr hdbc);
        [DllImport("odbc32.dll")] public static extern short SQLFreeHandle(short tipo, IntPtr handle);
    }
}
