# The environment of the tool and its stand-ins, sourced by start.sh and stubs/standin.sh. Every
# stand-in keeps its state in $STANDIN_HOME (default: .standin in the checkout):
#   registry/            Mono's registry (HKEY_LOCAL_MACHINE), in place of the machine's own
#   ProgramData/, LocalAppData/, CommonProgramFiles/
#                        the shell folders that stubs/native/shell32.c hands out
#   Installations/, Common Files/
#                        the host program's installation (stubs/standin.sh register)
#   outbox.txt           the mail that stubs/native/MAPI32.c was handed
#   opened.txt           the pages and files that stubs/bin/iexplore.exe and notepad.exe were asked to open
#   webservice/          the uploads and usage records of the web service stand-in
root=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
tool_bin=$root/QBConnectivityToolUI/bin/Debug/net48
export STANDIN_HOME=${STANDIN_HOME:-$root/.standin}
export MONO_REGISTRY_PATH=$STANDIN_HOME/registry
export ProgramData=$STANDIN_HOME/ProgramData
export LOCALAPPDATA=$STANDIN_HOME/LocalAppData
export CommonProgramFiles=$STANDIN_HOME/CommonProgramFiles
export MONO_IOMAP=all
export LD_LIBRARY_PATH=$tool_bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}
export PATH=$root/stubs/bin:$PATH
mkdir -p "$MONO_REGISTRY_PATH" "$ProgramData" "$LOCALAPPDATA" "$CommonProgramFiles"
