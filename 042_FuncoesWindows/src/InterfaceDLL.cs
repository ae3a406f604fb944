/*
 * Reports two clock readings as strings: the local time at which Windows last started, derived
 * from the system tick count, and the current time taken from a network time server and shown in
 * the machine's time zone. The network path sends one 48-byte request over UDP, reads the transmit
 * timestamp from the reply, builds a UTC DateTime from it and converts that to local time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace FuncoesWindows
{
    public class InterfaceDLL
    {
        private const string SNTP = "time.windows.com";
        private const int PORTA_NTP = 123;
        private const byte START_INDEX_SEGUNDOS = 40;
        private const byte START_INDEX_FRACAO_SEGUNDOS = 44;

        [DllImport("kernel32")]
        private extern static ulong GetTickCount64();

        public static String GetLastInicializationWindows()
        {
            // The tick count is milliseconds since system start, so subtracting it from now gives
            // the start time; for example, 90,000,000 ms places it 25 hours ago.
            TimeSpan timeSpan = TimeSpan.FromMilliseconds(GetTickCount64());
            return (DateTime.Now - timeSpan).ToString();
        }

        public static String GetDataHoraUtcOnline()
        {
            DateTime dataHoraMeridiano = GetDataHoraMeridiano();
            TimeZoneInfo fusoHorarioConfiguradoNaMaquina = GetFusoHorarioConfiguradoNaMaquina();
            return TimeZoneInfo.ConvertTimeFromUtc(dataHoraMeridiano, fusoHorarioConfiguradoNaMaquina).ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static TimeZoneInfo GetFusoHorarioConfiguradoNaMaquina()
        {
            // Dropping cached zone data lets a changed local time zone setting take effect before
            // the lookup.
            TimeZoneInfo.ClearCachedData();
            return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
        }

        private static DateTime GetDataHoraMeridiano()
        {
            byte[] ntpDataHora = new byte[48];
            ntpDataHora[0] = 0x1B; //LeapIndicator = 0 (sem aviso), VN = 3 (versao 3) and Mode = 3 (client)
            Socket socketNtp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socketNtp.Connect(GetIpEndPointSntp());
            // With this timeout, a lost reply makes Receive throw after three seconds instead of
            // blocking.
            socketNtp.ReceiveTimeout = 3000;
            socketNtp.Send(ntpDataHora);
            socketNtp.Receive(ntpDataHora);
            socketNtp.Close();
            ulong segundos = GetSegundos(ntpDataHora);
            ulong fracaoSegundos = GetFracaoSegundos(ntpDataHora);
            // The fraction counts units of 2^-32 seconds, so 0x80000000 adds 500 ms; with 1 second
            // this gives 1500 ms.
            ulong milesegundos = segundos * 1000 + fracaoSegundos * 1000 / 0x100000000L;
            return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((long)milesegundos);
        }

        private static uint GetSegundos(byte[] ntpDataHora)
        {
            // BitConverter reads in host order, so the swap turns this big-endian field into its
            // value on a little-endian host.
            return CastingBigEndianToLittleEndian(BitConverter.ToUInt32(ntpDataHora, START_INDEX_SEGUNDOS));
        }

        private static uint GetFracaoSegundos(byte[] ntpDataHora)
        {
            return CastingBigEndianToLittleEndian(BitConverter.ToUInt32(ntpDataHora, START_INDEX_FRACAO_SEGUNDOS));
        }

        private static uint CastingBigEndianToLittleEndian(ulong x)
        {
            // Reverses the four low bytes, for example 0x11223344 becomes 0x44332211.
            return (uint)(((x & 0x000000ff) << 24) +
                    ((x & 0x0000ff00) << 8) +
                    ((x & 0x00ff0000) >> 8) +
                    ((x & 0xff000000) >> 24));
        }

        private static IPEndPoint GetIpEndPointSntp()
        {
            // Uses only the first resolved address; an IPv6 address first would not match the
            // InterNetwork socket.
            // The environment variable FUNCOESWINDOWS_SNTP ("host" or "host:port") replaces the
            // default server.
            string[] servidor = (Environment.GetEnvironmentVariable("FUNCOESWINDOWS_SNTP") ?? SNTP).Split(':');
            string ipv4 = Dns.GetHostEntry(servidor[0]).AddressList[0].ToString();
            // Without a ":port" suffix the port is 123; a non-numeric suffix makes int.Parse
            // throw.
            return new IPEndPoint(IPAddress.Parse(ipv4), servidor.Length > 1 ? int.Parse(servidor[1]) : PORTA_NTP);
        }
    }
}
