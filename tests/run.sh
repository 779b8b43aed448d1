#!/usr/bin/env bash
# Builds Obnolin and runs its tests under Mono with the stand-ins of stubs/, on a display of their
# own with two screens (Xvfb, first free number) and in a HOME of their own.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Obnolin.Tests -v q -nologo
export OBNOLIN_SERVER_LOG=$(mktemp)
source stubs/env.sh
display=$(mktemp)
Xvfb -displayfd 3 +xinerama -screen 0 1280x800x24 -screen 1 1024x768x24 3>"$display" >/dev/null 2>&1 &
xvfb_pid=$!
trap 'kill $server_pid $xvfb_pid 2>/dev/null' EXIT
for i in $(seq 50); do [ -s "$display" ] && break; sleep 0.1; done
export DISPLAY=:$(cat "$display")
export NUGET_PACKAGES=${NUGET_PACKAGES:-$HOME/.nuget/packages} DOTNET_CLI_HOME=${DOTNET_CLI_HOME:-$HOME}
export HOME=$(mktemp -d)
dotnet test tests/Obnolin.Tests --no-build "$@"
