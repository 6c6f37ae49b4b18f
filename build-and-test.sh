#!/usr/bin/env bash
# Builds every part and starts the site with the SQL Server stand-in (both by start-site.sh), runs the tests, then ends the site.
set -euo pipefail
cd "$(dirname "$0")"
export NTLM_USER_FILE="$PWD/stubs/SqlServer/ntlm_user"
./start-site.sh & site=$!
trap 'kill $site; wait $site' EXIT
until curl -sf -o /dev/null http://127.0.0.1:8080/Default.aspx; do kill -0 $site; sleep 1; done
dotnet test tests/Tests.csproj --no-build
