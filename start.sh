#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1 and the app on the phone stand-in against it; the server
# stops when the app ends. Options go to the phone stand-in (--phone for the phone layouts).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BrinoNex.sln -v q -nologo >/dev/null
port=${PORT:-$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')}
dotnet stubs/BrinoNexApi/bin/Debug/net10.0/BrinoNexApi.dll --urls "http://127.0.0.1:$port" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do
  curl -s "http://127.0.0.1:$port/api/available" >/dev/null && break
  sleep 0.2
done
dotnet stubs/MobileHost/bin/Debug/net10.0/MobileHost.dll --api "http://127.0.0.1:$port/" "$@"
