#!/usr/bin/env bash
# Builds Obnolin and runs its tests under Mono with the stand-ins of stubs/, on a display of their
# own with two screens (Xvfb :92) and in a HOME of their own.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Obnolin.Tests -v q -nologo
export OBNOLIN_SERVER_LOG=$(mktemp)
source stubs/env.sh
Xvfb :92 +xinerama -screen 0 1280x800x24 -screen 1 1024x768x24 >/dev/null 2>&1 &
xvfb_pid=$!
trap 'kill $server_pid $xvfb_pid 2>/dev/null' EXIT
export DISPLAY=:92
export NUGET_PACKAGES=${NUGET_PACKAGES:-$HOME/.nuget/packages} DOTNET_CLI_HOME=${DOTNET_CLI_HOME:-$HOME}
export HOME=$(mktemp -d)
sleep 1
dotnet test tests/Obnolin.Tests --no-build "$@"
