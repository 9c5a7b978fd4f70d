#!/usr/bin/env bash
# Starts the site: MariaDB (when not running), the database from the schema, the portal stand-in and the seed
# (when missing), fastcgi-mono-server4 and nginx. Stop it with stop.sh.
# Settings: KPI_PORT (8080), KPI_FCGI_PORT (9000), KPI_SITE (KPI/src), KPI_DB (kpi), KPI_RUN (.run),
# KPI_FRESH=1 drops and reloads the database first.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
PORT=${KPI_PORT:-8080}
FCGI_PORT=${KPI_FCGI_PORT:-9000}
SITE=${KPI_SITE:-$ROOT/KPI/src}
DB=${KPI_DB:-kpi}
RUN=${KPI_RUN:-$ROOT/.run}
mkdir -p "$RUN/tmp"

if ! mariadb -uroot -e 'select 1' >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (setsid mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  touch "$RUN/mariadb.started"
  for _ in $(seq 60); do mariadb -uroot -e 'select 1' >/dev/null 2>&1 && break; sleep 1; done
fi
if [ "${KPI_FRESH:-0}" = 1 ]; then mariadb -uroot -e "DROP DATABASE IF EXISTS \`$DB\`"; fi
if ! mariadb -uroot -e "USE \`$DB\`" 2>/dev/null; then
  mariadb -uroot -e "CREATE DATABASE \`$DB\` CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
    CREATE USER IF NOT EXISTS 'kpi'@'localhost' IDENTIFIED BY 'kpi'; GRANT ALL ON \`$DB\`.* TO 'kpi'@'localhost';
    CREATE USER IF NOT EXISTS 'kpi'@'127.0.0.1' IDENTIFIED BY 'kpi'; GRANT ALL ON \`$DB\`.* TO 'kpi'@'127.0.0.1';"
  cat "$ROOT/DataAccess/db/schema.sql" "$ROOT/stubs/portal/portal.sql" "$ROOT/DataAccess/db/seed.sql" \
    | mariadb -uroot --default-character-set=utf8mb4 "$DB"
fi

setsid fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"

cat >"$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log $RUN/nginx-access.log;
  client_max_body_size 12m;
  client_body_temp_path $RUN/tmp/body;
  fastcgi_temp_path $RUN/tmp/fastcgi;
  proxy_temp_path $RUN/tmp/proxy;
  uwsgi_temp_path $RUN/tmp/uwsgi;
  scgi_temp_path $RUN/tmp/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf"

for _ in $(seq 120); do
  if [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/Login.aspx")" = 200 ]; then
    echo "KPI site: http://127.0.0.1:$PORT/"
    exit 0
  fi
  sleep 1
done
echo "the site did not answer; see $RUN/fastcgi.log" >&2
exit 1
