#!/usr/bin/env bash
# Builds the solution and runs the tests (the README's test command).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet test SyreVo.slnx
