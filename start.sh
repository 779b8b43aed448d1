#!/usr/bin/env bash
# Builds Obnolin and starts it under Mono with the stand-ins of stubs/ (see README.md).
set -e
cd "$(dirname "$0")"
dotnet build src -v q -nologo
source stubs/env.sh
if [ -n "${own_display:-}" ]; then
    # a tray host for the icon on the new display
    trayer --edge bottom --align right --widthtype pixel --width 200 --height 32 &
    sleep 1
fi
mono src/bin/Debug/net48/Obnolin.exe
