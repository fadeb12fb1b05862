#!/usr/bin/env bash
# Builds the stand-ins into stubs/out: the managed programs (mcs), the two native libraries (gcc,
# named so that Mono finds the program's DllImport names) and one package per model of the
# printers settings file in stubs/out/www, the folder the server serves. A zip or cab address gets a
# zip with the program's password holding the installer (setup.exe), a silent or Bluetooth
# address (SilentUrl) one holding Bpmain.exe, an exe address the installer itself.
set -e
cd "$(dirname "$0")"
out=$PWD/out
rm -rf "$out"
mkdir -p "$out/bin" "$out/native" "$out/www" "$out/model"
mcs -nologo -out:"$out/bin/Server.exe" -r:System.Web Server.cs
mcs -nologo -out:"$out/bin/PrinterDevice.exe" PrinterDevice.cs
mcs -nologo -out:"$out/bin/cmd.exe" Cmd.cs
gcc -shared -fPIC -o "$out/native/libDriverUninstall.so" DriverUninstall.c
# The USB library's name is the one UsbObject's DllImport gives.
usbio=$(sed -n 's/.*DllImport("\([^".]*\)\.dll".*"dalnerix_io_open".*/\1/p' ../src/Administration/helper/UsbObject.cs)
gcc -shared -fPIC -o "$out/native/lib$usbio.so" UsbIo.c
password=mysofware
grep '<Printer ' ../src/Administration/Printers.xml | while read -r line; do
    attr() { echo "$line" | sed -n "s/.* $1=\"\([^\"]*\)\".*/\1/p"; }
    model=$(attr Model) url=$(attr Url) silent=$(attr SilentUrl)
    dir="$out/model/$model"
    mkdir -p "$dir"
    echo "$model" > "$dir/model"
    mcs -nologo -out:"$dir/setup.exe" -resource:"$dir/model",model Installer.cs
    mcs -nologo -out:"$dir/Bpmain.exe" -resource:"$dir/model",model -main:Bpmain Bpmain.cs Installer.cs
    case "$url" in
        *.exe) cp "$dir/setup.exe" "$out/www/${url##*/}" ;;
        *.zip|*.cab) (cd "$dir" && zip -q -P "$password" "$out/www/${url##*/}" setup.exe) ;;
    esac
    case "$silent" in
        *.zip|*.cab) (cd "$dir" && zip -q -P "$password" "$out/www/${silent##*/}" Bpmain.exe) ;;
    esac
done
