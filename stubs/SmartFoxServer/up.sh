#!/usr/bin/env bash
# Stand-in for starting SmartFoxServer 2X: builds the server stand-in and starts it in the
# background on 127.0.0.1 (port $SFS_PORT, default 9933), logging to .build/sfs/server.log with its
# pid in .build/sfs/server.pid; waits until the port accepts. A running one is reused.
# Usage: stubs/SmartFoxServer/up.sh [stop]
# Settings (environment): SFS_PORT, NIMS_DB (connection string), SFS_ADMINS (comma list of
# admin user names), SFS_TEMPLATE_SIM (simulation whose players, patients and tarps "create_sim"
# copies).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
run="$(cd "$here/../.." && pwd)/.build/sfs"
port=${SFS_PORT:-9933}
mkdir -p "$run"

running() { [ -f "$run/server.pid" ] && kill -0 "$(cat "$run/server.pid")" 2>/dev/null; }
accepts() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }

if [ "${1:-}" = stop ]; then
    if running; then
        kill "$(cat "$run/server.pid")"
        echo "SmartFoxServer stand-in stopped"
    fi
    rm -f "$run/server.pid"
    exit 0
fi

if running && accepts; then
    echo "SmartFoxServer stand-in already running on 127.0.0.1:$port (pid $(cat "$run/server.pid"))"
    exit 0
fi

dotnet build "$here/SmartFoxServer.csproj" -c Release -o "$run/bin" -nologo -v q >"$run/build.log" 2>&1 \
    || { cat "$run/build.log" >&2; echo "up.sh: build failed" >&2; exit 1; }
setsid dotnet "$run/bin/SmartFoxServer.dll" >"$run/server.log" 2>&1 </dev/null &
echo $! >"$run/server.pid"
for _ in $(seq 100); do
    accepts && { echo "SmartFoxServer stand-in running on 127.0.0.1:$port (pid $(cat "$run/server.pid"), log $run/server.log)"; exit 0; }
    running || break
    sleep 0.2
done
cat "$run/server.log" >&2
echo "up.sh: the server stand-in did not start" >&2
exit 1
