/*
 * Runs SQL over an already-open native ODBC connection handle by calling the ODBC functions
 * directly. NativeOdbcExecutor allocates a new statement handle for each call and passes the SQL
 * text and parameters to an IOdbcNativeCalls implementation. It then either reads every row into a
 * DataTable, or reads the affected-row count and ends the transaction on the connection. Once
 * allocated, the statement handle is freed in a finally block. Odbc32NativeCalls binds parameters
 * from unmanaged buffers that live only until execution returns, reads columns as text or bytes,
 * and turns SQL_ERROR or SQL_INVALID_HANDLE return codes into InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence
{
    public sealed class NativeOdbcExecutor : ISybaseExecutor
    {
        /// <summary>
        /// The connection handle is not freed here; every statement allocation and every
        /// transaction end runs against it.
        /// </summary>
        private readonly IntPtr _hdbc;

        /// <summary>
        /// Internal and assignable, so another IOdbcNativeCalls can replace the native calls; any
        /// replacement must be set before the execute methods are used.
        /// </summary>
        internal IOdbcNativeCalls NativeCalls;

        public NativeOdbcExecutor(IntPtr hdbc)
        {
            if (hdbc == IntPtr.Zero)
            {
                throw new ArgumentException("hdbc must not be a null/zero handle.", nameof(hdbc));
            }

            _hdbc = hdbc;
            NativeCalls = new Odbc32NativeCalls();
        }

        /// <summary>
        /// The whole result set is copied into the DataTable before the statement handle is freed,
        /// so the returned table stays usable afterwards. This path issues no commit or rollback.
        /// </summary>
        public DataTable GetDataTable(SybaseCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            IntPtr hstmt = NativeCalls.AllocStatementHandle(_hdbc);
            try
            {
                NativeCalls.ExecuteWithParameters(hstmt, command.CommandModel, command.Parameters);
                return NativeCalls.FetchResultSet(hstmt);
            }
            finally
            {
                NativeCalls.FreeStatementHandle(hstmt);
            }
        }

        public int ExecuteCommand(SybaseCommand command, bool withTransaction)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            IntPtr hstmt = NativeCalls.AllocStatementHandle(_hdbc);
            try
            {
                NativeCalls.ExecuteWithParameters(hstmt, command.CommandModel, command.Parameters);
                int affectedRows = NativeCalls.GetAffectedRowCount(hstmt);
                // SQLEndTran on the connection handle commits everything pending on that
                // connection, not only this statement.
                NativeCalls.CommitOrRollback(_hdbc, true);
                return affectedRows;
            }
            catch
            {
                // If the rollback itself returns an error, ThrowIfError's exception propagates in
                // place of the original one, because the rethrow is never reached.
                NativeCalls.CommitOrRollback(_hdbc, false);
                throw;
            }
            finally
            {
                NativeCalls.FreeStatementHandle(hstmt);
            }
        }
    }

    /// <summary>
    /// Real <see cref="IOdbcNativeCalls"/> implementation backed by the
    /// `odbc32.dll` P/Invoke signatures in <see cref="Odbc32Interop"/>.
    /// </summary>
    internal sealed class Odbc32NativeCalls : IOdbcNativeCalls
    {
        /// <summary>
        /// Fixed read buffer for `SQLGetData` column reads: 1 MiB.
        /// </summary>
        private const int MaxBufferBytes = 1048576; // 1 MiB

        public IntPtr AllocStatementHandle(IntPtr hdbc)
        {
            IntPtr hstmt;
            short rc = Odbc32Interop.SQLAllocHandle(
                Odbc32Interop.SQL_HANDLE_STMT,
                hdbc,
                out hstmt);
            // Only error codes throw, so success-with-info still returns the handle.
            ThrowIfError(rc, "SQLAllocHandle(SQL_HANDLE_STMT)");
            return hstmt;
        }

        /// <summary>
        /// A zero handle is skipped, and the SQLFreeHandle return code is not checked, so this
        /// cleanup step never goes through ThrowIfError.
        /// </summary>
        public void FreeStatementHandle(IntPtr hstmt)
        {
            if (hstmt == IntPtr.Zero)
            {
                return;
            }

            Odbc32Interop.SQLFreeHandle(Odbc32Interop.SQL_HANDLE_STMT, hstmt);
        }

        public void ExecuteWithParameters(IntPtr hstmt, string sql, IReadOnlyList<SybaseCommandParameter> parameters)
        {
            // A null sql is prepared as an empty string with length 0.
            short prepareRc = Odbc32Interop.SQLPrepareA(hstmt, sql ?? string.Empty, sql?.Length ?? 0);
            ThrowIfError(prepareRc, "SQLPrepare");

            // The driver reads bound parameter values from these addresses at execute time, so the
            // buffers are freed only after SQLExecute returns. The finally block also frees them
            // when binding or execution throws.
            var boundBuffers = new List<IntPtr>();
            try
            {
                for (int i = 0; i < parameters.Count; i++)
                {
                    // ODBC parameter numbers are 1-based: list item 0 is bound as parameter 1.
                    var paramNumber = (ushort)(i + 1);
                    BindParameter(hstmt, paramNumber, parameters[i].Value, boundBuffers);
                }

                short execRc = Odbc32Interop.SQLExecute(hstmt);
                ThrowIfError(execRc, "SQLExecute");
            }
            finally
            {
                foreach (IntPtr buffer in boundBuffers)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        public DataTable FetchResultSet(IntPtr hstmt)
        {
            short rc = Odbc32Interop.SQLNumResultCols(hstmt, out short numCols);
            ThrowIfError(rc, "SQLNumResultCols");

            var table = new DataTable();
            // Each column's binary-or-text decision is recorded once here, so every row reads that
            // column with the same C type.
            var isBinaryColumn = new bool[numCols];

            for (ushort i = 1; i <= numCols; i++)
            {
                var nameBuilder = new StringBuilder(256);
                Odbc32Interop.SQLDescribeColA(
                    hstmt,
                    i,
                    nameBuilder,
                    (short)nameBuilder.Capacity,
                    out _,
                    out short dataTypeCode,
                    out _,
                    out _,
                    out _);

                var columnName = nameBuilder.ToString();
                // Only the three binary SQL types become byte[] columns; every other type, numbers
                // and dates included, becomes a string column.
                isBinaryColumn[i - 1] = dataTypeCode == Odbc32Interop.SQL_BINARY ||
                                        dataTypeCode == Odbc32Interop.SQL_VARBINARY ||
                                        dataTypeCode == Odbc32Interop.SQL_LONGVARBINARY;

                Type columnType = isBinaryColumn[i - 1] ? typeof(byte[]) : typeof(string);
                // An unnamed column gets COL plus its 1-based number, so the third unnamed column
                // becomes COL3. A duplicate name makes Columns.Add throw.
                table.Columns.Add(string.IsNullOrEmpty(columnName) ? "COL" + i : columnName, columnType);
            }

            short fetchRc;
            // Any other return code ends the loop; an error code is thrown after the loop.
            while ((fetchRc = Odbc32Interop.SQLFetch(hstmt)) == Odbc32Interop.SQL_SUCCESS ||
                   fetchRc == Odbc32Interop.SQL_SUCCESS_WITH_INFO)
            {
                DataRow dataRow = table.NewRow();
                for (ushort i = 1; i <= numCols; i++)
                {
                    // DataRow indexes are 0-based, while ODBC column numbers are 1-based.
                    dataRow[i - 1] = ReadColumn(hstmt, i, isBinaryColumn[i - 1]);
                }

                table.Rows.Add(dataRow);
            }

            // If SQLFetch fails partway through, this throws even though earlier rows were already
            // read, and the partial table is discarded.
            ThrowIfError(fetchRc, "SQLFetch");
            return table;
        }

        public int GetAffectedRowCount(IntPtr hstmt)
        {
            IntPtr rowCount;
            short rc = Odbc32Interop.SQLRowCount(hstmt, out rowCount);
            ThrowIfError(rc, "SQLRowCount");
            // The pointer-sized count is narrowed to int; a driver that reports -1 because no
            // count is available passes through as -1.
            return (int)rowCount.ToInt64();
        }

        public void CommitOrRollback(IntPtr hdbc, bool commit)
        {
            short rc = Odbc32Interop.SQLEndTran(
                Odbc32Interop.SQL_HANDLE_DBC,
                hdbc,
                (short)(commit ? Odbc32Interop.SQL_COMMIT : Odbc32Interop.SQL_ROLLBACK));
            ThrowIfError(rc, commit ? "SQLEndTran(SQL_COMMIT)" : "SQLEndTran(SQL_ROLLBACK)");
        }

        private static void BindParameter(IntPtr hstmt, ushort paramNumber, object value, List<IntPtr> boundBuffers)
        {
            // A null or DBNull value is bound as VARCHAR with no data buffer; the indicator set to
            // SQL_NULL_DATA tells the driver to send NULL.
            if (value == null || value == DBNull.Value)
            {
                IntPtr nullIndicator = Marshal.AllocHGlobal(IntPtr.Size);
                Marshal.WriteIntPtr(nullIndicator, new IntPtr(Odbc32Interop.SQL_NULL_DATA));
                boundBuffers.Add(nullIndicator);

                Odbc32Interop.SQLBindParameter(
                    hstmt,
                    paramNumber,
                    Odbc32Interop.SQL_PARAM_INPUT,
                    Odbc32Interop.SQL_C_CHAR,
                    Odbc32Interop.SQL_VARCHAR,
                    IntPtr.Zero,
                    0,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    nullIndicator);
                return;
            }

            if (value is byte[] blobBytes)
            {
                // At least one byte is allocated, so an empty array still gets a real buffer while
                // its length indicator says 0.
                IntPtr dataBuffer = Marshal.AllocHGlobal(Math.Max(blobBytes.Length, 1));
                Marshal.Copy(blobBytes, 0, dataBuffer, blobBytes.Length);

                IntPtr lenIndicator = Marshal.AllocHGlobal(IntPtr.Size);
                Marshal.WriteIntPtr(lenIndicator, new IntPtr(blobBytes.Length));
                boundBuffers.Add(dataBuffer);
                boundBuffers.Add(lenIndicator);

                Odbc32Interop.SQLBindParameter(
                    hstmt,
                    paramNumber,
                    Odbc32Interop.SQL_PARAM_INPUT,
                    Odbc32Interop.SQL_C_BINARY,
                    Odbc32Interop.SQL_LONGVARBINARY,
                    new IntPtr(blobBytes.Length),
                    0,
                    dataBuffer,
                    new IntPtr(blobBytes.Length),
                    lenIndicator);
                return;
            }

            // Every other parameter is bound as a string in the default encoding; DateTime
            // values are sent as timestamps.
            string stringValue = ToOdbcString(value);
            // Text is encoded with Encoding.Default.
            byte[] stringBytes = Encoding.Default.GetBytes(stringValue);

            // One extra byte holds a terminating zero. The indicator reports the length without
            // it, while the buffer length passed includes it: "abc" gives 3 bytes, indicator 3 and
            // buffer length 4.
            IntPtr charBuffer = Marshal.AllocHGlobal(Math.Max(stringBytes.Length + 1, 1));
            Marshal.Copy(stringBytes, 0, charBuffer, stringBytes.Length);
            Marshal.WriteByte(charBuffer, stringBytes.Length, 0);

            IntPtr strLenIndicator = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(strLenIndicator, new IntPtr(stringBytes.Length));
            boundBuffers.Add(charBuffer);
            boundBuffers.Add(strLenIndicator);

            // A DateTime goes to the driver as text in ToOdbcString's format and is declared as
            // SQL_TYPE_TIMESTAMP so the driver converts it.
            short sqlType = value is DateTime ? Odbc32Interop.SQL_TYPE_TIMESTAMP : Odbc32Interop.SQL_VARCHAR;
            Odbc32Interop.SQLBindParameter(
                hstmt,
                paramNumber,
                Odbc32Interop.SQL_PARAM_INPUT,
                Odbc32Interop.SQL_C_CHAR,
                sqlType,
                new IntPtr(stringBytes.Length),
                0,
                charBuffer,
                new IntPtr(stringBytes.Length + 1),
                strLenIndicator);
        }

        private static string ToOdbcString(object value)
        {
            if (value is DateTime dateTimeValue)
            {
                // Fractional seconds are not included, so 12:30:45.678 is sent as 12:30:45.
                return dateTimeValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            if (value is decimal decimalValue)
            {
                // The invariant culture always uses a dot: 1234.5m becomes "1234.5" whatever the
                // thread culture is.
                return decimalValue.ToString(CultureInfo.InvariantCulture);
            }

            if (value is IFormattable formattable)
            {
                // Other numbers use the invariant culture as well: a double 1.5 becomes "1.5".
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }

            // Values that are not IFormattable fall through to here; a string is returned
            // unchanged, and true becomes "True".
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object ReadColumn(IntPtr hstmt, ushort columnNumber, bool isBinary)
        {
            // A 1 MiB unmanaged buffer is allocated for every cell, whatever the value's size, and
            // is freed in finally.
            IntPtr buffer = Marshal.AllocHGlobal(MaxBufferBytes);

            try
            {
                short cType = isBinary ? Odbc32Interop.SQL_C_BINARY : Odbc32Interop.SQL_C_CHAR;
                short rc = Odbc32Interop.SQLGetData(
                    hstmt,
                    columnNumber,
                    cType,
                    buffer,
                    new IntPtr(MaxBufferBytes),
                    out IntPtr indicator);

                // A failed read throws; other non-success codes become DBNull.
                ThrowIfError(rc, "SQLGetData");
                if (rc != Odbc32Interop.SQL_SUCCESS &&
                    rc != Odbc32Interop.SQL_SUCCESS_WITH_INFO)
                {
                    return DBNull.Value;
                }

                // The indicator holds the value's total length in bytes, or the NULL marker.
                long indicatorValue = indicator.ToInt64();
                if (indicatorValue == Odbc32Interop.SQL_NULL_DATA)
                {
                    return DBNull.Value;
                }

                // Values longer than the buffer are truncated: text to 1048575 bytes, keeping room
                // for the terminator, and binary to 1048576. An unknown total length reads a full buffer.
                int byteCount = (int)Math.Min(indicatorValue < 0 ? MaxBufferBytes : indicatorValue, MaxBufferBytes - (isBinary ? 0 : 1));

                // A 10-byte text value gives byteCount 10; a 2,000,000-byte text value gives
                // 1048575, and a binary value of that size gives 1048576.
                if (isBinary)
                {
                    var bytes = new byte[byteCount];
                    Marshal.Copy(buffer, bytes, 0, byteCount);
                    return bytes;
                }

                var raw = new byte[byteCount];
                Marshal.Copy(buffer, raw, 0, byteCount);
                // Text is decoded with Encoding.Default, the same encoding BindParameter uses for
                // string parameters.
                return Encoding.Default.GetString(raw);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Only these two codes throw; success-with-info, no-data and any other code return
        /// normally. The message carries the operation name and the raw return code, but no driver
        /// diagnostics.
        /// </summary>
        private static void ThrowIfError(short returnCode, string operation)
        {
            if (returnCode == Odbc32Interop.SQL_ERROR ||
                returnCode == Odbc32Interop.SQL_INVALID_HANDLE)
            {
                throw new InvalidOperationException(string.Format(
                    CultureInfo.InvariantCulture,
                    "[InvoiceEvents] Native ODBC call {0} failed with SQLRETURN={1}.",
                    operation,
                    returnCode));
            }
        }
    }
}
