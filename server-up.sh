#!/usr/bin/env bash
# Brings up the server side on this machine: MariaDB with the game database (db/up.sh: the schema,
# then the example's data files example/*.sql and any data files given as arguments) and the
# SmartFoxServer stand-in.
# Usage: ./server-up.sh [data.sql ...]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
shopt -s nullglob
"$here/db/up.sh" "$here"/example/*.sql "$@"
"$here/stubs/SmartFoxServer/up.sh"
