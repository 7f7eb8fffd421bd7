#!/usr/bin/env bash
# Starts PostgreSQL and the spreadsheet-remote stand-in, then the server (arguments go to the
# server, for example --urls http://127.0.0.1:5000).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/db.sh
# AbstractGit.Push commits: give git an identity where the machine has none
git config user.email >/dev/null || export GIT_AUTHOR_NAME=server GIT_AUTHOR_EMAIL=server@localhost GIT_COMMITTER_NAME=server GIT_COMMITTER_EMAIL=server@localhost
bash stubs/remote.sh
cd src && exec dotnet run -- "$@"
