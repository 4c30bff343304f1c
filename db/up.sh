#!/usr/bin/env bash
# Brings MariaDB up on 127.0.0.1:3306 for the game: starts the server if it is not running, sets
# the SQL mode the client's SQL needs, creates database nimspro3 and user nims/nims, (re)loads
# db/schema.sql, then loads each data file given as an argument, in order.
# Usage (as root; mariadb-server installed): db/up.sh [data.sql ...]
# Setting: NIMS_DB_NAME, the database name (default nimspro3).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
die() { echo "db/up.sh: $*" >&2; exit 1; }

command -v mariadb >/dev/null || die "mariadb is not installed (apt-get install mariadb-server)"
for f in "$@"; do [ -r "$f" ] || die "cannot read data file $f"; done
root() { mariadb -uroot --default-character-set=utf8mb4 "$@"; }

# Start the server: the init script works without systemd; mysqld_safe is the fallback.
if ! mariadb-admin -uroot ping >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || {
        mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
        (setsid mysqld_safe --bind-address=127.0.0.1 --port=3306 >/dev/null 2>&1 &)
    }
    for _ in $(seq 60); do
        mariadb-admin -uroot ping >/dev/null 2>&1 && break
        sleep 0.5
    done
    mariadb-admin -uroot ping >/dev/null 2>&1 || die "MariaDB did not start (see /var/log/mysql or journal)"
fi

# Backslash escapes stay on (no NO_BACKSLASH_ESCAPES) and ONLY_FULL_GROUP_BY stays off; set for
# every new connection of the running server.
root -e "SET GLOBAL sql_mode = 'STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_ENGINE_SUBSTITUTION'" \
    || die "cannot set sql_mode"

db=${NIMS_DB_NAME:-nimspro3}
root <<SQL || die "cannot create database $db or user nims"
CREATE DATABASE IF NOT EXISTS \`$db\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'nims'@'127.0.0.1' IDENTIFIED BY 'nims';
CREATE USER IF NOT EXISTS 'nims'@'localhost' IDENTIFIED BY 'nims';
GRANT ALL PRIVILEGES ON \`$db\`.* TO 'nims'@'127.0.0.1';
GRANT ALL PRIVILEGES ON \`$db\`.* TO 'nims'@'localhost';
SQL

root "$db" < "$here/schema.sql" || die "cannot load $here/schema.sql"
for f in "$@"; do
    root "$db" < "$f" || die "cannot load $f"
done

mariadb -h127.0.0.1 -P3306 -unims -pnims "$db" -e "SELECT 1" >/dev/null \
    || die "nims cannot connect to 127.0.0.1:3306"
echo "db/up.sh: MariaDB ready on 127.0.0.1:3306, database $db (user nims/nims)"
