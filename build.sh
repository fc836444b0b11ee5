#!/usr/bin/env bash
# Builds the engine interop, the program and the tests, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/DLReader.Tests/DLReader.Tests.csproj -c Release -nologo -v q
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
set +e
MONO_IOMAP=all mono "$runner" tests/DLReader.Tests/bin/Release/net48/DLReader.Tests.dll -noappdomain 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
set -e
total=$(grep -oP 'Total: \K[0-9]+' "$out" | tail -1)
failed=$(grep -oP 'Failed: \K[0-9]+' "$out" | tail -1)
errors=$(grep -oP 'Errors: \K[0-9]+' "$out" | tail -1)
skipped=$(grep -oP 'Skipped: \K[0-9]+' "$out" | tail -1)
failed=$(( ${failed:-0} + ${errors:-0} ))
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ "$rc" -eq 0 ] && [ -n "$total" ]
