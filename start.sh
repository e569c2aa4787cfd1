#!/usr/bin/env bash
# Starts TTRemoteTray from bin/ as a user runs it here: on the display in DISPLAY, or else on a new
# Xvfb display :99 with icewm as the window manager (its system tray off by icewm.preferences) and
# trayer as the system tray, all three ended with the program. The card driver stand-in reads remote
# keys from TT_PIPE (default /tmp/ttremote.pipe): echo 12 > /tmp/ttremote.pipe
set -u
cd "$(dirname "$0")"
if [ -z "${DISPLAY:-}" ]; then
  export DISPLAY=:99
  Xvfb :99 -screen 0 1280x1024x24 -nolisten tcp &
  sleep 1
  icewm -c "$PWD/icewm.preferences" &
  sleep 1
  trayer --edge top --align right --widthtype request --height 24 >/dev/null 2>&1 &
  sleep 1
  trap 'kill $(jobs -p)' EXIT
fi
export MONO_IOMAP=all
mono bin/TTRemoteTray.exe "$@"
