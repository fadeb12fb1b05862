#!/usr/bin/env bash
# Installs what is missing (Debian packages), builds the program, the stand-ins and the tests, and
# runs the tests under Mono inside Xvfb. Ends with the line "N passed, N failed".
set -e
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth cups cups-client zip gcc; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
# The uninstall test needs CUPS (as root), as start.sh does.
if ! pgrep -x cupsd >/dev/null; then
    cupsd
    # Waits until it is gone, so that a run right after this one starts its own.
    trap 'pkill -x cupsd; while pgrep -x cupsd >/dev/null; do sleep 0.1; done' EXIT
fi
dotnet build -nologo -v q tests/Administration.Tests/Administration.Tests.csproj
bash stubs/build.sh
export MONO_IOMAP=all
mkdir -p run/eventlog
export MONO_EVENTLOG_TYPE="local:$PWD/run/eventlog"
# The native uninstall stand-in and cmd.exe, as start.sh finds them.
export LD_LIBRARY_PATH="$PWD/stubs/out/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export PATH="$PWD/stubs/out/bin:$PATH"
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
set +e
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/Administration.Tests/bin/Debug/net48/Administration.Tests.dll -noshadow | tee run/test.log
status=${PIPESTATUS[0]}
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*' run/test.log | tail -1)
total=$(echo "$summary" | sed 's/Total: \([0-9]*\).*/\1/')
errors=$(echo "$summary" | sed 's/.*Errors: \([0-9]*\).*/\1/')
failed=$(echo "$summary" | sed 's/.*Failed: \([0-9]*\).*/\1/')
echo "$((total - failed - errors)) passed, $((failed + errors)) failed"
[ -n "$summary" ] && [ "$status" = 0 ] && [ "$failed" = 0 ] && [ "$errors" = 0 ]
