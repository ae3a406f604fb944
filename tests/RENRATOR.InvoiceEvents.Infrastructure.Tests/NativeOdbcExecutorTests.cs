using System;
using System.Data;
using System.Runtime.InteropServices;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Infrastructure.Persistence;
using Xunit;

/// <summary>The executor on the host's own ODBC connection handle (unixODBC here).</summary>
public class NativeOdbcExecutorTests : IClassFixture<Banco>
{
    [DllImport("odbc32.dll")] private static extern short SQLAllocHandle(short tipo, IntPtr entrada, out IntPtr saida);
    [DllImport("odbc32.dll")] private static extern short SQLSetEnvAttr(IntPtr ambiente, int atributo, IntPtr valor, int tamanho);
    [DllImport("odbc32.dll", CharSet = CharSet.Ansi)] private static extern short SQLConnect(IntPtr hdbc, string dsn, short t1, string usuario, short t2, string senha, short t3);
    [DllImport("odbc32.dll")] private static extern short SQLDisconnect(IntPtr hdbc);
    [DllImport("odbc32.dll")] private static extern short SQLFreeHandle(short tipo, IntPtr handle);

    [Fact]
    public void Texto_acentuado_vai_e_volta_sem_perder_caracteres()
    {
        Assert.Equal(0, SQLAllocHandle(1, IntPtr.Zero, out IntPtr ambiente));
        SQLSetEnvAttr(ambiente, 200, new IntPtr(3), 0);
        Assert.Equal(0, SQLAllocHandle(2, ambiente, out IntPtr hdbc));
        Assert.True(SQLConnect(hdbc, Banco.Dsn, -3, Banco.Usuario, -3, Banco.Senha, -3) >= 0);
        try
        {
            var comando = new SybaseCommand { CommandModel = "SELECT CAST(? AS varchar(60)) AS NOME, CHAR_LENGTH(CAST(? AS varchar(60))) AS TAMANHO", TableName = "NOME" };
            comando.AddArgumentsValue("NOME", "Comércio São João Ltda");
            comando.AddArgumentsValue("TAMANHO", "Comércio São João Ltda");
            DataTable tabela = new NativeOdbcExecutor(hdbc).GetDataTable(comando);
            Assert.Equal("Comércio São João Ltda", tabela.Rows[0]["NOME"]);
            Assert.Equal("22", tabela.Rows[0]["TAMANHO"]);
        }
        finally
        {
            SQLDisconnect(hdbc);
            SQLFreeHandle(2, hdbc);
            SQLFreeHandle(1, ambiente);
        }
    }
}
