# Environment for the Sybase stand-in (sourced by stubs/env.sh, after MONO_REGISTRY_PATH is set):
# starts the stand-in (start.sh), points unixODBC at its DSN files and Mono at the config whose dllmap
# puts the pass-through library in front of unixODBC. Its status is start.sh's.
_sybase="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
bash "$_sybase/start.sh"
_sybase_rc=$?
export ODBCSYSINI="$_sybase/bin" ODBCINI="$_sybase/bin/odbc.ini"
[ -f "$_sybase/bin/mono-config" ] && export MONO_CONFIG="$_sybase/bin/mono-config"
(exit $_sybase_rc)
