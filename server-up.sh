#!/usr/bin/env bash
# Brings up the server side on this machine: MariaDB with the game database (db/up.sh, loading
# the data files given as arguments after the schema) and the SmartFoxServer stand-in.
# Usage: ./server-up.sh [data.sql ...]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
"$here/db/up.sh" "$@"
"$here/stubs/SmartFoxServer/up.sh"
