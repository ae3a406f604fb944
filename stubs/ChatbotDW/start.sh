#!/bin/bash
# Stands in for the chatbot's PostgreSQL data warehouse (the "DW" that 031 EFIntegration and 046
# EFIntegrationExports reach through Entity Framework 6 and Npgsql): a database "chatbotdw" (owner
# dba, password sql) on the Sybase stand-in's PostgreSQL server (127.0.0.1:$SYBASE_PORT, default
# 55432), started first. dw.sql is loaded into a fresh database whenever it changes. Idempotent.
set -e
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
bash "$here/../Sybase/start.sh"
run="${SYBASE_RUN:-/tmp/agente-sybase}" port="${SYBASE_PORT:-55432}"
pgbin="$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)"
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
exec 9>"$run.dw.lock"
flock 9
stamp="$(md5sum < "$here/dw.sql")"
if [ "$(cat "$run/chatbotdw.md5" 2>/dev/null)" != "$stamp" ]; then
  as_pg "$pgbin/psql" -qX -v ON_ERROR_STOP=1 -h "$run" -p "$port" -U postgres -d postgres -c "SET client_min_messages = warning" \
    -c "DROP DATABASE IF EXISTS chatbotdw WITH (FORCE)" -c "CREATE DATABASE chatbotdw OWNER dba" >/dev/null
  as_pg "$pgbin/psql" -qX -v ON_ERROR_STOP=1 -h "$run" -p "$port" -U dba -d chatbotdw -f "$here/dw.sql" >/dev/null
  echo "$stamp" > "$run/chatbotdw.md5"
  echo "Chatbot DW stand-in: database chatbotdw on 127.0.0.1:$port (dba/sql)" >&2
fi
