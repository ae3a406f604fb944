using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;
using Microsoft.Extensions.DependencyInjection;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Application.UseCases.GetOrAssembleEventXml;
using RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;
using RENRATOR.InvoiceEvents.Infrastructure.DependencyInjection;
using RENRATOR.InvoiceEvents.Infrastructure.Persistence;
using RENRATOR.InvoiceEvents.Infrastructure.Soap;
using Xunit;

/// <summary>
/// The container as the service (043) builds it: AddInvoiceEvents, a scope bound to its open
/// connection for the XML, and a send pipeline over the same connection.
/// </summary>
public class AddInvoiceEventsTests : IClassFixture<Banco>
{
    private readonly ServiceProvider provedor = new ServiceCollection().AddInvoiceEvents().BuildServiceProvider();

    private SendEventResult Enviar(int emp, ISoapClient soap)
    {
        var conexao = new MultiConexaoSybase();
        conexao.Conectar(Banco.Dsn, Banco.Usuario, Banco.Senha, "InvoiceEvents-Tests");
        try
        {
            string xml;
            using (IServiceScope escopo = provedor.CreateScope())
            {
                escopo.ServiceProvider.GetRequiredService<IConnectionAccessor>().Conexao = conexao;
                xml = escopo.ServiceProvider.GetRequiredService<GetOrAssembleEventXmlUseCase>().Execute(new EventKey(emp, 1, 211124, emp));
            }
            var certificados = provedor.GetRequiredService<ICertificateProvider>();
            using (var handler = SoapClientHandlerFactory.Create(certificados.Load(Banco.Certificado, "1234"), new ProxyConfig()))
            using (var svrs = new SvrsSoapClient(handler))
            {
                var useCase = new SendEventUseCase(certificados, provedor.GetRequiredService<IXmlSigner>(), soap ?? svrs,
                    provedor.GetRequiredService<IEventEnvelopeBuilder>(), provedor.GetRequiredService<IEventResponseParser>(), new SybaseEventRepository(conexao));
                return useCase.Execute(new SendEventCommand(emp, 1, 211124, emp, xml, Banco.Certificado, "1234"));
            }
        }
        finally
        {
            conexao.Desconectar();
        }
    }

    [Fact]
    public void Evento_aceito_em_periodo_apurado_ganha_o_aviso()
    {
        const int emp = 9401;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));
        Banco.Executar("INSERT INTO bethadba.efsdoimp (codi_emp, codi_imp, data_sim) VALUES (?, 183, '2025-10-31')", emp);

        SendEventResult resultado = Enviar(emp, null);

        Assert.Equal(EventOutcome.Accepted, resultado.Outcome);
        Assert.Equal(2, Banco.Situacao(emp, 1, 211124));
        Assert.Equal("0,135", Banco.Valor("SELECT string_agg(codigo_mensagem::text, ',' ORDER BY codigo_mensagem) FROM bethadba.efeventos_envio_arquivos_mensagem WHERE codi_emp = ?", emp));
    }

    [Fact]
    public void Servico_paralisado_devolve_o_evento_para_envio()
    {
        const int emp = 9402;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));
        SendEventResult resultado = Enviar(emp, new Paralisado());

        Assert.False(resultado.Success);
        Assert.Equal(108, resultado.StatusCode);
        Assert.Equal(EventOutcome.TransientError, resultado.Outcome);
        Assert.Equal(1, Banco.Situacao(emp, 1, 211124));
    }

    [Fact]
    public void Resposta_ilegivel_devolve_o_evento_para_envio()
    {
        const int emp = 9403;
        Banco.Empresa(emp);
        Banco.Evento(emp, 1, 211124, emp, Banco.Chave(emp));
        SendEventResult resultado = Enviar(emp, new SemCStat());

        Assert.False(resultado.Success);
        Assert.Equal(EventOutcome.TransientError, resultado.Outcome);
        Assert.Equal(1, Banco.Situacao(emp, 1, 211124));
    }

    private sealed class SemCStat : ISoapClient
    {
        public Task<string> SendAsync(string envelope, EnvironmentType environment) => Task.FromResult(
            "<retEnvEvento versao=\"1.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><idLote>1</idLote><tpAmb>2</tpAmb></retEnvEvento>");
    }

    private sealed class Paralisado : ISoapClient
    {
        public Task<string> SendAsync(string envelope, EnvironmentType environment) => Task.FromResult(
            "<retEnvEvento versao=\"1.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><idLote>1</idLote><tpAmb>2</tpAmb><verAplic>SVRS</verAplic>" +
            "<cOrgao>43</cOrgao><cStat>108</cStat><xMotivo>Servico Paralisado Momentaneamente</xMotivo></retEnvEvento>");
    }
}
