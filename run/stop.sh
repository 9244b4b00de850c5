#!/usr/bin/env bash
# Stops what run/start.sh started.
here=$(cd "$(dirname "$0")" && pwd); run="$(dirname "$here")/.run"
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null
[ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null
[ -f "$run/sqlserver.pid" ] && kill "$(cat "$run/sqlserver.pid")" 2>/dev/null
rm -f "$run"/*.pid
exit 0
