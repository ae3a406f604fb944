/*
 * Stands in for UtilSyb16.dll and UtilSyb17.dll, the native helpers with which the cloud backup
 * service (028) backs up and validates its SQL Anywhere database (the wrappers
 * BackupNuvem.Comum.InteracaoUtilSyb16 and ServicoBackupNuvem.UtilSybase17 call them). Here the
 * database is the PostgreSQL stand-in (stubs/Sybase), so the work is done for real by PostgreSQL's
 * own tools:
 *   ExecutarBackup(connection, directory, database, log, renameLog, truncateLog, renameLocalLog, cb)
 *     connection is "DSN=..;UID=..;PWD=..": the DSN's server, port and database are read from
 *     unixODBC's odbc.ini. database=1 writes <directory>/<database>.db (pg_dump, custom format);
 *     log=1 writes <directory>/<database>.log (the data as SQL, pg_dump --data-only). The three
 *     log-renaming flags have nothing to do here (the server keeps its own write-ahead log): each
 *     one set is reported through the callback.
 *   ExecutarValida(connection, file, cb, complete)
 *     checks a backup file: its table of contents (pg_restore --list) and, with complete=1, every
 *     row of it (pg_restore to /dev/null).
 * Both return 0 on success, else the failing tool's status (or -1), and pass each line the tools
 * print to the callback. Built by stubs/Sybase/start.sh, which maps both DLL names to it in the
 * Mono config (dllmap).
 */
#include <ctype.h>
#include <glob.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/wait.h>
#include <unistd.h>
#include <odbcinst.h>

typedef void (*callback_t)(const char *message);

/* The value of KEY=value in a ;-separated connection string ("" when absent). */
static void param(const char *conn, const char *key, char *out, size_t size)
{
    size_t len = strlen(key);
    const char *p = conn;
    out[0] = 0;
    while (p && *p) {
        while (*p == ';' || isspace((unsigned char)*p))
            p++;
        if (strncasecmp(p, key, len) == 0 && p[len] == '=') {
            const char *v = p + len + 1, *e = strchr(v, ';');
            size_t n = e ? (size_t)(e - v) : strlen(v);
            if (n >= size)
                n = size - 1;
            memcpy(out, v, n);
            out[n] = 0;
            return;
        }
        p = strchr(p, ';');
    }
}

/* A PostgreSQL client tool: UTILSYB_PGBIN/<name>, else the newest /usr/lib/postgresql/N/bin. */
static void tool(const char *name, char *out, size_t size)
{
    const char *dir = getenv("UTILSYB_PGBIN");
    glob_t g;
    if (dir && *dir) {
        snprintf(out, size, "%s/%s", dir, name);
        return;
    }
    snprintf(out, size, "%s", name);
    if (glob("/usr/lib/postgresql/*/bin", 0, NULL, &g) == 0) {
        snprintf(out, size, "%s/%s", g.gl_pathv[g.gl_pathc - 1], name);
        globfree(&g);
    }
}

/* Runs argv (password in PGPASSWORD), passing each output line to cb; returns the exit status. */
static int run(char *const argv[], const char *password, callback_t cb)
{
    int fd[2], status;
    pid_t pid;
    FILE *f;
    char line[4096];
    if (pipe(fd) != 0)
        return -1;
    pid = fork();
    if (pid < 0)
        return -1;
    if (pid == 0) {
        dup2(fd[1], 1);
        dup2(fd[1], 2);
        close(fd[0]);
        close(fd[1]);
        if (password)
            setenv("PGPASSWORD", password, 1);
        execv(argv[0], argv);
        fprintf(stderr, "%s: %s\n", argv[0], "could not be started");
        _exit(127);
    }
    close(fd[1]);
    f = fdopen(fd[0], "r");
    while (f && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (cb)
            cb(line);
    }
    if (f)
        fclose(f);
    if (waitpid(pid, &status, 0) < 0)
        return -1;
    return WIFEXITED(status) ? WEXITSTATUS(status) : -1;
}

/* Runs a pg_dump writing to part, which becomes file only when it succeeds (an earlier backup
 * with the same name is kept when the new one fails). */
static int dump(char *const argv[], const char *password, callback_t cb, const char *part, const char *file)
{
    int rc = run(argv, password, cb);
    if (rc == 0 && rename(part, file) != 0)
        rc = -1;
    if (rc != 0)
        unlink(part);
    else if (cb)
        cb(file);
    return rc;
}

int ExecutarBackup(const char *conn, const char *dir, int database, int log, int renameLog,
                   int truncateLog, int renameLocalLog, callback_t cb)
{
    char dsn[256], uid[256], pwd[256], host[256], port[32], db[256], pgdump[512], file[4096], part[4200];
    int rc = 0;
    param(conn, "DSN", dsn, sizeof dsn);
    param(conn, "UID", uid, sizeof uid);
    param(conn, "PWD", pwd, sizeof pwd);
    SQLGetPrivateProfileString(dsn, "Servername", "127.0.0.1", host, sizeof host, "odbc.ini");
    SQLGetPrivateProfileString(dsn, "Port", "5432", port, sizeof port, "odbc.ini");
    SQLGetPrivateProfileString(dsn, "Database", "", db, sizeof db, "odbc.ini");
    if (!*db) {
        if (cb)
            cb("DSN sem banco de dados no odbc.ini");
        return -1;
    }
    tool("pg_dump", pgdump, sizeof pgdump);
    snprintf(part, sizeof part, "%s/.utilsyb-%d.part", dir, (int)getpid());
    if (database && rc == 0) {
        char *argv[] = {pgdump, "-h", host, "-p", port, "-U", uid, "-d", db, "--no-password", "-Fc", "-f", part, NULL};
        snprintf(file, sizeof file, "%s/%s.db", dir, db);
        rc = dump(argv, pwd, cb, part, file);
    }
    if (log && rc == 0) {
        char *argv[] = {pgdump, "-h", host, "-p", port, "-U", uid, "-d", db, "--no-password", "--data-only", "-f", part, NULL};
        snprintf(file, sizeof file, "%s/%s.log", dir, db);
        rc = dump(argv, pwd, cb, part, file);
    }
    if (rc == 0 && cb) {
        if (renameLog)
            cb("renomear log: o servidor mantém o próprio log de transações");
        if (truncateLog)
            cb("truncar log: o servidor mantém o próprio log de transações");
        if (renameLocalLog)
            cb("renomear log local: o servidor mantém o próprio log de transações");
    }
    return rc;
}

int ExecutarValida(const char *conn, const char *file, callback_t cb, int complete)
{
    char pgrestore[512];
    int rc;
    (void)conn;
    tool("pg_restore", pgrestore, sizeof pgrestore);
    {
        char *argv[] = {pgrestore, "--list", "-f", "/dev/null", (char *)file, NULL};
        rc = run(argv, NULL, cb);
    }
    if (rc == 0 && complete) {
        char *argv[] = {pgrestore, "-f", "/dev/null", (char *)file, NULL};
        rc = run(argv, NULL, cb);
    }
    return rc;
}
