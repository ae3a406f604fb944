// Stands in for an SNTP time server (time.windows.com for 042 FuncoesWindows). It answers each
// 48-byte client request on 127.0.0.1 with this machine's UTC clock as the transmit timestamp.
// Run: csharp -s stubs/SntpServer/sntp.cs [port]   (default port 12300)
using System.Net;
using System.Net.Sockets;

int porta = Args.Length > 0 ? int.Parse(Args[0]) : 12300;
var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, porta));
Console.WriteLine("sntp stand-in on 127.0.0.1:" + porta);
while (true)
{
    var cliente = new IPEndPoint(IPAddress.Any, 0);
    byte[] pedido = udp.Receive(ref cliente);
    if (pedido.Length < 48) continue;
    var resposta = new byte[48];
    resposta[0] = (byte)((pedido[0] & 0x38) | 4); // same version, mode 4 (server)
    resposta[1] = 1;                               // stratum 1
    Array.Copy(pedido, 40, resposta, 24, 8);       // originate = client's transmit time
    double ms = (DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
    ulong segundos = (ulong)(ms / 1000), fracao = (ulong)((ms % 1000) * 0x100000000L / 1000);
    for (int i = 0; i < 4; i++)
    {
        resposta[40 + i] = resposta[32 + i] = (byte)(segundos >> (24 - 8 * i));
        resposta[44 + i] = resposta[36 + i] = (byte)(fracao >> (24 - 8 * i));
    }
    udp.Send(resposta, 48, cliente);
    Console.WriteLine("answered " + cliente);
}
