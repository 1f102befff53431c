#!/usr/bin/env bash
# Starts the game: builds it, starts the game server stand-in on a free loopback port, runs the
# player against it (typed commands on standard input), and stops the server when the player ends.
# Usage: ./play.sh [main|ar|roletest]; GAME_SERVER_VERSION and GAME_SERVER_COMPULSORY set the
# version the server offers.
set -euo pipefail
cd "$(dirname "$0")"
build() { out=$(dotnet build "$1" -nologo -v q 2>&1) || { echo "$out" >&2; exit 1; }; }
build Game.csproj
build stubs/GameServer/GameServer.csproj
log=$(mktemp)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 0 --version "${GAME_SERVER_VERSION:-1.2.2.0}" \
  ${GAME_SERVER_COMPULSORY:+--compulsory} >"$log" &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until grep -q 'act=' "$log"; do sleep 0.1; done
GAME_HTTPROOT=$(grep -o 'http://[^ ]*' "$log" | head -1) dotnet bin/Debug/net10.0/Game.dll "$@"
