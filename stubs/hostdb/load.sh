#!/bin/bash
# Stand-in for the HOST program's database: (re)creates database hostdb and its login roles
# (gerente/gerente123 administrator, operador/operador123 not) as the postgres superuser and loads
# hostdb.sql. Drops and recreates everything, so it can run again. Needs a running PostgreSQL.
set -euo pipefail
cd "$(dirname "$0")"
if [ "$(id -un)" = postgres ]; then AS=(); elif [ "$(id -u)" = 0 ]; then AS=(runuser -u postgres --); else AS=(sudo -u postgres); fi
psql() { "${AS[@]}" psql -X -q -v ON_ERROR_STOP=1 "$@"; }
psql -d postgres -c 'DROP DATABASE IF EXISTS hostdb WITH (FORCE)' \
     -c 'DROP ROLE IF EXISTS gerente' -c 'DROP ROLE IF EXISTS operador' -c 'DROP ROLE IF EXISTS hostdb_usuarios' \
     -c 'CREATE DATABASE hostdb'
psql -d hostdb < hostdb.sql
