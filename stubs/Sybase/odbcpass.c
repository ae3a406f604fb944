/* Stands in for the Sybase SQL Anywhere SQL dialect in front of unixODBC (the database itself is
 * PostgreSQL, see start.sh). Mono's dllmap (bin/mono-config) points "odbc32.dll" and "libodbc.so.2"
 * here. Only SQLExecDirect(W) and SQLPrepare(W) are defined: their statement text is rewritten by the
 * rules of bin/rewrite.rules (all rewrite/NNN-name.rules in name order: "POSIX extended regex<TAB>replacement",
 * case-insensitive, \0-\9 back-references, each rule replacing every match, in file order), then the
 * real function of libodbc.so.2 runs. Every other ODBC call resolves to libodbc through this
 * library's dependency on it. SYBASE_REWRITE_TRACE=1 prints each rewritten statement to stderr. */
#include <sql.h>
#include <sqlext.h>
#include <dlfcn.h>
#include <pthread.h>
#include <regex.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifndef REWRITE_RULES
#define REWRITE_RULES "rewrite.rules"
#endif

typedef struct { regex_t re; char *rep; } rule_t;
typedef struct { char *p; size_t n, cap; } buf_t;

static rule_t *rules;
static int nrules;
static void *odbc;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void load(void)
{
    char line[8192];
    const char *path = getenv("SYBASE_REWRITE_RULES");
    FILE *f = fopen(path ? path : REWRITE_RULES, "r");
    odbc = dlopen("libodbc.so.2", RTLD_NOW | RTLD_GLOBAL);
    while (f && fgets(line, sizeof line, f)) {
        char *tab;
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#' || !(tab = strchr(line, '\t')))
            continue;
        *tab++ = 0;
        tab += strspn(tab, "\t");
        rules = realloc(rules, (nrules + 1) * sizeof *rules);
        if (regcomp(&rules[nrules].re, line, REG_EXTENDED | REG_ICASE) == 0)
            rules[nrules++].rep = strdup(tab);
        else
            fprintf(stderr, "odbcpass: bad rule %s\n", line);
    }
    if (f)
        fclose(f);
}

static void put(buf_t *b, const char *s, size_t n)
{
    if (b->n + n + 1 > b->cap) {
        b->cap = (b->n + n + 1) * 2;
        b->p = realloc(b->p, b->cap);
    }
    memcpy(b->p + b->n, s, n);
    b->n += n;
    b->p[b->n] = 0;
}

/* Returns the rewritten text (malloc'd), or NULL when no rule matched. */
static char *rewrite(const char *sql)
{
    char *cur = NULL;
    for (int i = 0; i < nrules; i++) {
        const char *src = cur ? cur : sql;
        size_t off = 0, len = strlen(src);
        regmatch_t m[10];
        buf_t out = {0};
        int hits = 0;
        while (off <= len && regexec(&rules[i].re, src + off, 10, m, off ? REG_NOTBOL : 0) == 0) {
            put(&out, src + off, m[0].rm_so);
            for (const char *r = rules[i].rep; *r; r++) {
                if (r[0] == '\\' && r[1] >= '0' && r[1] <= '9') {
                    regmatch_t g = m[*++r - '0'];
                    if (g.rm_so >= 0)
                        put(&out, src + off + g.rm_so, g.rm_eo - g.rm_so);
                } else
                    put(&out, r, 1);
            }
            hits++;
            if (m[0].rm_eo == m[0].rm_so) { /* empty match: copy one char and go on */
                if (off + m[0].rm_eo < len)
                    put(&out, src + off + m[0].rm_eo, 1);
                off += m[0].rm_eo + 1;
            } else
                off += m[0].rm_eo;
        }
        if (!hits) {
            free(out.p);
            continue;
        }
        if (off < len)
            put(&out, src + off, len - off);
        free(cur);
        cur = out.p ? out.p : strdup("");
    }
    if (cur && getenv("SYBASE_REWRITE_TRACE"))
        fprintf(stderr, "odbcpass: %s\n  -> %s\n", sql, cur);
    return cur;
}

static char *from_w(const SQLWCHAR *w, SQLINTEGER n)
{
    buf_t b = {0};
    put(&b, "", 0);
    for (SQLINTEGER i = 0; n == SQL_NTS ? w[i] != 0 : i < n; i++) {
        unsigned c = w[i];
        char u[4];
        if (c >= 0xD800 && c < 0xDC00 && (n == SQL_NTS || i + 1 < n) && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) { u[0] = c; put(&b, u, 1); }
        else if (c < 0x800) { u[0] = 0xC0 | c >> 6; u[1] = 0x80 | (c & 63); put(&b, u, 2); }
        else if (c < 0x10000) { u[0] = 0xE0 | c >> 12; u[1] = 0x80 | (c >> 6 & 63); u[2] = 0x80 | (c & 63); put(&b, u, 3); }
        else { u[0] = 0xF0 | c >> 18; u[1] = 0x80 | (c >> 12 & 63); u[2] = 0x80 | (c >> 6 & 63); u[3] = 0x80 | (c & 63); put(&b, u, 4); }
    }
    return b.p;
}

static SQLWCHAR *to_w(const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    SQLWCHAR *w = malloc((strlen(s) + 1) * 2 * sizeof *w), *o = w;
    while (*p) {
        unsigned c = *p++;
        if (c >= 0xF0) { c = (c & 7) << 18; c |= (*p++ & 63) << 12; c |= (*p++ & 63) << 6; c |= *p++ & 63; }
        else if (c >= 0xE0) { c = (c & 15) << 12; c |= (*p++ & 63) << 6; c |= *p++ & 63; }
        else if (c >= 0xC0) { c = (c & 31) << 6; c |= *p++ & 63; }
        if (c >= 0x10000) { c -= 0x10000; *o++ = 0xD800 + (c >> 10); c = 0xDC00 + (c & 1023); }
        *o++ = c;
    }
    *o = 0;
    return w;
}

typedef SQLRETURN (*call_a)(SQLHSTMT, SQLCHAR *, SQLINTEGER);
typedef SQLRETURN (*call_w)(SQLHSTMT, SQLWCHAR *, SQLINTEGER);

static SQLRETURN pass_a(const char *name, SQLHSTMT h, SQLCHAR *text, SQLINTEGER n)
{
    pthread_once(&once, load);
    call_a real = (call_a)dlsym(odbc, name);
    if (!text)
        return real(h, text, n);
    char *sql = strndup((const char *)text, n == SQL_NTS ? strlen((const char *)text) : (size_t)n);
    char *out = rewrite(sql);
    SQLRETURN r = out ? real(h, (SQLCHAR *)out, SQL_NTS) : real(h, text, n);
    free(sql);
    free(out);
    return r;
}

static SQLRETURN pass_w(const char *name, SQLHSTMT h, SQLWCHAR *text, SQLINTEGER n)
{
    pthread_once(&once, load);
    call_w real = (call_w)dlsym(odbc, name);
    if (!text)
        return real(h, text, n);
    char *sql = from_w(text, n), *out = rewrite(sql);
    SQLWCHAR *w = out ? to_w(out) : NULL;
    SQLRETURN r = w ? real(h, w, SQL_NTS) : real(h, text, n);
    free(sql);
    free(out);
    free(w);
    return r;
}

SQLRETURN SQL_API SQLExecDirect(SQLHSTMT h, SQLCHAR *text, SQLINTEGER n) { return pass_a("SQLExecDirect", h, text, n); }
SQLRETURN SQL_API SQLPrepare(SQLHSTMT h, SQLCHAR *text, SQLINTEGER n) { return pass_a("SQLPrepare", h, text, n); }
SQLRETURN SQL_API SQLExecDirectW(SQLHSTMT h, SQLWCHAR *text, SQLINTEGER n) { return pass_w("SQLExecDirectW", h, text, n); }
SQLRETURN SQL_API SQLPrepareW(SQLHSTMT h, SQLWCHAR *text, SQLINTEGER n) { return pass_w("SQLPrepareW", h, text, n); }
