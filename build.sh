#!/bin/sh
# Builds every part (native stand-ins included) into bin/ and runs the tests under Xvfb.
# ./build.sh          build and test
# ./build.sh build    build only
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -o bin/libcoredll.so stubs/coredll/*.c -lnettle
gcc -shared -fPIC -O2 -Wall -o bin/libwin.so stubs/win/win.c
gcc -shared -fPIC -O2 -Wall -o bin/libshell.so stubs/shell/shell.c -ldl
dotnet build TelteRex.sln -nologo -v q
[ "$1" = build ] && exit 0
export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" PATH="$PWD/stubs/shell:$PATH" \
  SHELL_OPENER="$PWD/stubs/shell/xdg-open" LD_PRELOAD="$PWD/bin/libshell.so"
xvfb-run -a dotnet test tests/Tests.csproj -nologo
