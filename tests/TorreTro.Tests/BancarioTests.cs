using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using ConexoesDBODBC.Sybase;
using Xunit;

// Issue 20, namespace 꼨 (banking, WebSocket handlers): the rules of the classes written from their
// callers that run without the hidden table — the unpacking of compressed payloads, the status of a
// conversation event's protocol, and (against the database stand-in, schema 091) what the
// transaction and signature handlers store and the control dates they move forward.
[Collection("TorreTro")]
public class BancarioTests : IDisposable
{
    readonly MultiConexaoSybase conexao;

    public BancarioTests()
    {
        Ambiente.Iniciar();
        this.conexao = Ambiente.Conectar();
    }

    public void Dispose()
    {
        this.conexao.Desconectar();
    }

    static string Compactar(string texto)
    {
        using (MemoryStream destino = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(destino, CompressionMode.Compress))
            {
                byte[] dados = Encoding.UTF8.GetBytes(texto);
                gzip.Write(dados, 0, dados.Length);
            }
            return Convert.ToBase64String(destino.ToArray());
        }
    }

    [Fact]
    public void PayloadCompactadoEhReconhecidoEExpandido()
    {
        꼨.꼨꾒 descompactador = new 꼨.꼨꾒();
        string json = "{\"pedido\":42,\"texto\":\"ação\"}";
        string compactado = Compactar(json);

        Assert.True(descompactador.꽀(compactado));
        Assert.Equal(json, descompactador.꽫(compactado));
    }

    [Fact]
    public void TextoComumNaoEhTratadoComoCompactado()
    {
        꼨.꼨꾒 descompactador = new 꼨.꼨꾒();
        Assert.False(descompactador.꽀("{\"pedido\":42}"));
        Assert.False(descompactador.꽀(Convert.ToBase64String(Encoding.UTF8.GetBytes("sem gzip"))));
        Assert.False(descompactador.꽀(string.Empty));
        Assert.False(descompactador.꽀(null));
    }

    [Fact]
    public void StatusDoProtocoloDaConversa()
    {
        꼨.꼨꽲 leitor = new 꼨.꼨꽲();
        Assert.Equal(1, leitor.꽫("1"));
        Assert.Equal(3, leitor.꽫(" 3 "));
        Assert.Equal(4, leitor.꽫("4"));
        // Anything that is not one of the four statuses is a plain event.
        Assert.Equal(2, leitor.꽫("9"));
        Assert.Equal(2, leitor.꽫("PROTOCOLO-123"));
        Assert.Equal(2, leitor.꽫(null));
    }

    [Fact]
    public void TransacaoFinanceiraGuardaOConteudoEAvancaADataDaUltima()
    {
        Ambiente.Executar("DELETE FROM bethadba.torretro_mensagens_recebidas WHERE tipo = 'TRANSACAO_FINANCEIRA'");
        Ambiente.Executar("DELETE FROM bethadba.geatendimento_datas_controle WHERE chave = 'TRANSACAO_FINANCEIRA'");

        string conteudo = "[{\"transaction_id\":\"a\",\"transaction_date\":\"2024-03-01T10:00:00\"},"
            + "{\"transaction_id\":\"b\",\"transaction_date\":\"2024-03-05T08:30:00\"}]";
        new 꼨.꼨꽛().꽀(conteudo, this.conexao);

        Assert.Equal(1L, Convert.ToInt64(Ambiente.Valor("SELECT count(*) FROM bethadba.torretro_mensagens_recebidas WHERE tipo = 'TRANSACAO_FINANCEIRA'")));
        Assert.Equal(new DateTime(2024, 3, 5, 8, 30, 0), new 꼨.꼨꽑().꽀(this.conexao, false));

        // An older transaction is stored but does not move the date back.
        new 꼨.꼨꽛().꽀("{\"transaction_id\":\"c\",\"transaction_date\":\"2024-02-01T00:00:00\"}", this.conexao);
        Assert.Equal(2L, Convert.ToInt64(Ambiente.Valor("SELECT count(*) FROM bethadba.torretro_mensagens_recebidas WHERE tipo = 'TRANSACAO_FINANCEIRA'")));
        Assert.Equal(new DateTime(2024, 3, 5, 8, 30, 0), new 꼨.꼨꽑().꽀(this.conexao, false));
    }

    [Fact]
    public void DocumentoAssinadoEhGuardadoEADataDoServicoAvanca()
    {
        Ambiente.Executar("DELETE FROM bethadba.torretro_mensagens_recebidas WHERE tipo = 'TRANSFERENCIA_ASSINATURA'");
        Ambiente.Executar("DELETE FROM bethadba.geatendimento_datas_controle WHERE chave = 'TRANSFERENCIA_ASSINATURA'");
        Assert.Null(new 꼨.꼨꾆().꽀(this.conexao, false));

        DateTime antes = DateTime.Now.AddSeconds(-1);
        new 꼨.꼨꼸().꽀("{\"documento\":1}", this.conexao);

        Assert.Equal("{\"documento\":1}", Convert.ToString(Ambiente.Valor("SELECT conteudo FROM bethadba.torretro_mensagens_recebidas WHERE tipo = 'TRANSFERENCIA_ASSINATURA'")));
        DateTime? data = new 꼨.꼨꾆().꽀(this.conexao, false);
        Assert.True(data.HasValue && data.Value >= antes);
    }

    [Fact]
    public void DataDoUltimoAtendimentoSoAvanca()
    {
        Ambiente.Executar("DELETE FROM bethadba.geatendimento_datas_controle WHERE chave = 'EVENTOS_ATENDIMENTO'");
        꼨.꼨꽞 registro = new 꼨.꼨꽞();

        registro.꽀("2024-05-10T12:00:00", this.conexao, false);
        registro.꽀("2024-05-01T12:00:00", this.conexao, false);

        Assert.Equal(new DateTime(2024, 5, 10, 12, 0, 0), Convert.ToDateTime(Ambiente.Valor("SELECT data FROM bethadba.geatendimento_datas_controle WHERE chave = 'EVENTOS_ATENDIMENTO'")));
    }
}
