#!/usr/bin/env bash
# Starts the program with the stand-ins it needs: builds what is missing, starts CUPS (as root) and
# the stand-in server and printer on 127.0.0.1, then the program under Mono (inside Xvfb when there
# is no display). Stops what it started when the program exits. Ports: SERVER_PORT (the address
# that src/Administration/Printers.xml and src/App.config name), PRINTER_PORT, PRINT_PORT.
set -e
cd "$(dirname "$0")"
SERVER_PORT=${SERVER_PORT:-8765}
PRINTER_PORT=${PRINTER_PORT:-9100}
PRINT_PORT=${PRINT_PORT:-9101}
[ -f src/bin/Debug/net48/Administration.exe ] || dotnet build -nologo -v q src/Administration.csproj
[ -f stubs/out/bin/Server.exe ] || bash stubs/build.sh
mkdir -p run/eventlog run/printer
pids=""
if ! pgrep -x cupsd >/dev/null; then
    cupsd
    started_cups=1
fi
mono stubs/out/bin/Server.exe "$SERVER_PORT" stubs/out/www stubs/users.txt > run/server.log 2>&1 &
pids="$pids $!"
mono stubs/out/bin/PrinterDevice.exe "$PRINTER_PORT" "$PRINT_PORT" run/printer > run/printer.log 2>&1 &
pids="$pids $!"
cleanup() {
    kill $pids 2>/dev/null || true
    [ -z "$started_cups" ] || pkill -x cupsd || true
}
trap cleanup EXIT
export MONO_IOMAP=all
export MONO_EVENTLOG_TYPE="local:$PWD/run/eventlog"
export LD_LIBRARY_PATH="$PWD/stubs/out/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export PATH="$PWD/stubs/out/bin:$PATH"
export STUB_PRINT_PORT="$PRINT_PORT" STUB_USB_PRINTER="127.0.0.1:$PRINTER_PORT"
if [ -n "$DISPLAY" ]; then
    mono src/bin/Debug/net48/Administration.exe
else
    xvfb-run -a -s "-screen 0 1024x768x24" mono src/bin/Debug/net48/Administration.exe
fi
