#!/usr/bin/env bash
# Builds every part, starts the SQL Server stand-in, runs the tests, then ends the stand-in.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Solution.slnx
export NTLM_USER_FILE="$PWD/stubs/SqlServer/ntlm_user"
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll & sqlserver=$!
trap 'kill $sqlserver' EXIT
until (echo > /dev/tcp/127.0.0.1/1433) 2>/dev/null; do kill -0 $sqlserver; sleep 0.2; done
dotnet test tests/Tests.csproj --no-build
