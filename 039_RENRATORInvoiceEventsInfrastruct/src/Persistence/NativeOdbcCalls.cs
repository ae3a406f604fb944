/*
 * Declares the ODBC statement operations that the native-handle executor needs, behind an
 * interface that a fake can replace. It also holds the odbc32.dll entry points and ODBC constants
 * that a real implementation passes to the driver manager. Per statement, the expected order is:
 * allocate a handle, execute with parameters, read the result set or the affected-row count, then
 * free the handle. Commit or rollback acts on the connection handle, not on the statement handle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence
{
    /// <summary>
    /// Abstraction over the ODBC statement-level API so <see cref="NativeOdbcExecutor"/>
    /// can be tested against a hand-rolled fake without a live Sybase driver.
    /// </summary>
    internal interface IOdbcNativeCalls
    {
        /// <summary>
        /// The caller owns the returned statement handle and must release it through
        /// FreeStatementHandle.
        /// </summary>
        IntPtr AllocStatementHandle(IntPtr hdbc);

        void FreeStatementHandle(IntPtr hstmt);

        /// <summary>
        /// Prepares, binds and executes in one call.
        /// </summary>
        void ExecuteWithParameters(IntPtr hstmt, string sql, IReadOnlyList<SybaseCommandParameter> parameters);

        /// <summary>Materializes the current (already-executed) statement's result set into a DataTable.</summary>
        DataTable FetchResultSet(IntPtr hstmt);

        int GetAffectedRowCount(IntPtr hstmt);

        /// <summary>
        /// True commits the pending transaction on the connection handle and false rolls it back.
        /// </summary>
        void CommitOrRollback(IntPtr hdbc, bool commit);
    }

    [SuppressMessage("Usage", "CA2101:Specify marshaling for parameter", Justification = "All string parameters already specify CharSet via *A variants.")]
    internal static class Odbc32Interop
    {
        /// <summary>
        /// These values mirror the ODBC standard headers and are passed unchanged to the driver, so
        /// they must match them exactly.
        /// </summary>
        internal const short SQL_HANDLE_DBC = 2;
        internal const short SQL_HANDLE_STMT = 3;

        internal const short SQL_SUCCESS = 0;
        /// <summary>
        /// SQL_SUCCESS_WITH_INFO also means the call succeeded, so a check for success has to
        /// accept both 0 and 1.
        /// </summary>
        internal const short SQL_SUCCESS_WITH_INFO = 1;
        internal const short SQL_ERROR = -1;
        internal const short SQL_INVALID_HANDLE = -2;

        internal const short SQL_COMMIT = 0;
        internal const short SQL_ROLLBACK = 1;

        internal const short SQL_C_CHAR = 1;
        /// <summary>
        /// SQL_C_BINARY and SQL_BINARY are both -2, but the first names the C buffer type and the
        /// second names the SQL column type; they go in different arguments.
        /// </summary>
        internal const short SQL_C_BINARY = -2;

        internal const short SQL_VARCHAR = 12;
        internal const short SQL_BINARY = -2;
        internal const short SQL_VARBINARY = -3;
        internal const short SQL_LONGVARBINARY = -4;
        internal const short SQL_TYPE_TIMESTAMP = 93;

        internal const short SQL_PARAM_INPUT = 1;
        /// <summary>
        /// In a length or indicator slot this value marks NULL, both for a bound parameter and for
        /// a column read through SQLGetData.
        /// </summary>
        internal const int SQL_NULL_DATA = -1;

        /// <summary>
        /// handleType takes one of the SQL_HANDLE_* constants above, and inputHandle is the parent
        /// handle: the connection handle when allocating a statement.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLFreeHandle(short handleType, IntPtr handle);

        /// <summary>
        /// textLength is the length of statementText passed to the driver.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint = "SQLPrepare", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLPrepareA(IntPtr hstmt, string statementText, int textLength);

        /// <summary>
        /// columnSize, bufferLength and the pointers are IntPtr so that they match the
        /// pointer-sized ODBC length types in both 32-bit and 64-bit processes. ODBC reads a bound
        /// value and its indicator when the statement executes, so both buffers must stay pinned or
        /// allocated until SQLExecute returns.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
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

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLExecute(IntPtr hstmt);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLNumResultCols(IntPtr hstmt, out short columnCount);

        /// <summary>
        /// The StringBuilder needs a capacity of at least bufferLength. nameLength gives the full
        /// name length, which can be larger than the buffer when the name was cut short.
        /// </summary>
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

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLFetch(IntPtr hstmt);

        /// <summary>
        /// The caller allocates targetValuePtr. strLenOrIndPtr returns the byte length of the data,
        /// or SQL_NULL_DATA for a NULL column.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLGetData(
            IntPtr hstmt,
            ushort columnNumber,
            short targetType,
            IntPtr targetValuePtr,
            IntPtr bufferLength,
            out IntPtr strLenOrIndPtr);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLRowCount(IntPtr hstmt, out IntPtr rowCount);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern short SQLEndTran(short handleType, IntPtr handle, short completionType);
    }
}
