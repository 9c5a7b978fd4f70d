#!/usr/bin/env bash
# Installs what the project needs (Debian packages, NuGet packages, jQuery from npm), builds everything and
# runs every test. Run as root on Debian 12: bash build.sh
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
cd "$ROOT"

need=()
for p in mono-complete mono-fastcgi-server4 nginx-light mariadb-server; do
  dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}"
fi

SCRIPTS=KPI/src/Scripts
if [ ! -f "$SCRIPTS/jquery-1.10.1.min.js" ] || [ ! -f "$SCRIPTS/jquery-migrate-1.2.1.min.js" ]; then
  npm install --no-save --prefix "$ROOT/.run/npm" jquery@1.12.4 jquery-migrate@1.2.1
  cp .run/npm/node_modules/jquery/dist/jquery.min.js "$SCRIPTS/jquery-1.10.1.min.js"
  cp .run/npm/node_modules/jquery-migrate/dist/jquery-migrate.min.js "$SCRIPTS/jquery-migrate-1.2.1.min.js"
fi

dotnet build KPI.sln
dotnet test KPI.Tests/KPI.Tests.csproj --no-build
