#!/bin/bash
# Builds War3Share (all projects) and runs the tests under mono and Xvfb.
# Ends with the line "N passed, N failed"; exits non-zero when the build or a test fails.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build War3Share.slnx -c Release -nologo -v q
NUGET="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
RUNNER="$NUGET/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
OUT=tests/War3Share.Tests/bin/Release/net48
if [ -z "$DISPLAY" ]; then
    DFILE=$(mktemp)
    Xvfb -displayfd 3 -screen 0 1280x1024x24 3>"$DFILE" >/dev/null 2>&1 &
    XVFB=$!
    trap 'kill $XVFB 2>/dev/null || true; rm -f "$DFILE"' EXIT
    for i in $(seq 50); do [ -s "$DFILE" ] && break; sleep 0.1; done
    export DISPLAY=:$(head -1 "$DFILE")
fi
LOG=$(mktemp)
set +e
mono "$RUNNER" "$OUT/War3Share.Tests.dll" -noshadow -parallel none | tee "$LOG"
RC=${PIPESTATUS[0]}
set -e
LINE=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" "$LOG" | tail -1)
TOTAL=$(echo "$LINE" | sed -E 's/.*Total: ([0-9]+).*/\1/')
ERRORS=$(echo "$LINE" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
FAILED=$(echo "$LINE" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
SKIPPED=$(echo "$LINE" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
if [ -z "$LINE" ]; then TOTAL=0; ERRORS=1; FAILED=0; SKIPPED=0; fi
echo "$((TOTAL - FAILED - SKIPPED)) passed, $((FAILED + ERRORS)) failed"
exit $RC
