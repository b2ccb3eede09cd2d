#!/usr/bin/env bash
# Puts the data the parts read on the phone's paths, which MONO_IOMAP=all maps to this machine's
# root: the locale files in /windows, and the speed-camera database /SC.sqlite when it is missing.
set -e
cd "$(dirname "$0")"
mkdir -p /windows
cp data/windows/* /windows/
[ -f /SC.sqlite ] || sqlite3 /SC.sqlite < data/speedcam.sql
