#!/usr/bin/env bash
# Starts the local PostgreSQL cluster (Debian's package, installed where missing), creates the role
# manager and its database gamedb, and applies src/schema.sql. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v pg_ctlcluster >/dev/null || [ ! -d /etc/postgresql/15/main ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
until runuser -u postgres -- pg_isready -q; do sleep 1; done
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 <<'SQL'
SELECT 'CREATE ROLE manager LOGIN PASSWORD ''manager''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'manager')\gexec
SELECT 'CREATE DATABASE gamedb OWNER manager' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'gamedb')\gexec
SQL
PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=manager psql -q -v ON_ERROR_STOP=1 -h localhost -U manager -d gamedb -f src/schema.sql
