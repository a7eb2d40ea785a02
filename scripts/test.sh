#!/usr/bin/env bash
# Builds the solution and runs the tests (the README's test command). Starts what the tests talk to first:
# the Firebird server (127.0.0.1:3050) and the printer stand-ins (snmpd on 127.0.0.11 and 127.0.0.12), and the
# 7-Zip tool that the Update program extracts packages with.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/firebird.sh
sh stubs/printers/start.sh
bash scripts/p7zip.sh
dotnet build SyreVo.slnx
dotnet test SyreVo.slnx --no-build
