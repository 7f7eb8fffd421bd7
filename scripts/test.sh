#!/usr/bin/env bash
# Builds and runs the tests; starts PostgreSQL first (the tests make their own spreadsheet remote).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/db.sh
# AbstractGit.Push commits: give git an identity where the machine has none
git config user.email >/dev/null || export GIT_AUTHOR_NAME=server GIT_AUTHOR_EMAIL=server@localhost GIT_COMMITTER_NAME=server GIT_COMMITTER_EMAIL=server@localhost
dotnet test tests
