#!/usr/bin/env bash
# Starts the game (arguments go to it: --prefs FILE, --speed N). The online-service stand-in is
# started first when nothing answers at PLAYERIO_SERVER (127.0.0.1:8184 by default).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q host/Host.csproj >/dev/null
dotnet build -nologo -v q stubs/PlayerIOServer/PlayerIOServer.csproj >/dev/null
address="${PLAYERIO_SERVER:-127.0.0.1:8184}"
if ! (exec 3<>"/dev/tcp/${address%:*}/${address##*:}") 2>/dev/null; then
  nohup dotnet stubs/PlayerIOServer/bin/Debug/net10.0/PlayerIOServer.dll --port "${address##*:}" >server.log 2>&1 &
  for _ in $(seq 50); do (exec 3<>"/dev/tcp/${address%:*}/${address##*:}") 2>/dev/null && break; sleep 0.2; done
fi
exec dotnet host/bin/Debug/net10.0/Host.dll "$@"
