#!/bin/bash
# Stands in for the Sybase SQL Anywhere server that the product reaches by ODBC DSN: a private
# PostgreSQL cluster on 127.0.0.1, reached through unixODBC and the psqlODBC Unicode driver, with the
# pass-through library odbcpass.c in front of unixODBC (put in place by Mono's dllmap) for SQL that
# PostgreSQL can't parse. Idempotent, and quick when all is up; "start.sh stop" stops the server.
# Writes bin/ (git-ignored): libodbcpass.so, rewrite.rules (rewrite/*.rules), odbcinst.ini, odbc.ini
# (DSN Contabil), mono-config (a copy of /etc/mono/config with the dllmap); the DSN's key under
# $MONO_REGISTRY_PATH; and loads schema/*.sql, in name order, into a fresh database whenever they change.
set -e
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
out="$here/bin"
run="${SYBASE_RUN:-/tmp/agente-sybase}"
port="${SYBASE_PORT:-55432}"
dsn=Contabil db=contabil user=dba pass=sql
pgbin="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)"
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
# writes stdin to $1 only when it changed, atomically (running programs may be reading it)
put() { cat > "$1.$$"; if cmp -s "$1.$$" "$1"; then rm -f "$1.$$"; else mv -f "$1.$$" "$1"; fi; }

mkdir -p "$out" "$run"
[ "$(id -u)" = 0 ] && chown postgres: "$run"
exec 9>"$run.lock"
flock 9

if [ "$1" = stop ]; then
  as_pg "$pgbin/pg_ctl" -D "$run/pgdata" -m fast stop 9>&- || true
  exit 0
fi

if [ ! "$out/libodbcpass.so" -nt "$here/odbcpass.c" ]; then
  gcc -shared -fPIC -O2 -o "$out/libodbcpass.so.$$" "$here/odbcpass.c" -DREWRITE_RULES="\"$out/rewrite.rules\"" \
    -Wl,--no-as-needed -lodbc -ldl -lpthread
  mv -f "$out/libodbcpass.so.$$" "$out/libodbcpass.so"
fi
[ "$out/libutilsyb.so" -nt "$here/../UtilSyb/utilsyb.c" ] || { gcc -shared -fPIC -O2 -o "$out/libutilsyb.so.$$" "$here/../UtilSyb/utilsyb.c" -lodbcinst && mv -f "$out/libutilsyb.so.$$" "$out/libutilsyb.so"; }
cat "$here"/rewrite/*.rules | put "$out/rewrite.rules"
printf '[PostgreSQL Unicode]\nDriver=%s\n' "$(ls /usr/lib/*/odbc/psqlodbcw.so | head -1)" | put "$out/odbcinst.ini"
# BoolsAsChar=0: a boolean column comes back as a bit (System.Boolean), as Sybase's bit does
printf '[%s]\nDriver=PostgreSQL Unicode\nServername=127.0.0.1\nPort=%s\nDatabase=%s\nBoolsAsChar=0\n' "$dsn" "$port" "$db" | put "$out/odbc.ini"
sed -e '/"i:odbc32.dll"/d' -e "s#</configuration>#\t<dllmap dll=\"i:odbc32.dll\" target=\"$out/libodbcpass.so\" os=\"!windows\"/>\n\t<dllmap dll=\"libodbc.so.2\" target=\"$out/libodbcpass.so\" os=\"!windows\"/>\n\t<dllmap dll=\"i:UtilSyb16.dll\" target=\"$out/libutilsyb.so\" os=\"!windows\"/>\n\t<dllmap dll=\"i:UtilSyb17.dll\" target=\"$out/libutilsyb.so\" os=\"!windows\"/>\n</configuration>#" \
  /etc/mono/config | put "$out/mono-config"

# HKLM\SOFTWARE\ODBC\ODBC.INI\<dsn>\tipoConexao = 1 (a local link), read by both connection classes
if [ -n "$MONO_REGISTRY_PATH" ]; then
  key="$MONO_REGISTRY_PATH/LocalMachine/software/odbc/odbc.ini/${dsn,,}"
  mkdir -p "$key"
  [ -f "$key/values.xml" ] || printf '<values>\n<value name="tipoConexao"\ntype="string">1</value>\n</values>\n' > "$key/values.xml"
fi

if ! as_pg "$pgbin/pg_isready" -q -h "$run" -p "$port"; then
  if [ ! -f "$run/pgdata/PG_VERSION" ]; then
    rm -rf "$run/pgdata" "$run"/*.md5
    as_pg sh -c "head -c 24 /dev/urandom | base64 > '$run/pw'"
    as_pg "$pgbin/initdb" -D "$run/pgdata" -U postgres --pwfile="$run/pw" --auth-local=trust --auth-host=scram-sha-256 \
      -E UTF8 --locale=C.UTF-8 >/dev/null
  fi
  as_pg "$pgbin/pg_ctl" -D "$run/pgdata" -l "$run/log" -w -t 60 -o "-c listen_addresses=127.0.0.1 -p $port -k $run" start >/dev/null 9>&-
  echo "Sybase stand-in: PostgreSQL on 127.0.0.1:$port, DSN $dsn ($user/$pass)" >&2
fi
# 028 and 060 log in as USUARIO_BACKUP_NUVEM, each with its own password, and a role has only one: its logins need none
if ! grep -q USUARIO_BACKUP_NUVEM "$run/pgdata/pg_hba.conf"; then
  as_pg sed -i '1i host all "USUARIO_BACKUP_NUVEM" 127.0.0.1/32 trust' "$run/pgdata/pg_hba.conf"
  as_pg "$pgbin/pg_ctl" -D "$run/pgdata" reload >/dev/null 9>&-
fi

stamp="$(cat "$here"/schema/*.sql | md5sum)"
if [ "$(cat "$run/schema.md5" 2>/dev/null)" != "$stamp" ]; then
  as_pg "$pgbin/psql" -qX -v ON_ERROR_STOP=1 -h "$run" -p "$port" -U postgres -d postgres >/dev/null <<SQL
SET client_min_messages = warning;
DROP DATABASE IF EXISTS $db WITH (FORCE);
DO \$\$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$user') THEN CREATE ROLE $user LOGIN; END IF; END \$\$;
ALTER ROLE $user PASSWORD '$pass';
GRANT pg_monitor TO $user;
DO \$\$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'USUARIO_UTILS') THEN CREATE ROLE "USUARIO_UTILS" LOGIN; END IF; END \$\$;
ALTER ROLE "USUARIO_UTILS" PASSWORD '<ENCRYPTED_PASSWORD>';
DO \$\$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'USER_DORLEVEX') THEN CREATE ROLE "USER_DORLEVEX" LOGIN; END IF; END \$\$;
ALTER ROLE "USER_DORLEVEX" PASSWORD '<DB_PASSWORD>';
DO \$\$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'USUARIO_BACKUP_NUVEM') THEN CREATE ROLE "USUARIO_BACKUP_NUVEM" LOGIN; END IF; END \$\$;
ALTER ROLE "USUARIO_BACKUP_NUVEM" PASSWORD '<SENHA_BANCO>';
GRANT pg_read_all_data TO "USUARIO_BACKUP_NUVEM";
DO \$\$ BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'GERENTE') THEN CREATE ROLE "GERENTE" LOGIN; END IF; END \$\$;
ALTER ROLE "GERENTE" PASSWORD 'ILq9WQ2JCjU3EJR11jCFEw==';
CREATE DATABASE $db OWNER $user;
ALTER DATABASE $db SET search_path = bethadba, dsdba, public;
SQL
  { echo "SET client_min_messages = warning;"; cat "$here"/schema/*.sql; } | as_pg "$pgbin/psql" -qX -v ON_ERROR_STOP=1 -h "$run" -p "$port" -U "$user" -d "$db" >/dev/null
  echo "$stamp" > "$run/schema.md5"
fi
