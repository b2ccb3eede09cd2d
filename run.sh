#!/usr/bin/env bash
# Starts one part: ./run.sh 001_GarreDor | 002_CyneRel | 003_FentaDex | 004_TorneNo | 005_QualeTra | 006_WeltaRel
# The two background parts run through the Manila stand-in; the windows run under Xvfb when there
# is no display.
set -e
cd "$(dirname "$0")"
bash setup.sh
export MONO_IOMAP=all
case "$1" in
    001_GarreDor) exec mono bin/Manila.exe bin/GarreDor.exe BL_GGorizont_On ;;
    002_CyneRel) exec mono bin/Manila.exe bin/CyneRel.exe BL_GPS_On ;;
    00[3-6]_*) [ -n "$DISPLAY" ] || exec xvfb-run -a mono "bin/${1#*_}.exe"
        exec mono "bin/${1#*_}.exe" ;;
    *) echo "usage: $0 001_GarreDor|002_CyneRel|003_FentaDex|004_TorneNo|005_QualeTra|006_WeltaRel" >&2; exit 2 ;;
esac
