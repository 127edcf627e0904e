#!/usr/bin/env bash
# Builds BookSync and starts it against the stand-ins: the friends service stand-in with its sample
# friends on port 8765 (the program's config file points there), and a 240x320 X display of its own,
# like the phone's screen: Xephyr where a desktop is there to watch it, else Xvfb. matchbox is the
# window manager, so that each form fills the screen as on the phone. Arguments go to the program.
set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
dotnet build stubs/FriendService -nologo -v q
screen=:${BOOKSYNC_SCREEN:-7}
mono stubs/FriendService/bin/Debug/net48/FriendService.exe 8765 stubs/FriendService/friends.xml &
pids=$!
trap 'kill $pids' EXIT
if [ -n "$DISPLAY" ] && command -v Xephyr >/dev/null; then
    Xephyr "$screen" -screen 240x320 &
else
    Xvfb "$screen" -screen 0 240x320x24 &
fi
pids="$pids $!"
sleep 1
DISPLAY=$screen matchbox-window-manager &
pids="$pids $!"
DISPLAY=$screen MONO_BROWSER_ENGINE=webkit mono src/bin/Debug/net48/BookSync.exe "$@"
