#!/usr/bin/env bash
# Stands for iTunes being installed: 009 takes the app as installed when /Applications/iTunes.app exists
# (Global.CheckitunesInstall) and reads its version from Contents/version.plist (Global.ItunesVersion). Its library
# is the stand-in of this folder (<Music>/iTunes/iTunes Library.itl). Needs write access to /; safe to run again.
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
