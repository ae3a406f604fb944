/*
 * Static helpers shared by the backup code. They cover path trimming, case-insensitive comparison,
 * and day, week and hour boundaries. They also read settings from an INI file under the roaming
 * application data folder, delete files and compute MD5-based checksums, and convert objects to
 * and from XML. Most helpers catch their own exceptions: on failure they log or return a Retorno,
 * a fallback string or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace 꺢{
	public static class Utilitarios{
		/// <summary>
		/// Removes one trailing character at a time while the path ends with either suffix. It
		/// stops once the length is 3 or less, so a path of three characters or fewer is never
		/// shortened.
		/// </summary>
		public static string RemoveBarrasFinais(string isPath){
			if (!isPath.Equals(a.m.껫()))
				while (isPath.EndsWith(a.m.꼍())||isPath.EndsWith(a.m.껙껄())){
					if (isPath.Length <= 3)
						break;
					isPath = isPath.Substring(0, isPath.Length - 1);
				}
			return isPath;
		}
		public static int Compara(string x1, string asCompParm){return string.Compare(x1, asCompParm, System.StringComparison.InvariantCultureIgnoreCase);}
		/// <summary>
		/// Uses the invariant culture, so the text does not change with the machine's regional
		/// settings.
		/// </summary>
		public static string DataParaTexto(DateTime dt){return a.m.껙껼() + dt.ToString(a.m.껙껶(), CultureInfo.InvariantCulture) + a.m.껙껼();}
		/// <summary>
		/// A missing file, a failed read, or a missing or empty value all return the same a.m.껫()
		/// fallback; sfile is used as the section name.
		/// </summary>
		public static string LeConfiguracao(string sfile, string chave){
			string value;
			try{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + a.m.껙껵();
				if (File.Exists(path)){
					ArquivoIni Arq = new ArquivoIni(path);
					value = Arq.LeValor(sfile, chave);
					if (string.IsNullOrEmpty(value))
						value = a.m.껫();
				}else
					value = a.m.껫();
			}catch{
				value = a.m.껫();
			}
			return value;
		}
		/// <summary>
		/// Steps back to the nearest Sunday at or before dt and returns its midnight; for example,
		/// Wednesday 14:00 becomes the previous Sunday at 00:00.
		/// </summary>
		public static DateTime InicioSemana(DateTime dt){
			while (dt.DayOfWeek != DayOfWeek.Sunday)
				dt = dt.AddDays(-1D);
			dt = dt.Date + new TimeSpan(0, 0, 0);
			return dt;
		}
		/// <summary>
		/// Steps forward to Saturday, then midnight plus one day minus 1 ms gives Saturday
		/// 23:59:59.999.
		/// </summary>
		public static DateTime FimSemana(DateTime dt){
			while (dt.DayOfWeek != DayOfWeek.Saturday)
				dt = dt.AddDays(1D);
			dt = dt.Date + new TimeSpan(0, 0, 0);
			return dt.AddDays(1D).AddMilliseconds(-1D);
		}
		public static DateTime InicioDia(DateTime dt){return dt.Date + new TimeSpan(0, 0, 0, 0, 0);}
		public static DateTime FimDia(DateTime dt){return dt.Date + new TimeSpan(0, 23, 59, 59, 999);}
		public static DateTime TruncaSegundos(DateTime dt){return dt.Date + new TimeSpan(dt.Hour, dt.Minute, 0);}
		public static DateTime AgoraEmMilissegundos(){return Trunca(DateTime.Now, 10000L);}
		/// <summary>
		/// A tick is 100 ns, so a slice of 10000 ticks is 1 ms, and AgoraEmMilissegundos drops
		/// anything below a millisecond. The new DateTime has Kind Unspecified.
		/// </summary>
		private static DateTime Trunca(DateTime dt, long slice){return new DateTime(dt.Ticks - dt.Ticks % slice);}
		public static IEnumerable<DateTime> Dias(DateTime from, DateTime thru){
			for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(1)){
				yield return day;
			}
		}
		public static IEnumerable<TimeSpan> Horarios(TimeSpan from, TimeSpan to, int hour=1){
			for (var time = from; time <= to; time = time.Add(new TimeSpan(hour, 0, 0))){
				yield return time;
			}
		}
		/// <summary>
		/// Starts at midnight of from, not at its time of day. With hour = 6 and from and thru on
		/// the same day, it yields 00:00, 06:00, 12:00 and 18:00.
		/// </summary>
		public static IEnumerable<DateTime> Horas(DateTime from, DateTime thru, int hour=1){
			for (var day = from.Date; day.Date <= thru.Date; day = day.AddHours(hour)){
				yield return day;
			}
		}
		/// <summary>
		/// Attributes are reset first because a read-only file would make File.Delete fail. A file
		/// that does not exist counts as success.
		/// </summary>
		public static Retorno ApagaArquivo(string sfile){
			Retorno retorno = new Retorno();
			try{
				if (File.Exists(sfile)){
					File.SetAttributes(sfile, FileAttributes.Normal);
					File.Delete(sfile);
				}
				retorno.ibSucesso = true;
			}catch (Exception e){
				retorno = new Retorno(false, a.m.껙껒() + e.Message + a.m.껳() + e.StackTrace);
			}
			return retorno;
		}
		public static string GuidParaTexto(System.Guid key){return a.m.껙껉() + key.ToString().Replace(a.m.껙꼍(), a.m.껫());}
		/// <summary>
		/// An MD5 digest is 16 bytes, so the Base64 result is always 24 characters.
		/// </summary>
		public static string HashBase64(byte[] @byte){
			string hash = a.m.껫();
			using (var alg = System.Security.Cryptography.MD5.Create()){
				hash = System.Convert.ToBase64String(alg.ComputeHash(@byte));
			}return hash;
		}
		/// <summary>
		/// The part size is length / 10000 rounded up, with a floor of 10485760 (10 × 1024 × 1024).
		/// So 1,000,000 gives 10485760, and 200,000,000,000 gives 20,000,000. The result is never
		/// below the floor.
		/// </summary>
		public static int TamanhoParte(long length){
			double iNumParts = length / 10000D;
			if(Convert.ToDouble(length) / (int)iNumParts - 10000D > 0)
				iNumParts = ((int)iNumParts) + 1;
			if (iNumParts < 10485760D)
				iNumParts = 10485760D;
			return (int) iNumParts;
		}
		public static int TamanhoParteArquivo(string p){
			var length = new FileInfo(p).Length;
			return TamanhoParte(length);
		}
		/// <summary>
		/// The file is hashed in parts: one MD5 per part, then an MD5 over the concatenated part
		/// hashes, followed by a.m.껙꼍() and the part count. For example, a 25,000,000-byte file
		/// uses parts of 10485760 bytes, giving 3 parts and a 48-byte buffer. On error it logs and
		/// returns string.Empty.
		/// </summary>
		public static string ChecksumArquivo(string path){
			string checksum = string.Empty;
			try{
				var parts = TamanhoParteArquivo(path);
				using (var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider()){
					var hashTamanho = md5.HashSize / 8;
					using (var file = File.OpenRead(path)){
						// Sizes the buffer to hold exactly one digest of hashTamanho bytes per
						// part.
						var numParts = (int) Math.Ceiling((double)file.Length / (double)parts);
						var hash = new byte[numParts * hashTamanho];
						var hashStream = new MemoryStream(hash);
						var lengthLeft = file.Length;
						while (lengthLeft > 0){
							var partLength = (int) Math.Min(lengthLeft, parts);
							var partBuffer = new byte[partLength];
							lengthLeft -= file.Read(partBuffer, 0, partLength);
							var md5Hash = md5.ComputeHash(partBuffer);
							hashStream.Write(md5Hash, 0, hashTamanho);
						}
						// Hashes the whole buffer of part digests, in part order.
						checksum = BitConverter.ToString(md5.ComputeHash(hash)).Replace(a.m.껙꼍(), string.Empty).ToLower() + a.m.껙꼍() + numParts;
						file.Close();
					}
				}
			}
			catch (Exception ex){
				껫.꺢(a.m.껙껳() + ex.Message);
			}
			return checksum;
		}
		/// <summary>
		/// Serializes with the runtime type of obj; any failure, including a null obj, logs and
		/// returns the a.m.껫() fallback.
		/// </summary>
		public static string toXML(object obj){
			string xml = a.m.껫();
			try{
				using (StringWriter sw = new StringWriter()){
					using (var xw = new XmlTextWriter(sw)){
						XmlSerializer sr = new XmlSerializer(obj.GetType());
						sr.Serialize(xw, obj);
						xml = sw.ToString();
					}
				}
			}catch (Exception e){
				xml = a.m.껫();
				껫.꺢(a.m.껙꺟() + e.Message);
			}
			return xml;
		}
		/// <summary>
		/// Returns null and logs when deserialization fails, so callers must check for null before
		/// casting.
		/// </summary>
		public static object fromXML(string xml, Type tipo){
			object t = null;
			try{
				var serializer = new XmlSerializer(tipo);
				using (TextReader reader = new StringReader(xml)){
					t = serializer.Deserialize(reader);
				}
			}
			catch (Exception e){
				t = null;
				껫.꺢(a.m.껙꼅() + e.Message);
			}
			return t;
		}
	}
}
