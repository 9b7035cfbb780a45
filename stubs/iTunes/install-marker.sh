#!/usr/bin/env bash
# Stands for iTunes being installed: 009 takes the app as installed when /Applications/iTunes.app exists
# (Global.CheckitunesInstall) and reads its version from Contents/version.plist (Global.ItunesVersion). Its library
# is the stand-in of this folder, <Music>/iTunes/iTunes Library.itl (<Music> as NSSearchPath finds it); like iTunes
# on its first start, a new (empty) one is made for the user running this when there is none.
# Needs write access to /; safe to run again.
set -eu
app=/Applications/iTunes.app/Contents
mkdir -p "$app"
cat > "$app/version.plist" <<'PLIST'
<?xml version="1.0" encoding="UTF-8"?>
<plist version="1.0">
<dict>
	<key>CFBundleShortVersionString</key>
	<string>12.0</string>
</dict>
</plist>
PLIST
music=${XDG_MUSIC_DIR:-$(. "${XDG_CONFIG_HOME:-$HOME/.config}/user-dirs.dirs" 2>/dev/null; echo "${XDG_MUSIC_DIR:-$HOME/Music}")}
mkdir -p "$music/iTunes"
[ -e "$music/iTunes/iTunes Library.itl" ] || : > "$music/iTunes/iTunes Library.itl"
