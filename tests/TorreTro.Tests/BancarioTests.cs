using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

// Namespace 꼨 (banking, WebSocket handlers): the rules of the classes written from their callers
// that run without the hidden table — the unpacking of compressed payloads and the status of a
// conversation event's protocol.
public class BancarioTests
{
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
        꼨.DescompactadorConteudo descompactador = new 꼨.DescompactadorConteudo();
        string json = "{\"pedido\":42,\"texto\":\"ação\"}";
        string compactado = Compactar(json);

        Assert.True(descompactador.꽀(compactado));
        Assert.Equal(json, descompactador.꽫(compactado));
    }

    [Fact]
    public void TextoComumNaoEhTratadoComoCompactado()
    {
        꼨.DescompactadorConteudo descompactador = new 꼨.DescompactadorConteudo();
        Assert.False(descompactador.꽀("{\"pedido\":42}"));
        Assert.False(descompactador.꽀(Convert.ToBase64String(Encoding.UTF8.GetBytes("sem gzip"))));
        Assert.False(descompactador.꽀(string.Empty));
        Assert.False(descompactador.꽀(null));
    }

    [Fact]
    public void StatusDoProtocoloDaConversa()
    {
        꼨.LeitorStatusProtocolo leitor = new 꼨.LeitorStatusProtocolo();
        Assert.Equal(1, leitor.꽫("1"));
        Assert.Equal(3, leitor.꽫(" 3 "));
        Assert.Equal(4, leitor.꽫("4"));
        // Anything that is not one of the four statuses is a plain event.
        Assert.Equal(2, leitor.꽫("9"));
        Assert.Equal(2, leitor.꽫("PROTOCOLO-123"));
        Assert.Equal(2, leitor.꽫(null));
    }
}
