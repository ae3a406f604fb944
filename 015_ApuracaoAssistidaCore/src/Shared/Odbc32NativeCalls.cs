/*
 * Wraps the native ODBC API for one connection handle: allocating and freeing statement handles,
 * preparing and executing SQL with positional parameters, fetching a whole result set into a
 * DataTable, reading the affected row count and ending a transaction. A caller allocates a
 * statement, runs ExecuteWithParameters, reads with FetchResultSet or GetAffectedRowCount, then
 * frees the statement. Text crosses the boundary in code page 1252; parameters and columns are
 * exchanged as character or binary data and converted on the .NET side. An SQL_ERROR or
 * SQL_INVALID_HANDLE return becomes an InvalidOperationException carrying the first diagnostic
 * record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace ApuracaoAssistida.Core.Shared
{
    internal static class Odbc32NativeCalls
    {
        /// <summary>
        /// Size of the buffer each column read uses; longer values are truncated to it.
        /// </summary>
        private const int MaxBufferBytes = 1024 * 1024;
        /// <summary>
        /// Used both to encode parameter text and to decode column text, so the two directions
        /// agree.
        /// </summary>
        private static readonly Encoding EncodingBanco = Encoding.GetEncoding(1252);

        /// <summary>
        /// Allocates a statement on the connection; an error reports the connection's diagnostics,
        /// because no statement exists yet.
        /// </summary>
        public static IntPtr AllocStatementHandle(IntPtr hdbc)
        {
            IntPtr hstmt;
            ThrowIfError(Odbc32Interop.SQLAllocHandle(Odbc32Interop.SQL_HANDLE_STMT, hdbc, out hstmt), "SQLAllocHandle(SQL_HANDLE_STMT)", Odbc32Interop.SQL_HANDLE_DBC, hdbc);
            return hstmt;
        }

        public static void FreeStatementHandle(IntPtr hstmt)
        {
            // Zero is ignored, so a handle that was never allocated can be passed here.
            if (hstmt == IntPtr.Zero) return;
            Odbc32Interop.SQLFreeHandle(Odbc32Interop.SQL_HANDLE_STMT, hstmt);
        }

        /// <summary>
        /// Prepares the statement, binds each value to the ? at its position (the first item to
        /// parameter 1), then executes.
        /// </summary>
        public static void ExecuteWithParameters(IntPtr hstmt, string sql, IReadOnlyList<object> parametros)
        {
            // The text goes null-terminated (SQL_NTS): the marshalled byte count matches the char
            // count only for a single-byte code page such as 1252, not for UTF-8 (Mono's ANSI).
            ThrowIfError(Odbc32Interop.SQLPrepareA(hstmt, sql ?? string.Empty, Odbc32Interop.SQL_NTS), "SQLPrepare", Odbc32Interop.SQL_HANDLE_STMT, hstmt);

            // Parameter buffers must stay allocated until SQLExecute has read them, so they are
            // collected here and freed only after execution, even when a bind or the execute
            // throws.
            var buffersAlocados = new List<IntPtr>();
            try
            {
                for (int i = 0; i < parametros.Count; i++)
                {
                    BindParameter(hstmt, (ushort)(i + 1), parametros[i], buffersAlocados);
                }

                ThrowIfError(Odbc32Interop.SQLExecute(hstmt), "SQLExecute", Odbc32Interop.SQL_HANDLE_STMT, hstmt);
            }
            finally
            {
                foreach (IntPtr buffer in buffersAlocados)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        /// <summary>
        /// Builds a DataTable whose column types follow the described SQL types, then fetches every
        /// row, reading each cell separately with SQLGetData. The whole result is held in memory.
        /// </summary>
        public static DataTable FetchResultSet(IntPtr hstmt)
        {
            short totalColunas;
            ThrowIfError(Odbc32Interop.SQLNumResultCols(hstmt, out totalColunas), "SQLNumResultCols", Odbc32Interop.SQL_HANDLE_STMT, hstmt);

            var dataTable = new DataTable();
            // Categories are kept per column, so each cell read knows which C type to request and
            // how to convert the result.
            var categorias = new ColunaCategoria[totalColunas];
            for (ushort numeroColuna = 1; numeroColuna <= totalColunas; numeroColuna++)
            {
                var nome = new StringBuilder(256);
                short c1, c2, c4, c5;
                IntPtr c3;
                // Only the name and the SQL data type (c2) are used from the description.
                Odbc32Interop.SQLDescribeColA(hstmt, numeroColuna, nome, (short)nome.Capacity, out c1, out c2, out c3, out c4, out c5);

                ColunaCategoria categoria = ClassificarTipoSql(c2);
                categorias[numeroColuna - 1] = categoria;
                Type tipoDotnet;
                switch (categoria)
                {
                    case ColunaCategoria.Binario:
                        tipoDotnet = typeof(byte[]);
                        break;
                    case ColunaCategoria.Numerico:
                        tipoDotnet = typeof(decimal);
                        break;
                    case ColunaCategoria.DataHora:
                        tipoDotnet = typeof(DateTime);
                        break;
                    default:
                        tipoDotnet = typeof(string);
                        break;
                }

                // A column without a name, or with one already taken (expressions the server names
                // alike), gets its position as name.
                dataTable.Columns.Add(string.IsNullOrEmpty(nome.ToString()) || dataTable.Columns.Contains(nome.ToString()) ? "COL" + numeroColuna : nome.ToString(), tipoDotnet);
            }

            short retorno;
            // SQL_NO_DATA or an error both end the loop; a fetch error is raised after the loop.
            while ((retorno = Odbc32Interop.SQLFetch(hstmt)) == Odbc32Interop.SQL_SUCCESS || retorno == Odbc32Interop.SQL_SUCCESS_WITH_INFO)
            {
                DataRow linha = dataTable.NewRow();
                for (ushort numeroColuna = 1; numeroColuna <= totalColunas; numeroColuna++)
                {
                    linha[numeroColuna - 1] = LerColuna(hstmt, numeroColuna, categorias[numeroColuna - 1]);
                }
                dataTable.Rows.Add(linha);
            }
            // SQL_NO_DATA, the normal end, passes this check; only an error return throws.
            ThrowIfError(retorno, "SQLFetch", Odbc32Interop.SQL_HANDLE_STMT, hstmt);

            return dataTable;
        }

        public static int GetAffectedRowCount(IntPtr hstmt)
        {
            IntPtr linhas;
            ThrowIfError(Odbc32Interop.SQLRowCount(hstmt, out linhas), "SQLRowCount", Odbc32Interop.SQL_HANDLE_STMT, hstmt);
            // The count from SQLRowCount is narrowed to int.
            return (int)linhas.ToInt64();
        }

        /// <summary>
        /// Ends the transaction on the connection handle, committing when commit is true and
        /// rolling back otherwise.
        /// </summary>
        public static void CommitOrRollback(IntPtr hdbc, bool commit)
        {
            ThrowIfError(
                Odbc32Interop.SQLEndTran(Odbc32Interop.SQL_HANDLE_DBC, hdbc, commit ? Odbc32Interop.SQL_COMMIT : Odbc32Interop.SQL_ROLLBACK),
                commit ? "SQLEndTran(SQL_COMMIT)" : "SQLEndTran(SQL_ROLLBACK)",
                Odbc32Interop.SQL_HANDLE_DBC,
                hdbc);
        }

        /// <summary>
        /// Maps an SQL type code to the category that sets the DataTable column type and the read
        /// path; any code not listed, such as a character type, is treated as text.
        /// </summary>
        private static ColunaCategoria ClassificarTipoSql(short tipoDado)
        {
            switch (tipoDado)
            {
                case Odbc32Interop.SQL_BIGINT:
                case Odbc32Interop.SQL_DECIMAL:
                case Odbc32Interop.SQL_DOUBLE:
                case Odbc32Interop.SQL_FLOAT:
                case Odbc32Interop.SQL_INTEGER:
                case Odbc32Interop.SQL_NUMERIC:
                case Odbc32Interop.SQL_REAL:
                case Odbc32Interop.SQL_SMALLINT:
                    return ColunaCategoria.Numerico;
                case Odbc32Interop.SQL_DATE:
                case Odbc32Interop.SQL_TIME:
                case Odbc32Interop.SQL_TIMESTAMP:
                case Odbc32Interop.SQL_TYPE_DATE:
                case Odbc32Interop.SQL_TYPE_TIME:
                case Odbc32Interop.SQL_TYPE_TIMESTAMP:
                    return ColunaCategoria.DataHora;
                case Odbc32Interop.SQL_BINARY:
                case Odbc32Interop.SQL_VARBINARY:
                case Odbc32Interop.SQL_LONGVARBINARY:
                    return ColunaCategoria.Binario;
                default:
                    return ColunaCategoria.Texto;
            }
        }

        /// <summary>
        /// Binds one input parameter and records each buffer it allocates in buffersAlocados for
        /// the caller to free after execution. null and DBNull bind as a NULL VARCHAR through the
        /// SQL_NULL_DATA indicator, with no data buffer. Byte arrays bind as LONGVARBINARY; any
        /// other value is converted to text and bound as VARCHAR.
        /// </summary>
        private static void BindParameter(IntPtr hstmt, ushort numeroParametro, object valor, List<IntPtr> buffersAlocados)
        {
            if (valor == null || valor == DBNull.Value)
            {
                IntPtr pInd = Marshal.AllocHGlobal(IntPtr.Size);
                Marshal.WriteIntPtr(pInd, new IntPtr(Odbc32Interop.SQL_NULL_DATA));
                buffersAlocados.Add(pInd);
                ThrowIfError(Odbc32Interop.SQLBindParameter(hstmt, numeroParametro, Odbc32Interop.SQL_PARAM_INPUT, Odbc32Interop.SQL_C_CHAR, Odbc32Interop.SQL_VARCHAR, IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero, pInd), "SQLBindParameter(" + numeroParametro + ")", Odbc32Interop.SQL_HANDLE_STMT, hstmt);
                return;
            }

            byte[] valorBinario = valor as byte[];
            if (valorBinario != null)
            {
                // At least one byte is allocated, so an empty array still gets a real pointer; its
                // length indicator is 0.
                IntPtr pVal = Marshal.AllocHGlobal(Math.Max(valorBinario.Length, 1));
                Marshal.Copy(valorBinario, 0, pVal, valorBinario.Length);

                IntPtr pInd = Marshal.AllocHGlobal(IntPtr.Size);
                Marshal.WriteIntPtr(pInd, new IntPtr(valorBinario.Length));

                buffersAlocados.Add(pVal);
                buffersAlocados.Add(pInd);                
                ThrowIfError(Odbc32Interop.SQLBindParameter(hstmt, numeroParametro, Odbc32Interop.SQL_PARAM_INPUT, Odbc32Interop.SQL_C_BINARY, Odbc32Interop.SQL_LONGVARBINARY, new IntPtr(valorBinario.Length), 0, pVal, new IntPtr(valorBinario.Length), pInd), "SQLBindParameter(" + numeroParametro + ")", Odbc32Interop.SQL_HANDLE_STMT, hstmt);
                return;
            }

            string textoParametro = ConverterParaTextoOdbc(valor);
            // Text is encoded in code page 1252 and null-terminated: "abc" gives 3 bytes plus a
            // zero, with column size and indicator 3 and buffer length 4.
            byte[] textoBytes = EncodingBanco.GetBytes(textoParametro);
            IntPtr pTxt = Marshal.AllocHGlobal(Math.Max(textoBytes.Length + 1, 1));
            Marshal.Copy(textoBytes, 0, pTxt, textoBytes.Length);
            Marshal.WriteByte(pTxt, textoBytes.Length, 0);

            IntPtr pIndTxt = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(pIndTxt, new IntPtr(textoBytes.Length));

            buffersAlocados.Add(pTxt);
            buffersAlocados.Add(pIndTxt);
            
            ThrowIfError(Odbc32Interop.SQLBindParameter(hstmt, numeroParametro, Odbc32Interop.SQL_PARAM_INPUT, Odbc32Interop.SQL_C_CHAR, Odbc32Interop.SQL_VARCHAR, new IntPtr(textoBytes.Length), 0, pTxt, new IntPtr(textoBytes.Length + 1), pIndTxt), "SQLBindParameter(" + numeroParametro + ")", Odbc32Interop.SQL_HANDLE_STMT, hstmt);
        }

        /// <summary>
        /// Renders a value as the text the server receives. DateTime becomes yyyy-MM-dd HH:mm:ss,
        /// and decimal and other formattable values use invariant culture, so 1234.5m becomes
        /// 1234.5 whatever the machine culture. Anything else goes through Convert.ToString.
        /// </summary>
        private static string ConverterParaTextoOdbc(object valor)
        {
            if (valor is DateTime)
            {
                DateTime dt = (DateTime)valor;
                return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            if (valor is decimal)
            {
                decimal dec = (decimal)valor;
                return dec.ToString(CultureInfo.InvariantCulture);
            }

            IFormattable formattable = valor as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }

            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads one cell into a fresh buffer, as raw bytes for binary columns and as 1252 text
        /// otherwise, then converts text to decimal, DateTime or a trimmed string by category. A
        /// NULL cell gives DBNull.
        /// </summary>
        private static object LerColuna(IntPtr hstmt, ushort numeroColuna, ColunaCategoria categoria)
        {
            IntPtr buffer = Marshal.AllocHGlobal(MaxBufferBytes);
            try
            {
                bool binario = categoria == ColunaCategoria.Binario;
                short cTipo = binario ? Odbc32Interop.SQL_C_BINARY : Odbc32Interop.SQL_C_CHAR;
                IntPtr indicador;
                short ret = Odbc32Interop.SQLGetData(hstmt, numeroColuna, cTipo, buffer, new IntPtr(MaxBufferBytes), out indicador);
                // A failed read raises an error; any other non-success result becomes NULL.
                ThrowIfError(ret, "SQLGetData(" + numeroColuna + ")", Odbc32Interop.SQL_HANDLE_STMT, hstmt);
                if (ret != Odbc32Interop.SQL_SUCCESS && ret != Odbc32Interop.SQL_SUCCESS_WITH_INFO) return DBNull.Value;

                long indicadorVal = indicador.ToInt64();
                if (indicadorVal == Odbc32Interop.SQL_NULL_DATA) return DBNull.Value;

                // The indicator may exceed the buffer when data is truncated, so the copy is
                // capped; text reserves one byte for the terminator. An unknown total length
                // (SQL_NO_TOTAL) reads a full buffer.
                int tamanho = (int)Math.Min(indicadorVal < 0 ? MaxBufferBytes : indicadorVal, MaxBufferBytes - (binario ? 0 : 1));
                if (binario)
                {
                    byte[] bytesBrutos = new byte[tamanho];
                    Marshal.Copy(buffer, bytesBrutos, 0, tamanho);
                    return bytesBrutos;
                }

                byte[] bytes = new byte[tamanho];
                Marshal.Copy(buffer, bytes, 0, tamanho);
                
                // Trimming removes the padding of fixed-width values.
                string texto = EncodingBanco.GetString(bytes).Trim();
                // Blank text stays an empty string for text columns but becomes DBNull for numeric
                // and date columns, which could not parse it.
                if (texto.Length == 0) return categoria == ColunaCategoria.Texto ? (object)string.Empty : DBNull.Value;

                switch (categoria)
                {
                    case ColunaCategoria.Numerico:
                        // Exponent form is accepted for floating values, so 1.5E+3 reads as 1500.
                        return decimal.Parse(texto, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture);
                    case ColunaCategoria.DataHora:
                        return DateTime.Parse(texto, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    default:
                        return texto;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Throws only on SQL_ERROR and SQL_INVALID_HANDLE; success-with-info and no-data returns
        /// pass, which the fetch loop relies on.
        /// </summary>
        private static void ThrowIfError(short codigoRetorno, string operacao, short handleType, IntPtr handle)
        {
            if (codigoRetorno == Odbc32Interop.SQL_ERROR || codigoRetorno == Odbc32Interop.SQL_INVALID_HANDLE)
            {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "[ApuracaoAssistida] Chamada ODBC nativa {0} falhou com SQLRETURN={1}. Diagnostico={2}",
                        operacao,
                        codigoRetorno,
                        ObterDiagnosticoOdbc(handleType, handle)));
            }
        }

        /// <summary>
        /// Reads only the first diagnostic record; the state buffer of 6 holds the five-character
        /// SQLSTATE and its terminator.
        /// </summary>
        private static string ObterDiagnosticoOdbc(short handleType, IntPtr handle)
        {
            var estado = new StringBuilder(6);
            var mensagem = new StringBuilder(1024);
            int nativeError;
            short textLength;
            short ret = Odbc32Interop.SQLGetDiagRecA(handleType, handle, 1, estado, out nativeError, mensagem, (short)mensagem.Capacity, out textLength);
            if (ret != Odbc32Interop.SQL_SUCCESS && ret != Odbc32Interop.SQL_SUCCESS_WITH_INFO)
            {
                return "(sem diagnostico disponivel, SQLGetDiagRec retornou " + ret + ")";
            }

            return string.Format(CultureInfo.InvariantCulture, "SQLSTATE={0} NativeError={1} Mensagem={2}", estado, nativeError, mensagem);
        }

        /// <summary>
        /// Category of a result column, deciding both its DataTable type and whether SQLGetData
        /// reads it as character or binary data.
        /// </summary>
        private enum ColunaCategoria
        {
            Texto,
            Numerico,
            DataHora,
            Binario
        }
    }
}
