#!/usr/bin/env bash
# Stops what start.sh started (same settings: KPI_RUN).
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=${KPI_RUN:-$ROOT/.run}
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s quit 2>/dev/null
[ -f "$RUN/fastcgi.pid" ] && kill -- -"$(cat "$RUN/fastcgi.pid")" 2>/dev/null
rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid"
if [ -f "$RUN/mariadb.started" ]; then mariadb-admin -uroot shutdown 2>/dev/null; rm -f "$RUN/mariadb.started"; fi
exit 0
