#!/usr/bin/env bash
# Runs the stand-ins of the host program, in the environment of stubs/env.sh:
#   stubs/standin.sh register VERSION FLAVOR [RELEASE] [off]   registers the host program's installation
#   stubs/standin.sh services VERSION                          its port finder and database server
#   stubs/standin.sh portfinder | dbserver VERSION             one of the two alone
set -e
. "$(dirname "${BASH_SOURCE[0]}")/env.sh"
exec mono "$root/stubs/HostServices/bin/Debug/net48/HostServices.exe" "$@"
