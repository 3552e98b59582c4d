#!/usr/bin/env bash
# Runs the stand-ins of the host program and of the tool's web service, in the environment of
# stubs/env.sh:
#   stubs/standin.sh register VERSION FLAVOR [RELEASE] [off]   registers the host program's installation
#   stubs/standin.sh services VERSION                          its port finder and database server
#   stubs/standin.sh portfinder | dbserver VERSION             one of the two alone
#   stubs/standin.sh webservice [--latest-version V] [--update-url U] [--prefix P] [--store DIR]
set -e
. "$(dirname "${BASH_SOURCE[0]}")/env.sh"
case "$1" in
    webservice) shift; exec mono "$root/stubs/WebService/bin/Debug/net48/WebService.exe" "$@" ;;
    *) exec mono "$root/stubs/HostServices/bin/Debug/net48/HostServices.exe" "$@" ;;
esac
