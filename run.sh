#!/usr/bin/env bash
# Starts one part: ./run.sh GarreDor | CyneRel | FentaDex | TorneNo | QualeTra | WeltaRel
# The two background parts run through the Manila stand-in; the windows run under Xvfb when there
# is no display.
set -e
cd "$(dirname "$0")"
bash setup.sh
export MONO_IOMAP=all
case "$1" in
    GarreDor) exec mono bin/Manila.exe bin/GarreDor.exe BL_GGorizont_On ;;
    CyneRel) exec mono bin/Manila.exe bin/CyneRel.exe BL_GPS_On ;;
    FentaDex|TorneNo|QualeTra|WeltaRel) [ -n "$DISPLAY" ] || exec xvfb-run -a mono "bin/$1.exe"
        exec mono "bin/$1.exe" ;;
    *) echo "usage: $0 GarreDor|CyneRel|FentaDex|TorneNo|QualeTra|WeltaRel" >&2; exit 2 ;;
esac
