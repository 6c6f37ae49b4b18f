#!/usr/bin/env bash
# Builds every part and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Solution.slnx
dotnet test tests/Tests.csproj --no-build
