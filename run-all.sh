#!/bin/sh
# A full run on a phone-sized screen: the server stand-in (stubs/TelteRexServer/server.cfg;
# Name=Value arguments override its lines), the air of $TELTEREX_RADIO_FILE (default
# stubs/radio/radio.txt), then TelteRex, which starts ElmeNix and so the service. Until the EULA
# is accepted ElmeNix comes first: it shows the EULA, and its Accept starts TelteRex and the
# service. A small window manager stands in for the phone's shell (full-screen windows, the
# focus back to the window under a closed dialog). The run ends with the program started here.
cd "$(dirname "$0")"
cp stubs/TelteRexServer/Sparams.xml stubs/TelteRexServer/CfgParams.xml bin/
export TELTEREX_RADIO_FILE="${TELTEREX_RADIO_FILE:-$PWD/stubs/radio/radio.txt}"
./run.sh TelteRexServer stubs/TelteRexServer/server.cfg "$@" &
server=$!
first=TelteRex
grep -qs EulaShown "$HOME/.mono/registry/CurrentUser/software/telterexsrv/values.xml" || first=ElmeNix
xvfb-run -a -s "-screen 0 240x320x24" sh -c "matchbox-window-manager -use_titlebar no -use_cursor no & ./run.sh $first"
kill $server
