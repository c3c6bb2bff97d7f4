#!/bin/bash
# Starts the game with its server stand-in: builds, starts stubs/GameServer on 127.0.0.1:18080 in the background,
# runs stubs/Player in the foreground (commands on standard input: tree, click PATH, input PATH TEXT, wait SECONDS,
# quit; the game's log on standard error), and stops the server when the Player ends.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
dotnet build "$ROOT/stubs/GameServer/GameServer.csproj" -nologo -v q >&2
dotnet build "$ROOT/stubs/Player/Player.csproj" -nologo -v q >&2
dotnet "$ROOT/stubs/GameServer/bin/Debug/net10.0/GameServer.dll" 18080 >&2 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
for i in $(seq 100); do (echo > /dev/tcp/127.0.0.1/18080) 2>/dev/null && break; sleep 0.1; done
dotnet "$ROOT/stubs/Player/bin/Debug/net10.0/Player.dll" "$ROOT/Resources"
