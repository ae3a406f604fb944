using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using gv = a.gv;

namespace 꽷
{
    /// <summary>
    /// Calc. Hor.
    /// </summary>
    public class ClockValidator
    {
        /// <summary>
        /// Host name for the time source; the lookup itself reads a different value through gv.
        /// </summary>
        private const string NtpServer = "time.windows.com";
        private const int NtpPort = 123;
        private const byte TransmitTimeOffset = 40;
        private const byte TransmitFractionOffset = 44;
        /// <summary>
        /// Clocks more than this many whole minutes apart count as out of sync.
        /// </summary>
        private const int MaxDifferenceMinutes = 5; // total minutes
        private const string ServerTimeErrorMessage = "Não foi possível verificar a data e hora do servidor. ";
        private const string RunServicePrompt = "Deseja iniciar o serviço mesmo assim? ";
        private MultiConexaoSybase _connection;

        public MultiConexaoSybase Connection
        {
            get
            {
                return this._connection;
            }
            set
            {
                this._connection = value;
            }
        }

        /// <summary>
        /// Inicializa uma nova instância dessa classe.
        /// </summary>
        /// <param name="conexao">Conexão com o banco de dados.</param>
        public ClockValidator(MultiConexaoSybase conexao)
        {
            this.Connection = conexao;
        }

        /// <summary>
        /// Valida a data e hora do servidor NTP em relação à data e hora do banco de dados.
        /// </summary>
        /// <returns>True caso data e horas estejam sincronizados.</returns>
        public bool IsDateTimeSynchronized()
        {
            // Both start equal; if either lookup throws, the check reports not synchronized.
            DateTime oNowNTP = DateTime.Now,
                oNowWindows = DateTime.Now;
            bool bResult = true;
            try
            {
                oNowNTP = this.GetNtpLocalTime();
                oNowWindows = this.GetDatabaseTime();
            }
            catch (Exception ex)
            {
                this.LogError(gv.꼩꼝() + ex.Message);
                return false;
            }

            // Truncation to whole minutes means a 5 min 59 s gap still passes.
            if (this.DifferenceInMinutes(oNowNTP, oNowWindows) > MaxDifferenceMinutes)
            {
                bResult = false;
            }
            return bResult;
        }

        private bool ConfirmRun()
        {
            return MessageBox.Show(gv.꼩꽶(), gv.꼩꽊(),
                MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        /// <summary>
        /// Absolute difference truncated toward zero, e.g. 7.9 minutes gives 7.
        /// </summary>
        private int DifferenceInMinutes(DateTime current, DateTime toCompare)
        {
            int iR;
            if (current > toCompare)
            {
                iR = (int)current.Subtract(toCompare).TotalMinutes;
            }
            else
            {
                iR = (int)toCompare.Subtract(current).TotalMinutes;
            }

            return iR;
        }

        private void LogError(string message)
        {
            꽀.LogGrupo oMessage = new 꽀.LogGrupo();
            oMessage.DefinirConexao(this.Connection);
            oMessage.GravarLog(message, 2L, 0L, atendimento.Enums.SolutionCodes.None);
        }

        private DateTime GetNtpLocalTime()
        {
            try
            {
                DateTime currentTime = this.GetNtpUtcTime();
                TimeZoneInfo oTimeZoneInfo = this.GetLocalTimeZone();
                return TimeZoneInfo.ConvertTimeFromUtc(currentTime, oTimeZoneInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(gv.꼩꽲() + ex.Message);
            }
        }

        private TimeZoneInfo GetLocalTimeZone()
        {
            // Clears cached zone data so a changed system time zone is picked up.
            TimeZoneInfo.ClearCachedData();
            return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneInfo.Local.Id);
        }

        private DateTime GetNtpUtcTime()
        {
            // NTP message size - 16 bytes of the digest (RFC 2030)
            byte[] ntpData = new byte[48];

            // Setting the Leap Indicator, Version Number and Mode values
            ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram,
                ProtocolType.Udp);

            // Connect to the server
            socket.Connect(this.GetNtpEndPoint());
            // Set after Connect but before Receive; a missing reply throws after 3 seconds instead
            // of blocking forever.
            socket.ReceiveTimeout = 3000;
            // Send the request
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();

            //Offset to get to the "Transmit Timestamp" field (time at which the reply 
            //departed the server for the client, in 64-bit timestamp format."
            ulong ulIntPart = this.GetIntPart(ntpData);
            ulong ulFractPart = this.GetFractPart(ntpData);

            // Fraction is in units of 2^-32 s; e.g. 0x80000000 gives 500 ms. Seconds are counted
            // from 1900-01-01 UTC.
            ulong ulMiliseconds = ulIntPart * 1000 + ulFractPart * 1000 / 0x100000000L;
            return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(
                (long)ulMiliseconds);
        }

        private uint GetIntPart(byte[] ntpData)
        {
            //Offset to get to the "Transmit Timestamp" field (time at which the reply 
            //departed the server for the client, in 64-bit timestamp format."
            byte offsetTransmitTime = 40;

            // NTP fields are big-endian, BitConverter reads host order, hence the swap.
            ulong ulIntPart = BitConverter.ToUInt32(ntpData, offsetTransmitTime);

            //Convert From big-endian to little-endian

            return this.SwapEndianness(ulIntPart);
        }

        private uint GetFractPart(byte[] ntpData)
        {
            //Offset to get to the "Transmit Timestamp" field (time at which the reply 
            //departed the server for the client, in 64-bit timestamp format."
            byte offsetTransmitTime = 44;

            ulong ulIntPart = BitConverter.ToUInt32(ntpData, offsetTransmitTime);

            //Convert From big-endian to little-endian

            return this.SwapEndianness(ulIntPart);
        }

        private IPEndPoint GetNtpEndPoint()
        {
            // Only the first resolved address is tried; an empty list throws.
            return new IPEndPoint(Dns.GetHostEntry(gv.꼩꾇()).AddressList[0],
                NtpPort);
        }

        private uint SwapEndianness(ulong x)
        {
            // Reverses the four low bytes, e.g. 0x11223344 becomes 0x44332211.
            return (uint)(((x & 0x000000FF) << 24) +
                          ((x & 0x0000FF00) << 8) +
                          ((x & 0x00FF0000) >> 8) +
                          ((x & 0xFF000000) >> 24));
        }

        private DateTime GetDatabaseTime()
        {
            try
            {
                // Default text used when the query returns no rows; it must still parse as a date.
                string sDateTime = gv.꽵();
                string sProcedure = gv.꼩꽴();

                ODBCManager parameters = new ODBCManager()
                {
                    CommandModel = sProcedure.ToString(),
                    TableName = gv.꼩꾕()
                };

                using (DataTable dt = this.Connection.GetDataTable(parameters, false))
                {
                    if (dt.Rows.Count > 0)
                    {
                        sDateTime = dt.Rows[0][gv.꼩꾕()].ToString();
                    }
                }
                // Parsed with the current culture, so the database text must match the local date
                // format.
                return Convert.ToDateTime(sDateTime.ToString());
            }
            catch (Exception ex)
            {
                throw new Exception(gv.꼩꽬() + ex.Message);
            }
        }
    }
}
