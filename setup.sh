#!/bin/bash
# Installs what the build, the tests and the start need, starts PostgreSQL and makes the
# selravex role and database, loading db/selravex.sql, where they are missing.
set -e
cd "$(dirname "$0")"
PACKAGES="mono-devel mono-fastcgi-server4 nginx-light postgresql"
if ! dpkg -s $PACKAGES > /dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $PACKAGES
fi
# Ask the socket, not the pid file: a server killed with the machine can leave its pid
# and lock files naming a process that has not been reaped yet. pg_ctlcluster start
# clears such a pid file itself, but not the socket's lock file.
if ! pg_isready -q; then
    rm -f /var/run/postgresql/.s.PGSQL.5432.lock
    pg_ctlcluster 15 main start
fi
sql() { su postgres -c "psql -tAc \"$1\""; }
if [ -z "$(sql "SELECT 1 FROM pg_roles WHERE rolname='selravex'")" ]; then
    sql "CREATE ROLE selravex LOGIN PASSWORD 'selravex'"
fi
if [ -z "$(sql "SELECT 1 FROM pg_database WHERE datname='selravex'")" ]; then
    sql "CREATE DATABASE selravex OWNER selravex"
    PGPASSWORD=selravex psql -h 127.0.0.1 -U selravex -d selravex -v ON_ERROR_STOP=1 -q -f db/selravex.sql
fi
