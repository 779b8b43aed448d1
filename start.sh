#!/usr/bin/env bash
# Builds Obnolin and starts it under Mono with the stand-ins of stubs/ (see README.md).
set -e
cd "$(dirname "$0")"
dotnet build src -v q -nologo
source stubs/env.sh
if [ -z "${DISPLAY:-}" ]; then
    # no display: Xvfb on :91, with a tray host for the icon
    Xvfb :91 -screen 0 1280x800x24 >/dev/null 2>&1 &
    export DISPLAY=:91
    sleep 1
    trayer --edge bottom --align right --widthtype pixel --width 200 --height 32 &
    sleep 1
fi
mono src/bin/Debug/net48/Obnolin.exe
