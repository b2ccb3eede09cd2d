#!/usr/bin/env bash
# Installs what building and running the suite needs: Mono with Windows Forms and Mono.Data.Sqlite,
# sqlite3, Xvfb and gcc from Debian's packages, then the NuGet packages of the solution.
set -e
cd "$(dirname "$0")"
packages="mono-devel libmono-system-windows-forms4.0-cil libmono-sqlite4.0-cil sqlite3 xvfb xauth gcc"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi
dotnet restore GpsSuite.slnx
