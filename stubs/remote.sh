#!/usr/bin/env bash
# Stand-in for the spreadsheet repository's server: a local bare repository with branch main that
# holds the sample workbook stubs/GameData.xlsx. An existing repository is left as it is.
# Usage: bash stubs/remote.sh [path]   (default stubs/remote.git, the remoteUrl of src/appsettings.json)
set -euo pipefail
stubs="$(cd "$(dirname "$0")" && pwd)"
remote="${1:-$stubs/remote.git}"
[ -d "$remote" ] && exit 0
git init -q --bare -b main "$remote"
work="$(mktemp -d)"
git clone -q "$remote" "$work" 2>/dev/null
cp "$stubs/GameData.xlsx" "$work/"
git -C "$work" add GameData.xlsx
git -C "$work" commit -q -m "sample workbook"
git -C "$work" push -q origin HEAD:main
rm -rf "$work"
