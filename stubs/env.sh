# Sourced by start.sh and tests/run.sh: the stand-ins a run needs.
# - the stand-in web server (server.py) on a free port of 127.0.0.1, named in http_proxy;
#   its log is $OBNOLIN_SERVER_LOG (default /tmp/obnolin-server.log)
# - MONO_IOMAP=all, so the program's Windows paths (backslashes) work under Mono
stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
export OBNOLIN_SERVER_LOG=${OBNOLIN_SERVER_LOG:-/tmp/obnolin-server.log}
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
python3 "$stubs/server.py" "$port" "$OBNOLIN_SERVER_LOG" &
server_pid=$!
trap 'kill $server_pid 2>/dev/null' EXIT
export http_proxy=http://127.0.0.1:$port/
export MONO_IOMAP=all
