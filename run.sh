#!/bin/sh
# Starts one program of bin/ with the stand-ins' environment: ./run.sh <Program> [arguments]
# (Program: AppDeployAndLaunch, ElmeNix, TelteRexSrv, TelteRex). A window needs a display
# (xvfb-run -a ./run.sh ...).
cd "$(dirname "$0")"
prog="$1"; shift
export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" PATH="$PWD/stubs/shell:$PATH" \
  SHELL_OPENER="$PWD/stubs/shell/xdg-open" LD_PRELOAD="$PWD/bin/libshell.so"
exec mono "bin/$prog.exe" "$@"
