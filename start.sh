#!/usr/bin/env bash
# Starts the tool under Mono with the stand-ins of stubs/ (see stubs/env.sh), on the display in
# $DISPLAY or, without one, on Xvfb. Its history and log are kept in $STANDIN_HOME.
set -e
. "$(dirname "${BASH_SOURCE[0]}")/stubs/env.sh"
cd "$STANDIN_HOME"
if [ -n "$DISPLAY" ]; then
    exec mono "$tool_bin/QBConnectivityToolUI.exe" "$@"
fi
exec xvfb-run -a mono "$tool_bin/QBConnectivityToolUI.exe" "$@"
