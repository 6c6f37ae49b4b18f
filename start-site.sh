#!/usr/bin/env bash
# Starts the web site: the SQL Server stand-in, fastcgi-mono-server4 with src/WebDriver, and nginx on
# 127.0.0.1:8080 in front of it. Ctrl-C (or a TERM to this script) ends all three, by their pids.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Solution.slnx -v q -nologo
export NTLM_USER_FILE="$PWD/stubs/SqlServer/ntlm_user"
run=$(mktemp -d)
ln -s "$PWD/src/WebDriver" "$run/site"
pids=""
trap 'kill $pids 2> /dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll & pids="$pids $!"
fastcgi-mono-server4 /applications=/:"$PWD/src/WebDriver" /socket=tcp:127.0.0.1:9000 & pids="$pids $!"
nginx -p "$run/" -c "$PWD/nginx.conf" & pids="$pids $!"
tries=0
until curl -sf -o /dev/null http://127.0.0.1:8080/Default.aspx; do kill -0 $pids; sleep 1; ((++tries < 120)); done
echo "Site: http://127.0.0.1:8080/Default.aspx"
wait
