/*
 * Stands in for GarroVio05.dll, the native library through which the cloud backup agent (060,
 * BackupNuvem.Comum.InteracaoGarrovio05) checks the password of the user GERENTE:
 *   conectar(connection, user, password, sybaseVersion)
 *     logs in to the ODBC data source "connection" as user/password and keeps that connection
 *     open; 1 when the login worked, else 0. The database is the PostgreSQL stand-in
 *     (stubs/Sybase), reached through unixODBC, so the user and password are checked by the server
 *     for real. sybaseVersion (16 or 17) picks the SQL Anywhere client, which has nothing to pick
 *     here.
 *   desconectar()
 *     closes the connection conectar opened; 1 when there was one, else 0.
 * Built by 060's project (AgenteBackupNuvem.csproj) into its output folder as libGarroVio05.so,
 * where Mono finds it for the DLL's name.
 */
#include <stdio.h>
#include <string.h>
#include <sql.h>
#include <sqlext.h>

static SQLHENV env = SQL_NULL_HENV;
static SQLHDBC dbc = SQL_NULL_HDBC;

/* the password between braces (it may hold ';'), a '}' doubled */
static void chaves(char *destino, size_t tamanho, const char *valor)
{
    size_t n = 0;
    destino[n++] = '{';
    for (; valor && *valor && n + 3 < tamanho; valor++) {
        destino[n++] = *valor;
        if (*valor == '}')
            destino[n++] = '}';
    }
    destino[n++] = '}';
    destino[n] = '\0';
}

int desconectar(void)
{
    if (dbc == SQL_NULL_HDBC)
        return 0;
    SQLDisconnect(dbc);
    SQLFreeHandle(SQL_HANDLE_DBC, dbc);
    SQLFreeHandle(SQL_HANDLE_ENV, env);
    dbc = SQL_NULL_HDBC;
    env = SQL_NULL_HENV;
    return 1;
}

int conectar(const char *conexao, const char *usuario, const char *senha, int versaoSybase)
{
    char pwd[1024], texto[2100];
    SQLRETURN rc;

    (void)versaoSybase;
    desconectar();
    if (SQLAllocHandle(SQL_HANDLE_ENV, SQL_NULL_HANDLE, &env) != SQL_SUCCESS)
        return 0;
    SQLSetEnvAttr(env, SQL_ATTR_ODBC_VERSION, (SQLPOINTER)SQL_OV_ODBC3, 0);
    if (SQLAllocHandle(SQL_HANDLE_DBC, env, &dbc) != SQL_SUCCESS) {
        SQLFreeHandle(SQL_HANDLE_ENV, env);
        env = SQL_NULL_HENV;
        dbc = SQL_NULL_HDBC;
        return 0;
    }
    chaves(pwd, sizeof pwd, senha);
    snprintf(texto, sizeof texto, "DSN=%s;UID=%s;PWD=%s", conexao, usuario, pwd);
    rc = SQLDriverConnect(dbc, NULL, (SQLCHAR *)texto, SQL_NTS, NULL, 0, NULL, SQL_DRIVER_NOPROMPT);
    if (rc != SQL_SUCCESS && rc != SQL_SUCCESS_WITH_INFO) {
        SQLFreeHandle(SQL_HANDLE_DBC, dbc);
        SQLFreeHandle(SQL_HANDLE_ENV, env);
        dbc = SQL_NULL_HDBC;
        env = SQL_NULL_HENV;
        return 0;
    }
    return 1;
}
