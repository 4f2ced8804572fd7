#!/bin/bash
# Starts the stand-in War3Share server (issue 10) in the background on 127.0.0.1:PORT, serving DATA_DIR
# (fill it with make-war3.sh; put maps in DATA_DIR/maps). Builds it first when needed.
# Log: DATA_DIR/server.log; its process id: DATA_DIR/server.pid.
# Usage: stubs/start-server.sh PORT DATA_DIR
set -e
STUBS="$(cd "$(dirname "$0")" && pwd)"
if [ -z "$1" ] || [ -z "$2" ]; then
    echo "usage: $0 PORT DATA_DIR" >&2
    exit 1
fi
EXE="$STUBS/War3ShareServer/bin/Release/net48/War3ShareServer.exe"
if [ ! -f "$EXE" ]; then
    dotnet build "$STUBS/War3ShareServer/War3ShareServer.csproj" -c Release -nologo -v q
fi
mkdir -p "$2"
nohup mono "$EXE" "$1" "$2" > "$2/server.log" 2>&1 &
echo $! > "$2/server.pid"
echo "server on 127.0.0.1:$1 (pid $!, log $2/server.log)"
