#!/usr/bin/env bash
# Builds both libraries and runs the tests under Mono; prints, last, "tests: N passed, N failed".
cd "$(dirname "$0")"
export MONO_IOMAP=all
log=$(mktemp)
# Mono's WinForms (the drop-down of pinEdit's Toolbar editor) needs an X display: a virtual one if there is none.
xvfb=(); [ -z "$DISPLAY" ] && command -v xvfb-run >/dev/null && xvfb=(xvfb-run -a)
"${xvfb[@]}" dotnet test WebControls.sln "$@" 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
line=$(grep -E "(Passed|Failed)! +- +Failed: +[0-9]+, Passed: +[0-9]+" "$log" | tail -1)
failed=$(sed -E 's/.*Failed: +([0-9]+),.*/\1/' <<<"$line")
passed=$(sed -E 's/.*Passed: +([0-9]+),.*/\1/' <<<"$line")
skipped=$(sed -E 's/.*Skipped: +([0-9]+),.*/\1/' <<<"$line")
rm -f "$log"
echo "tests: ${passed:-0} passed, ${failed:-0} failed, ${skipped:-0} skipped"
exit $rc
