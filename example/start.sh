#!/usr/bin/env bash
# Starts the backend stand-in (stubs/Backend) on BACKEND_PORT (default 8765) and the game pointed
# at it through http_proxy; the game reads typed lines from standard input, and the arguments go to
# the game (--seed N, --prefs FILE).
set -euo pipefail
cd "$(dirname "$0")/.."
port=${BACKEND_PORT:-8765}
dotnet build -nologo -v q stubs/Backend >/dev/null
dotnet build -nologo -v q example >/dev/null
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --port "$port" &
backend=$!
trap 'kill $backend' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.1; done
http_proxy=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/Example.dll "$@"
