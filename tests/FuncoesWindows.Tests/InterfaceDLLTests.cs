using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using FuncoesWindows;
using Xunit;

// GetDataHoraUtcOnline asks an SNTP server on 127.0.0.1, named by FUNCOESWINDOWS_SNTP; the test
// plays the server.
public class InterfaceDLLTests
{
    [Fact]
    public void HoraDoServidorSntpEmHoraLocal()
    {
        using (var servidor = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            Environment.SetEnvironmentVariable("FUNCOESWINDOWS_SNTP", "127.0.0.1:" + ((IPEndPoint)servidor.Client.LocalEndPoint).Port);
            var utc = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            Task.Run(() =>
            {
                var cliente = new IPEndPoint(IPAddress.Any, 0);
                servidor.Receive(ref cliente);
                uint segundos = (uint)(utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                byte[] resposta = new byte[48];
                for (int i = 0; i < 4; i++) resposta[40 + i] = (byte)(segundos >> (24 - 8 * i));
                servidor.Send(resposta, 48, cliente);
            });
            Assert.Equal(TimeZoneInfo.ConvertTimeFromUtc(utc, TimeZoneInfo.Local).ToString("yyyy-MM-dd HH:mm:ss"),
                InterfaceDLL.GetDataHoraUtcOnline());

            // A server that never answers: the 3 s receive timeout ends the call.
            Assert.Throws<SocketException>(() => InterfaceDLL.GetDataHoraUtcOnline());
        }
    }
}
