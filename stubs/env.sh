# Environment for runs and tests on Linux under Mono: source it from the project root
# (". stubs/env.sh"). It points Mono's registry at a folder of the project's run and starts the
# stand-ins that the tests reach (the database stand-in, once it is in stubs/).
export AGENTE_ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-/tmp/agente-registry}"
mkdir -p "$MONO_REGISTRY_PATH"
. "$AGENTE_ROOT/stubs/Sybase/env.sh"
