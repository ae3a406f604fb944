/*
 * Declares P/Invoke entry points into the ODBC driver manager, odbc32.dll, together with the
 * numeric codes from the ODBC headers that those calls take and return. Under the ODBC API, a
 * statement handle is allocated from a connection handle, prepared, bound and executed. Results
 * are then read column by column, or a row count is taken for a statement that returns no rows.
 * SQLEndTran commits or rolls back on the connection, and each handle is released with
 * SQLFreeHandle. After any failing call, SQLGetDiagRec supplies the error details.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ApuracaoAssistida.Core.Shared
{
    internal static class Odbc32Interop
    {
        /// <summary>
        /// These handle type codes tell SQLAllocHandle, SQLFreeHandle, SQLEndTran and SQLGetDiagRec
        /// whether the handle argument is a connection or a statement.
        /// </summary>
        internal const short SQL_HANDLE_DBC = 2;
        internal const short SQL_HANDLE_STMT = 3;

        /// <summary>
        /// Both 0 and 1 mean the call succeeded; 1 also means diagnostic records are waiting in
        /// SQLGetDiagRec.
        /// </summary>
        internal const short SQL_SUCCESS = 0;
        internal const short SQL_SUCCESS_WITH_INFO = 1;
        internal const short SQL_ERROR = -1;
        internal const short SQL_INVALID_HANDLE = -2;

        internal const short SQL_COMMIT = 0;
        internal const short SQL_ROLLBACK = 1;

        /// <summary>
        /// C type codes describe the program-side buffer in SQLBindParameter and SQLGetData;
        /// SQL_C_BINARY shares -2 with SQL_BINARY, as in the ODBC headers.
        /// </summary>
        internal const short SQL_C_CHAR = 1;
        internal const short SQL_C_BINARY = -2;

        /// <summary>
        /// Both the older date and time codes (9 to 11) and the newer ones (91 to 93) are listed,
        /// because SQLDescribeCol may report either, depending on the ODBC version the environment
        /// declares.
        /// </summary>
        internal const short SQL_VARCHAR = 12;
        internal const short SQL_DECIMAL = 3;
        internal const short SQL_NUMERIC = 2;
        internal const short SQL_INTEGER = 4;
        internal const short SQL_SMALLINT = 5;
        internal const short SQL_FLOAT = 6;
        internal const short SQL_REAL = 7;
        internal const short SQL_DOUBLE = 8;
        internal const short SQL_BIGINT = -5;
        internal const short SQL_DATE = 9;
        internal const short SQL_TIME = 10;
        internal const short SQL_TIMESTAMP = 11;
        internal const short SQL_TYPE_DATE = 91;
        internal const short SQL_TYPE_TIME = 92;
        internal const short SQL_TYPE_TIMESTAMP = 93;
        internal const short SQL_BINARY = -2;
        internal const short SQL_VARBINARY = -3;
        internal const short SQL_LONGVARBINARY = -4;

        internal const short SQL_PARAM_INPUT = 1;
        /// <summary>
        /// As an indicator, this marks a NULL parameter value or a NULL column read back by
        /// SQLGetData.
        /// </summary>
        internal const int SQL_NULL_DATA = -1;
        /// <summary>Length of a null-terminated string.</summary>
        internal const int SQL_NTS = -3;

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLAllocHandle(
            short handleType,
            IntPtr inputHandle,
            out IntPtr outputHandle);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLFreeHandle(
            short handleType,
            IntPtr handle);

        [DllImport("odbc32.dll", EntryPoint = "SQLPrepare", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLPrepareA(
            IntPtr hstmt,
            string statementText,
            int textLength);

        /// <summary>
        /// SQLULEN and SQLLEN arguments are IntPtr because they are pointer-sized on 64-bit; the
        /// driver reads bound buffers at SQLExecute time, so they must stay valid and unmoved until
        /// then.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLBindParameter(
            IntPtr hstmt,
            ushort parameterNumber,
            short inputOutputType,
            short valueType,
            short parameterType,
            IntPtr columnSize,
            short decimalDigits,
            IntPtr parameterValuePtr,
            IntPtr bufferLength,
            IntPtr strLenOrIndPtr);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLExecute(IntPtr hstmt);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLNumResultCols(
            IntPtr hstmt,
            out short columnCount);

        [DllImport("odbc32.dll", EntryPoint = "SQLDescribeCol", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLDescribeColA(
            IntPtr hstmt,
            ushort columnNumber,
            StringBuilder columnName,
            short bufferLength,
            out short nameLength,
            out short dataType,
            out IntPtr columnSize,
            out short decimalDigits,
            out short nullable);

        /// <summary>
        /// After the last row, this returns SQL_NO_DATA, which ODBC defines as 100.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLFetch(IntPtr hstmt);

        /// <summary>
        /// The indicator receives SQL_NULL_DATA or the total remaining length; for example, a
        /// 10-character value read as SQL_C_CHAR into a 5-byte buffer yields 4 characters plus a
        /// terminator, indicator 10 and SQL_SUCCESS_WITH_INFO, and the next call continues from
        /// there.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLGetData(
            IntPtr hstmt,
            ushort columnNumber,
            short targetType,
            IntPtr targetValuePtr,
            IntPtr bufferLength,
            out IntPtr strLenOrIndPtr);

        /// <summary>
        /// This reports rows affected by INSERT, UPDATE or DELETE; for SELECT, drivers need not
        /// give a count.
        /// </summary>
        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLRowCount(
            IntPtr hstmt,
            out IntPtr rowCount);

        [DllImport("odbc32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLEndTran(
            short handleType,
            IntPtr handle,
            short completionType);

        /// <summary>
        /// Record numbers start at 1, and sqlState needs room for five characters plus a
        /// terminator; bufferLength should match the messageText capacity, with textLength
        /// reporting the full message length.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint = "SQLGetDiagRec", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLGetDiagRecA(
            short handleType,
            IntPtr handle,
            short recNumber,
            StringBuilder sqlState,
            out int nativeError,
            StringBuilder messageText,
            short bufferLength,
            out short textLength);
    }
}
