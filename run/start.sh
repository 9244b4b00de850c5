#!/usr/bin/env bash
# Starts the program, all on 127.0.0.1: PostgreSQL with the schema and the seed data loaded afresh, the
# SQL Server stand-in (stubs/SqlServer), and fastcgi-mono-server4 hosting BeachOrder behind nginx.
# Build first (run/build.sh). Stop with run/stop.sh. Ports: run/settings.sh.
set -eu
here=$(cd "$(dirname "$0")" && pwd); top=$(dirname "$here")
. "$here/settings.sh"
run="$top/.run"; mkdir -p "$run"
webroot="$top/BeachOrder"

# PostgreSQL: Debian's cluster, a fresh database each start.
cluster=$(pg_lsclusters -h | awk 'NR==1 {print $1, $2}')
pg_ctlcluster $cluster status >/dev/null 2>&1 || pg_ctlcluster $cluster start
psql_admin() { runuser -u postgres -- psql -p "$BEACHORDER_PG_PORT" -qX -v ON_ERROR_STOP=1 "$@"; }
psql_admin -c "DROP DATABASE IF EXISTS beachorder" -c "DROP ROLE IF EXISTS beachorder" \
    -c "CREATE ROLE beachorder LOGIN PASSWORD 'beachorder'" -c "CREATE DATABASE beachorder OWNER beachorder" \
    -c "ALTER DATABASE beachorder SET search_path = dbo, public"
for f in RalraVex.Data.Model/Database/Schema.sql stubs/SqlServer/Licence.sql stubs/SqlServer/Seed.sql; do
    PGPASSWORD=beachorder psql -h 127.0.0.1 -p "$BEACHORDER_PG_PORT" -U beachorder -d beachorder -qX \
        -v ON_ERROR_STOP=1 -f "$top/$f" > /dev/null
done

nohup dotnet "$top/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" > "$run/sqlserver.log" 2>&1 &
echo $! > "$run/sqlserver.pid"

export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:"$webroot" /socket=tcp:127.0.0.1:"$BEACHORDER_FASTCGI_PORT" \
    /printlog=True /loglevels=Standard > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

sed -e "s|@RUN@|$run|g" -e "s|@WEBROOT@|$webroot|g" -e "s|@HTTP_PORT@|$BEACHORDER_HTTP_PORT|g" \
    -e "s|@FASTCGI_PORT@|$BEACHORDER_FASTCGI_PORT|g" "$here/nginx.conf" > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run"

# The first request compiles and starts the site; wait until it answers.
for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$BEACHORDER_HTTP_PORT/api/AddOrderWithQrCode" || true)
    if [ "$code" = 200 ]; then
        echo "BeachOrder: http://127.0.0.1:$BEACHORDER_HTTP_PORT/"; exit 0
    fi
    sleep 1
done
echo "BeachOrder did not answer; see $run/fastcgi.log" >&2; exit 1
