#!/usr/bin/env bash
# Starts the program: fastcgi-mono-server4 hosting 001_BeachOrder/src behind nginx, on 127.0.0.1.
# Build first (run/build.sh). Stop with run/stop.sh. Ports: run/settings.sh.
set -eu
here=$(cd "$(dirname "$0")" && pwd); top=$(dirname "$here")
. "$here/settings.sh"
run="$top/.run"; mkdir -p "$run"
webroot="$top/001_BeachOrder/src"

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
