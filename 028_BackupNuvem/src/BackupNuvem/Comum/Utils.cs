/*
 * Static helpers for the backup uploader: trimming paths, formatting dates and GUIDs as SQL
 * literals, finding week and day boundaries, building date and hour ranges, reading INI values,
 * deleting files, MD5 hashing, XML round-tripping and sizing S3 multipart parts. getTamanhoPartes
 * and calcularHashArquivoS3 work as a pair: the hash splits the file at the same part size the
 * uploader uses, so the local checksum can be compared with the value S3 returns for a multipart
 * upload. Most methods catch their exceptions and return an empty or null value, logging through
 * ControleLog where they do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Security.Cryptography;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;


namespace BackupNuvem.Comum
{
    public static class Utils
    {
        /// <summary>
        /// Strips trailing backslashes and slashes but stops once the string is 3 characters or
        /// shorter, so a drive root like "C:\" keeps its separator while "C:\dados\\" becomes
        /// "C:\dados". A null argument throws on the Equals call.
        /// </summary>
        public static string removeBarraFinal(string asString)
        {
            if (!asString.Equals(""))
            {
                while (asString.EndsWith(@"\") || asString.EndsWith(@"/"))
                {
                    if (asString.Length > 3)
                    {
                        asString = asString.Substring(0, asString.Length - 1);
                    }
                    else {
                        break;
                    }
                }
            }
            return asString;
        }

        /// <summary>
        /// Culture-independent, case-insensitive ordering with String.Compare's negative, zero or
        /// positive result, so "abc" and "ABC" give 0.
        /// </summary>
        public static int compararString(String asString1, String asString2)
        {
            return String.Compare(asString1, asString2, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The invariant culture keeps the separators independent of the machine's regional
        /// settings, and the value comes back wrapped in single quotes with millisecond precision,
        /// ready to embed in SQL.
        /// </summary>
        public static string getDateTimeFormatoBanco(DateTime aDateTime)
        {
            return "'" + aDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// Reads one key from an INI file under the user's roaming application-data folder. A
        /// missing file, a null or empty value and any exception all yield "", so callers never
        /// receive null.
        /// </summary>
        public static String getValorContabilINI(String asSecao, String asChave)
        {
            String lsValor;
            try
            {
                String lsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                String lsFullPath = lsPath + "\\Garrovio\\contabil.ini";
                if (File.Exists(lsFullPath))
                {
                    꺢.ArquivoIni lIniFile = new 꺢.ArquivoIni(lsFullPath);
                    lsValor = lIniFile.LeValor(asSecao, asChave);

                    if (string.IsNullOrEmpty(lsValor))
                    {
                        lsValor = "";
                    }
                }
                else
                {
                    lsValor = "";
                }
            }
            catch
            {
                lsValor = "";
            }
            return lsValor;
        }

        /// <summary>
        /// Steps back one day at a time to the Sunday on or before the given date and returns that
        /// day's midnight; a Sunday input only loses its time of day.
        /// </summary>
        public static DateTime getDataPrimeiroDiaSemana(DateTime adtDataBase)
        {
            while (adtDataBase.DayOfWeek != DayOfWeek.Sunday)
            {
                adtDataBase = adtDataBase.AddDays(-1);
            }
            adtDataBase = adtDataBase.Date + new TimeSpan(0, 0, 0);
            return adtDataBase;
        }

        /// <summary>
        /// Steps forward to the Saturday on or after the date and returns the last millisecond of
        /// that day (midnight plus one day minus 1 ms), so together with getDataPrimeiroDiaSemana
        /// it spans a full Sunday-to-Saturday week.
        /// </summary>
        public static DateTime getDataUltimoDiaSemana(DateTime adtDataBase)
        {
            while (adtDataBase.DayOfWeek != DayOfWeek.Saturday)
            {
                adtDataBase = adtDataBase.AddDays(1);
            }
            adtDataBase = adtDataBase.Date + new TimeSpan(0, 0, 0);
            return adtDataBase.AddDays(1).AddMilliseconds(-1);
        }

        public static DateTime getDateTimePrimeiraHoraDia(DateTime aDataBase)
        {
            return aDataBase.Date + new TimeSpan(0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Returns 23:59:59.999 of the same day, leaving the ticks below the millisecond at zero.
        /// </summary>
        public static DateTime getDateTimeUltimaHoraDia(DateTime aDataBase)
        {
            return aDataBase.Date + new TimeSpan(0, 23, 59, 59, 999);
        }

        /// <summary>
        /// Keeps the hour and minute but drops seconds and fractions, e.g. 10:42:37.5 becomes
        /// 10:42:00.
        /// </summary>
        public static DateTime getDateTimeSegundosZerado(DateTime aDataBase)
        {
            return aDataBase.Date + new TimeSpan(aDataBase.Hour, aDataBase.Minute, 0);
        }

        /// <summary>
        /// Current local time with sub-millisecond ticks removed, matching the millisecond
        /// precision of getDateTimeFormatoBanco.
        /// </summary>
        public static DateTime getDateTimeAtualMilisegundosTrucados()
        {
            return truncar(DateTime.Now, TimeSpan.TicksPerMillisecond);
        }

        /// <summary>
        /// Rounds down to a multiple of roundTicks by subtracting the remainder; with
        /// TicksPerMillisecond (10,000), a Ticks value ending in 1,234,567 ends in 1,230,000.
        /// </summary>
        static DateTime truncar(DateTime date, long roundTicks)
        {
            return new DateTime(date.Ticks - date.Ticks % roundTicks);
        }

        /// <summary>
        /// Yields each calendar day at midnight from the first date through the last, both
        /// inclusive; times of day are ignored, and an end before the start yields nothing.
        /// </summary>
        public static IEnumerable<DateTime> diasEntre(DateTime adtInicial, DateTime adtFinal)
        {
            for (DateTime lDia = adtInicial.Date; lDia.Date <= adtFinal.Date; lDia = lDia.AddDays(1))
            {
                yield return lDia;
            }
        }

        /// <summary>
        /// Yields times of day from start to end inclusive in steps of aiIntervalo hours, e.g.
        /// 08:00 to 12:00 with a step of 2 gives 08:00, 10:00 and 12:00.
        /// </summary>
        public static IEnumerable<TimeSpan> horasEntre(TimeSpan atsInicial, TimeSpan atsFinal, int aiIntervalo = 1)
        {
            for (TimeSpan lHora = atsInicial; lHora <= atsFinal; lHora = lHora.Add(new TimeSpan(aiIntervalo, 0, 0)))
            {
                yield return lHora;
            }
        }

        /// <summary>
        /// Starts at midnight of the first date, not at its time, and keeps stepping until the date
        /// passes the last day, so the last day is covered to its final step; one day with a 6-hour
        /// step gives 00:00, 06:00, 12:00 and 18:00.
        /// </summary>
        public static IEnumerable<DateTime> horasEntreDatas(DateTime adtInicial, DateTime adtFinal, int aiIntervaloHoras = 1)
        {
            for (DateTime lHora = adtInicial.Date; lHora.Date <= adtFinal.Date; lHora = lHora.AddHours(aiIntervaloHoras))
            {
                yield return lHora;
            }
        }

        /// <summary>
        /// A file that does not exist counts as a success.
        /// </summary>
        public static Retorno excluiArquivo(string asCaminhoArquivo)
        {
            Retorno lRetorno = new Retorno();
            try
            {
                if (System.IO.File.Exists(asCaminhoArquivo))
                {
                    // Attributes are reset first because File.Delete fails on a read-only file.
                    System.IO.File.SetAttributes(asCaminhoArquivo, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(asCaminhoArquivo);
                }
                lRetorno.ibSucesso = true;
            }
            catch (Exception lEx)
            {
                // The message and stack trace go into the returned Retorno instead of propagating.
                lRetorno = new Retorno(false, "Erro ao excluir arquivo temporário:" + lEx.Message + " : " + lEx.StackTrace);
            }
            return lRetorno;
        }

        /// <summary>
        /// "0x" followed by the 32 hex digits of ToString with the hyphens removed, in the GUID's
        /// text order.
        /// </summary>
        public static string getGUIDFormatoBanco(Guid aGuid)
        {
            return "0x" + aGuid.ToString().Replace("-", "");
        }

        /// <summary>
        /// MD5 of the given bytes encoded as Base64, which is 24 characters for the 16-byte digest.
        /// </summary>
        public static string calcularHashParte(byte[] aBytes)
        {
            string lsRetorno = "";
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var lhHash = md5.ComputeHash(aBytes);
                lsRetorno = System.Convert.ToBase64String(lhHash);
            }
            return lsRetorno;
        }

        /// <summary>
        /// Picks a part size that keeps a file within about 10,000 parts but never below 5,242,880
        /// bytes. Example: a 104,857,600-byte file gives 10,485.76, truncated to 10,485;
        /// 104,857,600 / 10,485 is above 10,000, so the size rounds up to 10,486 and is then raised
        /// to 5,242,880. Only files above about 52 GB get larger parts.
        /// </summary>
        public static int getTamanhoPartes(long llTamanhoArquivo)
        {
            // Tamanho maximo da S3 e aceitavel é entre 10.000 e 5MB
            double ldiTamanhoDivisao = llTamanhoArquivo / 10000d;
            // Any excess over 10,000 parts after dividing by the truncated size means the
            // truncation lost bytes, so the size is rounded up to the next whole number.
            double ldiResto = ((double)llTamanhoArquivo / (int)ldiTamanhoDivisao) - 10000d;
            if (ldiResto > 0)
            {
                ldiTamanhoDivisao = (int)ldiTamanhoDivisao + 1;
            }
            // Se tamanho da parte for menor que 5MB, mudar tamanho da parte
            if (ldiTamanhoDivisao < 5242880d)
            {
                ldiTamanhoDivisao = 5242880d;
            }

            return (int)ldiTamanhoDivisao;
        }

        public static int getTamanhoPartes(string asCaminhoArquivo)
        {
            return Utils.getTamanhoPartes(new FileInfo(asCaminhoArquivo).Length);
        }

        /// <summary>
        /// Builds an S3-style multipart checksum: MD5 of each getTamanhoPartes-sized part, then MD5
        /// of the concatenated digests as lowercase hex plus "-" and the part count. A 12 MiB file
        /// with 5 MiB parts ends in "-3". On any failure it logs and returns "".
        /// </summary>
        public static string calcularHashArquivoS3(string asCaminhoArquivo)
        {
            string lsChecksumFinal = string.Empty;

            try
            {
                int iiSizePart = Utils.getTamanhoPartes(asCaminhoArquivo);
                using (MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider())
                {
                    int hashLength = md5Provider.HashSize / 8;
                    using (var inputFile = File.OpenRead(asCaminhoArquivo))
                    {
                        // Despite its name this holds the number of parts, the ceiling of length
                        // over part size; it sizes the digest buffer and becomes the suffix. An
                        // empty file gives 0 parts and a "-0" suffix.
                        int blockSizeInBytes = (int)Math.Ceiling((double)inputFile.Length / (double)iiSizePart);
                        byte[] hashBytes = new byte[blockSizeInBytes * hashLength];
                        Stream hashStream = new MemoryStream(hashBytes);
                        long bytesToRead = inputFile.Length;

                        while (bytesToRead > 0)
                        {
                            int bytesInBlock = (int)Math.Min(bytesToRead, (long)iiSizePart);
                            byte[] blockBytes = new byte[bytesInBlock];
                            // Subtracting the bytes actually read keeps the loop bounded by the
                            // file length.
                            bytesToRead -= inputFile.Read(blockBytes, 0, bytesInBlock);

                            byte[] blockMD5Sum = md5Provider.ComputeHash(blockBytes);
                            hashStream.Write(blockMD5Sum, 0, hashLength);
                        }

                        // The final MD5 runs over the whole buffer of part digests, which the loop
                        // fills exactly.
                        lsChecksumFinal = (BitConverter.ToString(md5Provider.ComputeHash(hashBytes)).Replace("-", String.Empty).ToLower()) + "-" + blockSizeInBytes;
                        inputFile.Close();
                    }
                }
            }
            catch (Exception lErro)
            {
                ControleLog.inserirLogTXT("Erro ao validar CheckSum" + lErro.Message);
            }
            return lsChecksumFinal;
        }

        /// <summary>
        /// Serializes any object with XmlSerializer; failures, including a null o on the GetType
        /// call, are logged and return "".
        /// </summary>
        public static string objetoParaXML(object o)
        {
            string lsXML = "";
            try
            {
                using (StringWriter lStringWriter = new StringWriter())
                {
                    using (XmlTextWriter lXmlWriter = new XmlTextWriter(lStringWriter))
                    {
                        XmlSerializer lXmlSerializer = new XmlSerializer(o.GetType());
                        lXmlSerializer.Serialize(lXmlWriter, o);
                        lsXML = lStringWriter.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                lsXML = "";
                ControleLog.inserirLogTXT("objetoParaXML[ERROR]" + ex.Message);
            }
            return lsXML;
        }

        //Função que retorna um objeto a partir de uma string XML

        public static object XMLParaObjeto(string lsXML, Type aType)

        {

            // Any deserialization failure returns null, so callers must check for null before
            // casting to aType.
            object loObjetoRetorno = null;

            try

            {

                // Cria a instância de um XmlSerializer

                XmlSerializer xSerializador = new XmlSerializer(aType);

                using (TextReader lTextReader = new StringReader(lsXML))

                {

                    // Desserializa o objeto e o converte para o tipo correto.

                    loObjetoRetorno = xSerializador.Deserialize(lTextReader);

                }

            }

            catch (Exception ex)

            {
                loObjetoRetorno = null;
                ControleLog.inserirLogTXT("XMLParaObjeto[ERROR]" + ex.Message);
            }

            return loObjetoRetorno;

        }

    }

}
